/*
 * Models a HIL communication-controller buffer element. It has communication controller parents
 * and HIL frame and HIL LPDU children, kept in three lists, plus thirteen typed parameters that
 * describe the buffer. Register and unregister calls check the element type, update the matching
 * list and then pass on to the base. GetObjectData writes the three lists and every parameter
 * value under fixed keys. The deserialization constructor reads them back, treats the LPDU list as
 * optional, rebuilds the parameters with defaults and overwrites them with any non-null stored
 * values; any failure during that restore surfaces as a SerializationException.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using torneTec.FlexRayMM.ProjectManager.Interfaces;
using System.Globalization;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;

namespace torneTec.FlexRayMM.DataManager.InternalData
{
  /// <summary>
  /// The keys written in GetObjectData and read in the deserialization constructor must match one
  /// for one.
  /// </summary>
  [Serializable]
  class HILCCBuffer : Element
  {
    /// <summary>
    /// Each parameter field is the same object that CreateParameters adds to m_ParametersCollection
    /// under its Id.
    /// </summary>
    private IParameter m_BufferDirection;
    private IParameter m_FrameTriggeringType;
    private IParameter m_BufferNumber;
    private IParameter m_Channel;
    private IParameter m_BufferingType;
    private IParameter m_CycleFilteringEnable;
    private IParameter m_CycleCountValue;
    private IParameter m_CycleCountMask;
    private IParameter m_BufferInterruptEnable;
    private IParameter m_FrameContents;
    private IParameter m_SlotId;
    private IParameter m_PayloadLength;
    private IParameter m_BufferTransmissionMode;

    // HIL version parents and childs
    private IList<IElement> m_CommunicationController;
    /// <summary>
    /// GetChilds returns these child lists themselves, not copies.
    /// </summary>
    private IList<IElement> m_HILFrame;
    private IList<IElement> m_HILLPDU;

    #region c'tors

    public HILCCBuffer(string id, SendMessage sendMessage)
      : base(id, sendMessage)
    {
      m_Type = EElementType.HILCCBuffer;
      // Capacity 1 only sizes the initial storage; RegisterParent does not limit how many
      // controllers are added.
      m_CommunicationController = new List<IElement>(1);
      m_HILFrame = new List<IElement>();
      m_HILLPDU = new List<IElement>();
      CreateParameters();
    }

    public HILCCBuffer(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
      // Every restore step sits inside this try, so any failed lookup, cast or conversion is
      // rethrown below as a new SerializationException without the original exception attached.
      try
      {
        m_CommunicationController = (IList<IElement>)info.GetValue("m_CommunicationController", typeof(IList<IElement>));
        m_HILFrame = (IList<IElement>)info.GetValue("m_HILFrame", typeof(IList<IElement>));
        object value;
        // m_HILLPDU is read from info only when m_DeserializedParametes contains that key;
        // otherwise an empty list is used. This way data without the entry still loads, where
        // SerializationInfo.GetValue would throw for a missing name.
        if (m_DeserializedParametes.TryGetValue("m_HILLPDU", out value) == true)
        {
          m_HILLPDU = (IList<IElement>)info.GetValue("m_HILLPDU", typeof(IList<IElement>));
        }
        else
        {
          m_HILLPDU = new List<IElement>();
        }
        // This must run before the assignments below, which write into the parameter fields it
        // creates.
        CreateParameters();

        // Set parameter values that we want to deserialize
        IFormatProvider formatProvider = CultureInfo.GetCultureInfo("en-US");
        // Numbers and booleans go through en-US culture conversion, while enum values are cast
        // directly rather than converted. A null entry is skipped: a BufferNumber saved as null
        // keeps its null default.
        if (m_DeserializedParametes.TryGetValue("m_BufferDirection", out value) && value != null)
        {
          m_BufferDirection.Value = (EBufferDirection)value;
        }
        if (m_DeserializedParametes.TryGetValue("m_FrameTriggeringType", out value) && value != null)
        {
          m_FrameTriggeringType.Value = (EFrameTriggeringType)value;
        }
        if (m_DeserializedParametes.TryGetValue("m_BufferNumber", out value) && value != null)
        {
          m_BufferNumber.Value = Convert.ToUInt32(value, formatProvider);
        }
        if (m_DeserializedParametes.TryGetValue("m_Channel", out value) && value != null)
        {
          m_Channel.Value = Convert.ToString(value, formatProvider);
        }
        if (m_DeserializedParametes.TryGetValue("m_BufferingType", out value) && value != null)
        {
          m_BufferingType.Value = (EBufferingType)value;
        }
        if (m_DeserializedParametes.TryGetValue("m_CycleFilteringEnable", out value) && value != null)
        {
          m_CycleFilteringEnable.Value = Convert.ToBoolean(value, formatProvider);
        }
        if (m_DeserializedParametes.TryGetValue("m_CycleCountValue", out value) && value != null)
        {
          m_CycleCountValue.Value = Convert.ToUInt32(value, formatProvider);
        }
        if (m_DeserializedParametes.TryGetValue("m_CycleCountMask", out value) && value != null)
        {
          m_CycleCountMask.Value = Convert.ToUInt32(value, formatProvider);
        }
        if (m_DeserializedParametes.TryGetValue("m_BufferInterruptEnable", out value) && value != null)
        {
          m_BufferInterruptEnable.Value = Convert.ToBoolean(value, formatProvider);
        }
        if (m_DeserializedParametes.TryGetValue("m_FrameContents", out value) && value != null)
        {
          m_FrameContents.Value = (EFrameContentType)value;
        }
        if (m_DeserializedParametes.TryGetValue("m_SlotId", out value) && value != null)
        {
          m_SlotId.Value = Convert.ToUInt32(value, formatProvider);
        }
        if (m_DeserializedParametes.TryGetValue("m_PayloadLength", out value) && value != null)
        {
          m_PayloadLength.Value = Convert.ToUInt32(value, formatProvider);
        }
        if (m_DeserializedParametes.TryGetValue("m_BufferTransmissionMode", out value) && value != null)
        {
          m_BufferTransmissionMode.Value = (EBufferTransmissionMode)value;
        }
      }
      catch
      {
        // Any exception from the block above ends here and is replaced by a parameterless
        // SerializationException.
        throw new SerializationException();
      }
    }

    #endregion

    #region IElementSuperUser Members

    public override void RebuildInterconnections(SendMessage sendMessage)
    {
      base.RebuildInterconnections(sendMessage);

      // The base part is rebuilt first. Then the controller list goes to AddListToParents and the
      // frame and LPDU lists go to AddListToChilds.
      AddListToParents(m_CommunicationController);
      AddListToChilds(m_HILFrame);
      AddListToChilds(m_HILLPDU);
    }

    /// <summary>
    /// Called once from each constructor. BufferNumber starts null and Channel empty. The cycle
    /// counters, slot id and payload length start at 0 and both flags at false. The enum parameters
    /// start at Out, Periodic, Single, CasStart and NormalTransmission.
    /// </summary>
    protected void CreateParameters()
    {
      // HIL version parameters
      m_BufferDirection = new Parameter("BufferDirection", typeof(EBufferDirection), EBufferDirection.Out, false, m_SendMessage);
      m_ParametersCollection.Add(m_BufferDirection.Id, m_BufferDirection);

      m_FrameTriggeringType = new Parameter("FrameTriggeringType", typeof(EFrameTriggeringType), EFrameTriggeringType.Periodic, false, m_SendMessage);
      m_ParametersCollection.Add(m_FrameTriggeringType.Id, m_FrameTriggeringType);

      m_BufferNumber = new Parameter("BufferNumber", typeof(uint), null, false, m_SendMessage);
      m_ParametersCollection.Add(m_BufferNumber.Id, m_BufferNumber);

      m_Channel = new Parameter("Channel", typeof(string), "", false, m_SendMessage);
      m_ParametersCollection.Add(m_Channel.Id, m_Channel);

      m_BufferingType = new Parameter("BufferingType", typeof(EBufferingType), EBufferingType.Single, false, m_SendMessage);
      m_ParametersCollection.Add(m_BufferingType.Id, m_BufferingType);

      m_CycleFilteringEnable = new Parameter("CycleFilteringEnable", typeof(bool), false, false, m_SendMessage);
      m_ParametersCollection.Add(m_CycleFilteringEnable.Id, m_CycleFilteringEnable);

      m_CycleCountValue = new Parameter("CycleCountValue", typeof(uint), (uint)0, false, m_SendMessage);
      m_ParametersCollection.Add(m_CycleCountValue.Id, m_CycleCountValue);

      m_CycleCountMask = new Parameter("CycleCountMask", typeof(uint), (uint)0, false, m_SendMessage);
      m_ParametersCollection.Add(m_CycleCountMask.Id, m_CycleCountMask);

      m_BufferInterruptEnable = new Parameter("BufferInterruptEnable", typeof(bool), false, false, m_SendMessage);
      m_ParametersCollection.Add(m_BufferInterruptEnable.Id, m_BufferInterruptEnable);

      m_FrameContents = new Parameter("FrameContents", typeof(EFrameContentType), EFrameContentType.CasStart, false, m_SendMessage);
      m_ParametersCollection.Add(m_FrameContents.Id, m_FrameContents);

      m_SlotId = new Parameter("SlotId", typeof(uint), (uint)0, false, m_SendMessage);
      m_ParametersCollection.Add(m_SlotId.Id, m_SlotId);

      m_PayloadLength = new Parameter("PayloadLength", typeof(uint), (uint)0, false, m_SendMessage);
      m_ParametersCollection.Add(m_PayloadLength.Id, m_PayloadLength);

      m_BufferTransmissionMode = new Parameter("BufferTransmissionMode", typeof(EBufferTransmissionMode), EBufferTransmissionMode.NormalTransmission, false, m_SendMessage);
      m_ParametersCollection.Add(m_BufferTransmissionMode.Id, m_BufferTransmissionMode);
    }

    [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      // The relationship lists are written as whole collections. m_HILLPDU is always written here,
      // although the reader accepts data without it.
      info.AddValue("m_CommunicationController", m_CommunicationController);
      info.AddValue("m_HILFrame", m_HILFrame);
      info.AddValue("m_HILLPDU", m_HILLPDU);

      // HIL version parameters
      info.AddValue("m_BufferDirection", m_BufferDirection.Value);
      // Values are written boxed as each parameter holds them, null included. The reader skips
      // null entries, so those parameters come back at their CreateParameters defaults.
      info.AddValue("m_FrameTriggeringType", m_FrameTriggeringType.Value);
      info.AddValue("m_BufferNumber", m_BufferNumber.Value);
      info.AddValue("m_Channel", m_Channel.Value);
      info.AddValue("m_BufferingType", m_BufferingType.Value);
      info.AddValue("m_CycleFilteringEnable", m_CycleFilteringEnable.Value);
      info.AddValue("m_CycleCountValue", m_CycleCountValue.Value);
      info.AddValue("m_CycleCountMask", m_CycleCountMask.Value);
      info.AddValue("m_BufferInterruptEnable", m_BufferInterruptEnable.Value);
      info.AddValue("m_FrameContents", m_FrameContents.Value);
      info.AddValue("m_SlotId", m_SlotId.Value);
      info.AddValue("m_PayloadLength", m_PayloadLength.Value);
      info.AddValue("m_BufferTransmissionMode", m_BufferTransmissionMode.Value);

      // Base data is added after this class's own keys.
      base.GetObjectData(info, context);
    }

    #endregion

    #region IElement Members

    /// <summary>
    /// HILFrame and HILLPDU are the only valid child types; any other throws
    /// IncorrectElementTypeException instead of returning an empty list.
    /// </summary>
    public override IList<IElement> GetChilds(EElementType childType)
    {
      IList<IElement> childs;
      switch (childType)
      {
        case EElementType.HILFrame:
          childs = m_HILFrame;
          break;
        case EElementType.HILLPDU:
          childs = m_HILLPDU;
          break;
        default:
          throw new IncorrectElementTypeException(childType);
      }
      return childs;
    }

    /// <summary>
    /// CommunicationController is the only valid parent type here; any other throws.
    /// </summary>
    public override IList<IElement> GetParents(EElementType parentType)
    {
      IList<IElement> parents;
      switch (parentType)
      {
        case EElementType.CommunicationController:
          parents = m_CommunicationController;
          break;
        default:
          throw new IncorrectElementTypeException(parentType);
      }
      return parents;
    }

    public override void RegisterChild(IElementSuperUser childElement)
    {
      // The switch runs before base.RegisterChild, so a wrong type throws before anything is added
      // here or in the base.
      switch (childElement.Type)
      {
        case EElementType.HILFrame:
          m_HILFrame.Add(childElement as IElement);
          break;
        case EElementType.HILLPDU:
          m_HILLPDU.Add(childElement as IElement);
          break;
        default:
          throw new IncorrectElementTypeException(childElement.Id, childElement.Type);
      }
      // The base registration runs only after the element has been added to its typed list.
      base.RegisterChild(childElement);
    }

    public override void UnregisterChild(IElementSuperUser childElement)
    {
      switch (childElement.Type)
      {
        // IList Remove returns false when the element is absent, so unregistering an unknown child
        // of a valid type still goes on to the base call.
        case EElementType.HILFrame:
          m_HILFrame.Remove(childElement as IElement);
          break;
        case EElementType.HILLPDU:
          m_HILLPDU.Remove(childElement as IElement);
          break;
        default:
          throw new IncorrectElementTypeException(childElement.Id, childElement.Type);
      }
      base.UnregisterChild(childElement);
    }

    public override void RegisterParent(IElementSuperUser parentElement)
    {
      switch (parentElement.Type)
      {
        case EElementType.CommunicationController:
          // The list is not checked for duplicates, so registering the same controller twice adds
          // it twice.
          m_CommunicationController.Add(parentElement as IElement);
          break;
        default:
          throw new IncorrectElementTypeException(parentElement.Id, parentElement.Type);
      }
      base.RegisterParent(parentElement);
    }

    public override void UnregisterParent(IElementSuperUser parentElement)
    {
      switch (parentElement.Type)
      {
        case EElementType.CommunicationController:
          // Remove drops only the first matching entry, so a controller added twice needs two
          // unregister calls to leave the list.
          m_CommunicationController.Remove(parentElement as IElement);
          break;
        default:
          throw new IncorrectElementTypeException(parentElement.Id, parentElement.Type);
      }
      // The base unregistration runs only after the typed list has been updated.
      base.UnregisterParent(parentElement);
    }

    #endregion
  }
}
