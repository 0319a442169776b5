/*
 * Represents a frame element in the HIL object model: it holds a fixed set of named parameters,
 * five lists of parent elements and one list of child signal instances. Both constructors build
 * the parameters through CreateParameters, which registers each one in the base parameter
 * collection; the deserializing constructor then overwrites their defaults from stored values.
 * GetObjectData writes those same keys back, so the key names in the two methods must stay in
 * step. The register and unregister overrides put each related element into the list for its type
 * and reject any other type before the base class records the link.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.InternalData
{
  /// <summary>Object model representation of an HIL frame. </summary>
  [System.Serializable]
  internal class HILFrame : Element
  {
    #region Members

    #region Parameteres

    /// <summary>
    /// Each parameter field is assigned only in CreateParameters, so all of them stay null until a
    /// constructor has called it.
    /// </summary>
    private IParameter m_ECUFrameId = null;
    private IParameter m_ECUFrameRef = null;
    private IParameter m_FillBit = null;
    /// <summary>
    /// Serialized under the key m_KeySlotIsUsed, not under this field's name; renaming either key
    /// breaks reading streams written with the current key.
    /// </summary>
    private IParameter m_KeySlotWasUsed = null;
    private IParameter m_FlexRayKeyFrameType = null;
    private IParameter m_TransmissionMode = null;
    private IParameter m_TXCRCAlgorithmId = null;
    private IParameter m_TXCRCCalculationEnabled = null;
    private IParameter m_RXCRCAlgorithmId = null;
    private IParameter m_RXCRCCalculationEnabled = null;
    private IParameter m_TXRawDataSLGeneration = null;
    private IParameter m_RXRawDataSLGeneration = null;
    private IParameter m_IsSWDisableable = null;
    private IParameter m_IsHWDisableable = null;
    private IParameter m_IsTXPayloadLengthManipulable = null;
    private IParameter m_IsRXPayloadLengthManipulable = null;
    private IParameter m_UserDefinedId = null;

    #endregion // Parameteres

    #region Childs and Parents

    /// <summary>
    /// Collection of IElement objects filled and read in the scripting C-Code
    /// </summary>
    private IList<IElement> m_HILCCBuffer = null;

    /// <summary>
    /// HILOutPort 
    /// </summary>
    private IList<IElement> m_HILOutPort = null;

    /// <summary>
    /// HIL communication task
    /// </summary>
    private IList<IElement> m_HILCommunicationTask = null;

    /// <summary>
    /// HILInPort
    /// </summary>
    private IList<IElement> m_HILInPort = null;

    /// <summary>
    /// HILSignalInstance
    /// </summary>
    private IList<IElement> m_HILSignalInstance = null;

    /// <summary>
    /// HILLPDU
    /// </summary>
    private IList<IElement> m_HILLPDU = null;

    #endregion // Childs and Parents

    #endregion // Members

    /// <summary>
    /// Constructor for the object model representation of an HIL frame. 
    /// </summary>
    public HILFrame(
      string id,
      SendMessage sendMessage)
      : base(id, sendMessage)
    {
      // The element kind is fixed here rather than passed in, so every instance built by this
      // constructor reports itself as an HILFrame.
      m_Type = EElementType.HILFrame;

      // A capacity of 1 is only a sizing hint; RegisterParent can still add any number of CCBuffer
      // or OutPort parents.
      m_HILCCBuffer = new List<IElement>(1);

      m_HILOutPort = new List<IElement>(1);

      // The remaining lists start empty with default capacity and grow as RegisterParent or
      // RegisterChild add elements.
      m_HILInPort = new List<IElement>();
      m_HILSignalInstance = new List<IElement>();
      m_HILCommunicationTask = new List<IElement>();
      m_HILLPDU = new List<IElement>();

      // Must run after the base constructor because every parameter is given m_SendMessage, and
      // before any parameter field is read.
      CreateParameters();
    }

    public HILFrame(SerializationInfo info, StreamingContext context) :
      base(info, context)
    {
      // Any exception inside, whether a missing key, a failed cast or a failed conversion, is
      // replaced by a bare SerializationException in the catch, so the original cause is not
      // passed on.
      try
      {
        // info.GetValue throws when a key is absent, so these five lists must be in the stream;
        // only m_HILLPDU below is optional.
        m_HILCCBuffer = (IList<IElement>)info.GetValue("m_HILCCBuffer", typeof(IList<IElement>));
        m_HILOutPort = (IList<IElement>)info.GetValue("m_HILOutPort", typeof(IList<IElement>));
        m_HILInPort = (IList<IElement>)info.GetValue("m_HILInPort", typeof(IList<IElement>));
        m_HILSignalInstance = (IList<IElement>)info.GetValue("m_HILSignalInstance", typeof(IList<IElement>));
        m_HILCommunicationTask = (IList<IElement>)info.GetValue("m_HILCommunicationTask", typeof(IList<IElement>));
        object value;
        // The presence test uses the m_DeserializedParametes lookup rather than info, so a stream
        // without this key yields an empty LPDU list instead of an exception.
        if (m_DeserializedParametes.TryGetValue("m_HILLPDU", out value))
        {
          m_HILLPDU = (IList<IElement>)info.GetValue("m_HILLPDU", typeof(IList<IElement>));
        }
        else
        {
          m_HILLPDU = new List<IElement>();
        }

        // Recreates every parameter with its default before the stored values below are applied;
        // any value whose key is absent or null keeps that default.
        CreateParameters();

        // A fixed culture makes conversions of textual stored values independent of the machine's
        // culture, so a stored "True" or "42" converts the same everywhere.
        System.IFormatProvider formatProvider = System.Globalization.CultureInfo.GetCultureInfo("en-US");
        
        // Each block below follows one pattern: a missing or null key leaves the default,
        // otherwise the value is converted to the parameter's declared type; the keys ending in RW
        // restore the Configurable flag, which is assigned through a cast to the concrete
        // Parameter class.
        if (m_DeserializedParametes.TryGetValue("m_ECUFrameId", out value) && value != null)
        {
          m_ECUFrameId.Value = System.Convert.ToString(value, formatProvider);
        }

        if (m_DeserializedParametes.TryGetValue("m_TransmissionMode", out value) && value != null)
        {
          // A direct unboxing cast, not a Convert call: the stored object must unbox to
          // ETransmissionMode or the catch reports a SerializationException.
          m_TransmissionMode.Value = (ETransmissionMode)value;
        }

        // The key m_KeySlotIsUsed feeds m_KeySlotWasUsed and must match the name GetObjectData
        // writes.
        if (m_DeserializedParametes.TryGetValue("m_KeySlotIsUsed", out value) && value != null)
        {
          m_KeySlotWasUsed.Value = System.Convert.ToBoolean(value, formatProvider);
        }

        if (m_DeserializedParametes.TryGetValue("m_KeySlotIsUsedRW", out value) && value != null)
        {
          ((Parameter)m_KeySlotWasUsed).Configurable = System.Convert.ToBoolean(value, formatProvider);
        }

        if (m_DeserializedParametes.TryGetValue("m_FlexRayKeyFrameType", out value) && value != null)
        {
          // Also an unboxing cast, with the same requirement as the transmission mode above.
          m_FlexRayKeyFrameType.Value = (EFlexRayKeySlotType)(value);
        }

        if (m_DeserializedParametes.TryGetValue("m_FlexRayKeyFrameTypeRW", out value) && value != null)
        {
          ((Parameter)m_FlexRayKeyFrameType).Configurable = System.Convert.ToBoolean(value, formatProvider);
        }

        if (m_DeserializedParametes.TryGetValue("m_FillBit", out value) && value != null)
        {
          m_FillBit.Value = System.Convert.ToBoolean(value, formatProvider);
        }

        // Convert.ToInt32 accepts boxed integers or numeric text, e.g. a stored "3" becomes 3.
        if (m_DeserializedParametes.TryGetValue("m_TXCRCAlgorithmId", out value) && value != null)
        {
          m_TXCRCAlgorithmId.Value = System.Convert.ToInt32(value, formatProvider);
        }

        if (m_DeserializedParametes.TryGetValue("m_TXCRCAlgorithmIdRW", out value) && value != null)
        {
          ((Parameter)m_TXCRCAlgorithmId).Configurable = System.Convert.ToBoolean(value, formatProvider);
        }

        if (m_DeserializedParametes.TryGetValue("m_TXCRCCalculationEnabled", out value) && value != null)
        {
          m_TXCRCCalculationEnabled.Value = System.Convert.ToBoolean(value, formatProvider);
        }

        if (m_DeserializedParametes.TryGetValue("m_TXCRCCalculationEnabledRW", out value) && value != null)
        {
          ((Parameter)m_TXCRCCalculationEnabled).Configurable = System.Convert.ToBoolean(value, formatProvider);
        }

        if (m_DeserializedParametes.TryGetValue("m_RXCRCAlgorithmId", out value) && value != null)
        {
          m_RXCRCAlgorithmId.Value = System.Convert.ToInt32(value, formatProvider);
        }

        if (m_DeserializedParametes.TryGetValue("m_RXCRCAlgorithmIdRW", out value) && value != null)
        {
          ((Parameter)m_RXCRCAlgorithmId).Configurable = System.Convert.ToBoolean(value, formatProvider);
        }

        if (m_DeserializedParametes.TryGetValue("m_RXCRCCalculationEnabled", out value) && value != null)
        {
          m_RXCRCCalculationEnabled.Value = System.Convert.ToBoolean(value, formatProvider);
        }

        if (m_DeserializedParametes.TryGetValue("m_RXCRCCalculationEnabledRW", out value) && value != null)
        {
          ((Parameter)m_RXCRCCalculationEnabled).Configurable = System.Convert.ToBoolean(value, formatProvider);
        }

        if (m_DeserializedParametes.TryGetValue("m_TXRawDataSLGeneration", out value) && value != null)
        {
          m_TXRawDataSLGeneration.Value = System.Convert.ToBoolean(value, formatProvider);
        }

        if (m_DeserializedParametes.TryGetValue("m_TXRawDataSLGenerationRW", out value) && value != null)
        {
          ((Parameter)m_TXRawDataSLGeneration).Configurable = System.Convert.ToBoolean(value, formatProvider);
        }

        if (m_DeserializedParametes.TryGetValue("m_RXRawDataSLGeneration", out value) && value != null)
        {
          m_RXRawDataSLGeneration.Value = System.Convert.ToBoolean(value, formatProvider);
        }

        if (m_DeserializedParametes.TryGetValue("m_RXRawDataSLGenerationRW", out value) && value != null)
        {
          ((Parameter)m_RXRawDataSLGeneration).Configurable = System.Convert.ToBoolean(value, formatProvider);
        }

        // IsSWDisableable and IsHWDisableable have no RW key, so their Configurable flag keeps the
        // true set in CreateParameters.
        if (m_DeserializedParametes.TryGetValue("m_IsSWDisableable", out value) && value != null)
        {
          m_IsSWDisableable.Value = System.Convert.ToBoolean(value, formatProvider);
        }

        if (m_DeserializedParametes.TryGetValue("m_IsHWDisableable", out value) && value != null)
        {
          m_IsHWDisableable.Value = System.Convert.ToBoolean(value, formatProvider);
        }

        // The RX key is read before the TX key here while GetObjectData writes them the other way
        // round; order does not matter because lookups are by name.
        if (m_DeserializedParametes.TryGetValue("m_IsRXPayloadLengthManipulable", out value) && value != null)
        {
          m_IsRXPayloadLengthManipulable.Value = System.Convert.ToBoolean(value, formatProvider);
        }

        if (m_DeserializedParametes.TryGetValue("m_IsRXPayloadLengthManipulableRW", out value) && value != null)
        {
          ((Parameter)m_IsRXPayloadLengthManipulable).Configurable = System.Convert.ToBoolean(value, formatProvider);
        }

        if (m_DeserializedParametes.TryGetValue("m_IsTXPayloadLengthManipulable", out value) && value != null)
        {
          m_IsTXPayloadLengthManipulable.Value = System.Convert.ToBoolean(value, formatProvider);
        }

        if (m_DeserializedParametes.TryGetValue("m_IsTXPayloadLengthManipulableRW", out value) && value != null)
        {
          ((Parameter)m_IsTXPayloadLengthManipulable).Configurable = System.Convert.ToBoolean(value, formatProvider);
        }

        if (m_DeserializedParametes.TryGetValue("m_UserDefinedId", out value) && value != null)
        {
          // Converted to uint to match the parameter's declared type; a negative or too-large
          // stored number makes ToUInt32 throw, which ends as a SerializationException.
          m_UserDefinedId.Value = System.Convert.ToUInt32(value, formatProvider);
        }
      }
      catch
      {
        throw new SerializationException();
      }
    }

    #region IElementSuperUser

    /// <summary>
    /// Rebuilds all interconnections of the element. Used to restore the object model from XML.
    /// </summary>
    /// <param name="sendMessage">Object for sending messages.</param>
    public override void RebuildInterconnections(SendMessage sendMessage)
    {
      base.RebuildInterconnections(sendMessage);

      // The five parent lists go to AddListToParents and the single child list to AddListToChilds,
      // matching the split between GetParents and GetChilds; a new relation list must be added to
      // the matching call here or its links are not rebuilt after loading.
      AddListToParents(this.m_HILCCBuffer);
      AddListToParents(this.m_HILOutPort);
      AddListToParents(this.m_HILCommunicationTask);
      AddListToParents(this.m_HILInPort);
      AddListToParents(this.m_HILLPDU);

      this.AddListToChilds(this.m_HILSignalInstance);
    }

    #endregion

    #region IHILFrame

    #region Members

    #region Parameter Creation

    /// <summary>
    /// CreateParameters
    /// </summary>
    protected void CreateParameters()
    {
      // These ids are the names used in m_ParametersCollection and differ from the m_-prefixed
      // serialization keys; the fourth argument is the Configurable flag, false for ECUFrameId,
      // ECUFrameRef and the two payload-length flags.
      m_ECUFrameId = CreateAndAddParameter("ECUFrameId", typeof(string), "",
        false, m_SendMessage);

      m_ECUFrameRef = CreateAndAddParameter("ECUFrameRef", typeof(IElement), null,
        false, m_SendMessage);

      // default(ETransmissionMode) is the enum's zero value, so a new frame starts with whichever
      // member equals 0.
      m_TransmissionMode = CreateAndAddParameter("TransmissionMode", typeof(ETransmissionMode), default(ETransmissionMode),
        true, m_SendMessage);

      // Several bool and int parameters start as null rather than false or 0, so readers must
      // allow an unset Value until one is assigned or loaded.
      m_KeySlotWasUsed = CreateAndAddParameter("KeySlotWasUsed", typeof(bool), null,
        true, m_SendMessage);

      m_FlexRayKeyFrameType = CreateAndAddParameter("FlexRayKeyFrameType", typeof(EFlexRayKeySlotType), null,
        true, m_SendMessage);

      m_FillBit = CreateAndAddParameter("FillBit", typeof(bool), false,
        true, m_SendMessage);

      m_TXCRCAlgorithmId = CreateAndAddParameter("TXCRCAlgorithmId", typeof(int), null,
        true, m_SendMessage);

      m_TXCRCCalculationEnabled = CreateAndAddParameter("TXCRCCalculationEnabled", typeof(bool), null,
        true, m_SendMessage);

      m_RXCRCAlgorithmId = CreateAndAddParameter("RXCRCAlgorithmId", typeof(int), null,
        true, m_SendMessage);

      m_RXCRCCalculationEnabled = CreateAndAddParameter("RXCRCCalculationEnabled", typeof(bool), null,
        true, m_SendMessage);

      m_TXRawDataSLGeneration = CreateAndAddParameter("TXRawDataSLGeneration", typeof(bool), false,
        true, m_SendMessage);

      m_RXRawDataSLGeneration = CreateAndAddParameter("RXRawDataSLGeneration", typeof(bool), false,
        true, m_SendMessage);

      m_IsSWDisableable = CreateAndAddParameter("IsSWDisableable", typeof(bool), null,
        true, m_SendMessage);

      m_IsHWDisableable = CreateAndAddParameter("IsHWDisableable", typeof(bool), null,
        true, m_SendMessage);

      m_IsRXPayloadLengthManipulable = CreateAndAddParameter("IsRXPayloadLengthManipulable", typeof(bool), null,
        false, m_SendMessage);

      m_IsTXPayloadLengthManipulable = CreateAndAddParameter("IsTXPayloadLengthManipulable", typeof(bool), null,
        false, m_SendMessage);

      // The literal 0U gives the initial value the same runtime type, uint, as the declared
      // parameter type.
      m_UserDefinedId = CreateAndAddParameter("UserDefinedId",
        typeof(uint),
        0U,
        true, m_SendMessage);
    }

    /// <summary>
    /// Creates the parameter and registers it under its Id in the base collection in one step,
    /// returning it so the caller keeps a typed field reference to the same object.
    /// </summary>
    private IParameter CreateAndAddParameter(string id, System.Type type, object value, bool configurable, SendMessage sendMessage)
    {
      IParameter parameter = new Parameter(id, type, value, configurable, sendMessage);
      this.m_ParametersCollection.Add(parameter.Id, parameter);
      return parameter;
    }

    #endregion // Parameter Creation

    #endregion

    #region Serialization

    /// <summary>
    /// GetObjectData
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      // Every key written here is read by the deserializing constructor under the same name, with
      // RW keys carrying the Configurable flag; ECUFrameRef has no key, so after loading it holds
      // its CreateParameters default of null.
      info.AddValue("m_HILCCBuffer", this.m_HILCCBuffer);
      info.AddValue("m_HILOutPort", this.m_HILOutPort);
      info.AddValue("m_HILInPort", this.m_HILInPort);
      info.AddValue("m_HILSignalInstance", this.m_HILSignalInstance);
      info.AddValue("m_HILCommunicationTask", this.m_HILCommunicationTask);
      info.AddValue("m_HILLPDU", this.m_HILLPDU);
      info.AddValue("m_ECUFrameId", this.m_ECUFrameId.Value);
      info.AddValue("m_TransmissionMode", this.m_TransmissionMode.Value);
      info.AddValue("m_KeySlotIsUsed", this.m_KeySlotWasUsed.Value);
      info.AddValue("m_KeySlotIsUsedRW", this.m_KeySlotWasUsed.Configurable);
      info.AddValue("m_FlexRayKeyFrameType", this.m_FlexRayKeyFrameType.Value);
      info.AddValue("m_FlexRayKeyFrameTypeRW", this.m_FlexRayKeyFrameType.Configurable);
      info.AddValue("m_FillBit", this.m_FillBit.Value);
      info.AddValue("m_TXCRCAlgorithmId", this.m_TXCRCAlgorithmId.Value);
      info.AddValue("m_TXCRCAlgorithmIdRW", this.m_TXCRCAlgorithmId.Configurable);
      info.AddValue("m_TXCRCCalculationEnabled", this.m_TXCRCCalculationEnabled.Value);
      info.AddValue("m_TXCRCCalculationEnabledRW", this.m_TXCRCCalculationEnabled.Configurable);
      info.AddValue("m_RXCRCAlgorithmId", this.m_RXCRCAlgorithmId.Value);
      info.AddValue("m_RXCRCAlgorithmIdRW", this.m_RXCRCAlgorithmId.Configurable);
      info.AddValue("m_RXCRCCalculationEnabled", this.m_RXCRCCalculationEnabled.Value);
      info.AddValue("m_RXCRCCalculationEnabledRW", this.m_RXCRCCalculationEnabled.Configurable);
      info.AddValue("m_TXRawDataSLGeneration", this.m_TXRawDataSLGeneration.Value);
      info.AddValue("m_TXRawDataSLGenerationRW", this.m_TXRawDataSLGeneration.Configurable);
      info.AddValue("m_RXRawDataSLGeneration", this.m_RXRawDataSLGeneration.Value);
      info.AddValue("m_RXRawDataSLGenerationRW", this.m_RXRawDataSLGeneration.Configurable);
      info.AddValue("m_IsSWDisableable", this.m_IsSWDisableable.Value);
      info.AddValue("m_IsHWDisableable", this.m_IsHWDisableable.Value);
      info.AddValue("m_IsRXPayloadLengthManipulable", this.m_IsRXPayloadLengthManipulable.Value);
      info.AddValue("m_IsRXPayloadLengthManipulableRW", this.m_IsRXPayloadLengthManipulable.Configurable);
      info.AddValue("m_IsTXPayloadLengthManipulable", this.m_IsTXPayloadLengthManipulable.Value);
      info.AddValue("m_IsTXPayloadLengthManipulableRW", this.m_IsTXPayloadLengthManipulable.Configurable);
      info.AddValue("m_UserDefinedId", this.m_UserDefinedId.Value);
      // The frame's own keys are added first, then the base adds its data to the same
      // SerializationInfo.
      base.GetObjectData(info, context);
    }

    #endregion

    #region Child & Parend Interface Implementation

    /// <summary>
    /// GetChilds
    /// </summary>
    /// <param name="childType"></param>
    /// <returns>IList<IElement></returns>
    public override IList<IElement> GetChilds(EElementType childType)
    {
      // Signal instances are the only child type; the list itself is returned, so callers adding
      // to it skip RegisterChild's type check.
      switch (childType)
      {
        case EElementType.HILSignalInstance:
          return m_HILSignalInstance;

        default:
          throw new IncorrectElementTypeException(childType);
      }
    }

    /// <summary>
    /// GetParents
    /// </summary>
    /// <param name="parentType"></param>
    /// <returns>IList<IElement></returns>
    public override IList<IElement> GetParents(EElementType parentType)
    {
      // Returns the stored list itself, not a copy; any type outside the five parent kinds throws
      // IncorrectElementTypeException.
      switch (parentType)
      {
        case EElementType.HILCCBuffer:
          return m_HILCCBuffer;

        case EElementType.HILOutPort:
          return m_HILOutPort;

        case EElementType.HILInPort:
          return m_HILInPort;

        case EElementType.HILCommunicationTask:
          return m_HILCommunicationTask;

        case EElementType.HILLPDU:
          return m_HILLPDU;

        default:
          throw new IncorrectElementTypeException(parentType);
      }
    }

    /// <summary>
    /// RegisterChild
    /// </summary>
    /// <param name="childElement"></param>
    /// <remarks>Performs consistency check on object model child element type.</remarks>
    public override void RegisterChild(IElementSuperUser childElement)
    {
      // The list is added to without a duplicate check, so registering the same signal instance
      // twice lists it twice.
      IElement element = childElement as IElement;

      // An unsupported type throws before base.RegisterChild runs, so the base never records a
      // link this frame rejected.
      switch (childElement.Type)
      {
        case EElementType.HILSignalInstance:
          m_HILSignalInstance.Add(element);
          break;

        default:
          throw new IncorrectElementTypeException(childElement.Id, childElement.Type);
      }

      base.RegisterChild(childElement);
    }

    /// <summary>
    /// UnregisterChild
    /// </summary>
    /// <param name="childElement"></param>
    /// <remarks>Performs consistency check on object model child element type.</remarks>
    public override void UnregisterChild(IElementSuperUser childElement)
    {
      IElement element = childElement as IElement;

      switch (childElement.Type)
      {
        case EElementType.HILSignalInstance:
          // List.Remove removes only the first match and returns false when the element is absent,
          // which is ignored; base.UnregisterChild still runs.
          m_HILSignalInstance.Remove(element);
          break;

        default:
          throw new IncorrectElementTypeException(childElement.Id, childElement.Type);
      }
      base.UnregisterChild(childElement);
    }

    /// <summary>
    /// RegisterParent
    /// </summary>
    /// <param name="parentElement"></param>
    /// <remarks>Performs consistency check on object model parent element type.</remarks>
    public override void RegisterParent(IElementSuperUser parentElement)
    {
      IElement element = parentElement as IElement;

      // Dispatches on the parent's type into one of the five lists; the same set of types appears
      // in GetParents and UnregisterParent and must be kept identical there.
      switch (parentElement.Type)
      {
        case EElementType.HILCCBuffer:
          m_HILCCBuffer.Add(element);
          break;

        case EElementType.HILOutPort:
          m_HILOutPort.Add(element);
          break;

        case EElementType.HILInPort:
          m_HILInPort.Add(element);
          break;

        case EElementType.HILCommunicationTask:
          m_HILCommunicationTask.Add(element);
          break;

        case EElementType.HILLPDU:
          m_HILLPDU.Add(element);
          break;

        default:
          throw new IncorrectElementTypeException(parentElement.Id, parentElement.Type);
      }

      // Reached only after the element was stored in one of the five lists.
      base.RegisterParent(parentElement);
    }

    /// <summary>
    /// UnregisterParent
    /// </summary>
    /// <param name="parentElement"></param>
    /// <remarks>Performs consistency check on object model parent element type.</remarks>
    public override void UnregisterParent(IElementSuperUser parentElement)
    {
      IElement element = parentElement as IElement;

      // Removing an element that is not in its list is silently ignored, as in UnregisterChild.
      switch (parentElement.Type)
      {
        case EElementType.HILCCBuffer:
          m_HILCCBuffer.Remove(element);
          break;

        case EElementType.HILOutPort:
          m_HILOutPort.Remove(element);
          break;

        case EElementType.HILInPort:
          m_HILInPort.Remove(element);
          break;

        case EElementType.HILCommunicationTask:
          m_HILCommunicationTask.Remove(element);
          break;

        case EElementType.HILLPDU:
          m_HILLPDU.Remove(element);
          break;

        default:
          throw new IncorrectElementTypeException(parentElement.Id, parentElement.Type);
      }

      base.UnregisterParent(parentElement);
    }

    #endregion

    #endregion
  }
}
