/*
 * Models a HIL application task element in the project tree. It owns a list of HIL communication
 * task children, accepts only ECU parents, and carries five typed parameters kept in the shared
 * parameter collection. New instances build those parameters with defaults. The deserialization
 * constructor first restores the child list from the SerializationInfo, then rebuilds the same
 * parameters, then overwrites them with any non-null values stored under the keys that
 * GetObjectData writes.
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
  /// Serialized through the custom GetObjectData and the (SerializationInfo, StreamingContext)
  /// constructor, so the key strings used in both must stay identical.
  /// </summary>
  [Serializable]
  class HILApplicationTask : HILTask
  {
    // list of child HIL Communication Tasks (HILCommunicationTask)
    private IList<IElement> m_HILCommunicationTask;

    /// <summary>
    /// Each parameter field is the same object that CreateParameters adds to m_ParametersCollection
    /// under its Id, so changes through either path are seen by both.
    /// </summary>
    private IParameter m_OffsetsVector;
    private IParameter m_FunctionWCET;
    private IParameter m_DataCaptureId;
    private IParameter m_RTTTrigger;
    private IParameter m_StatusBlockController;

    #region c'tors

    public HILApplicationTask(string id, SendMessage sendMessage)
      : base(id, sendMessage)
    {
      m_Type = EElementType.HILApplicationTask;
      m_HILCommunicationTask = new List<IElement>();
      // The parameter fields stay null until this call creates them with their defaults.
      CreateParameters();
    }

    public HILApplicationTask(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
      m_HILCommunicationTask = (IList<IElement>)info.GetValue("m_HILCommunicationTask", typeof(IList<IElement>));

      // This has to run before the lookups below, because each branch assigns to a parameter field
      // that is null until then; parameters with no stored value keep the defaults set here.
      CreateParameters();
      object value;

      // Set parameter values that we want to deserialize
      IFormatProvider formatProvider = CultureInfo.GetCultureInfo("en-US");
      // Numbers and booleans are converted with a fixed en-US culture, so stored text parses the
      // same whatever the machine culture is. Null entries are skipped: a DataCaptureId saved as
      // null stays at its null default.
      if (m_DeserializedParametes.TryGetValue("m_OffsetsVector", out value) && value != null)
      {
        // The offsets list is cast, not converted, so the stored object must already be an
        // IList<uint>.
        m_OffsetsVector.Value = (IList<uint>)value;
      }
      if (m_DeserializedParametes.TryGetValue("m_FunctionWCET", out value) && value != null)
      {
        m_FunctionWCET.Value = Convert.ToUInt32(value, formatProvider);
      }
      if (m_DeserializedParametes.TryGetValue("m_DataCaptureId", out value) && value != null)
      {
        m_DataCaptureId.Value = Convert.ToInt32(value, formatProvider);
      }
      if (m_DeserializedParametes.TryGetValue("m_RTTTrigger", out value) && value != null)
      {
        m_RTTTrigger.Value = Convert.ToBoolean(value, formatProvider);
      }
      if (m_DeserializedParametes.TryGetValue("m_StatusBlockController", out value) && value != null)
      {
        m_StatusBlockController.Value = Convert.ToString(value, formatProvider);
      }
    }

    #endregion

    #region IElementSuperUser Members

    public override void RebuildInterconnections(SendMessage sendMessage)
    {
      base.RebuildInterconnections(sendMessage);

      // The base part is rebuilt first, then the restored m_HILCommunicationTask list is passed to
      // AddListToChilds.
      AddListToChilds(m_HILCommunicationTask);
    }

    /// <summary>
    /// Called once from each constructor. OffsetsVector gets a fresh empty list for each instance.
    /// FunctionWCET starts at 0, and DataCaptureId, RTTTrigger and StatusBlockController start with
    /// a null value.
    /// </summary>
    protected void CreateParameters()
    {
      m_OffsetsVector = new Parameter("OffsetsVector", typeof(IList<uint>), 0, true, m_SendMessage);
      m_OffsetsVector.Value = new List<uint>();
      m_ParametersCollection.Add(m_OffsetsVector.Id, m_OffsetsVector);

      m_FunctionWCET = new Parameter("FunctionWCET", typeof(uint), (uint)0, true, m_SendMessage);
      m_ParametersCollection.Add(m_FunctionWCET.Id, m_FunctionWCET);

      m_DataCaptureId = new Parameter("DataCaptureId", typeof(Int32), null, true, m_SendMessage);
      m_ParametersCollection.Add(m_DataCaptureId.Id, m_DataCaptureId);

      m_RTTTrigger = new Parameter("RTTTrigger", typeof(bool), null, true, m_SendMessage);
      m_ParametersCollection.Add(m_RTTTrigger.Id, m_RTTTrigger);

      m_StatusBlockController = new Parameter("StatusBlockController", typeof(string), null, true, m_SendMessage);
      m_ParametersCollection.Add(m_StatusBlockController.Id, m_StatusBlockController);
    }

    [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      // This class's keys are added before base.GetObjectData runs; each parameter's current
      // value, null included, is written as is.
      info.AddValue("m_HILCommunicationTask", m_HILCommunicationTask);

      info.AddValue("m_OffsetsVector", m_OffsetsVector.Value);
      info.AddValue("m_FunctionWCET", m_FunctionWCET.Value);
      info.AddValue("m_DataCaptureId", m_DataCaptureId.Value);
      info.AddValue("m_RTTTrigger", m_RTTTrigger.Value);
      info.AddValue("m_StatusBlockController", m_StatusBlockController.Value);

      base.GetObjectData(info, context);
    }

    #endregion

    #region IElement Members

    /// <summary>
    /// HILCommunicationTask is the only valid child type, and any other type throws instead of
    /// returning an empty list. The stored list itself is returned, so callers see later
    /// registrations.
    /// </summary>
    public override IList<IElement> GetChilds(EElementType childType)
    {
      IList<IElement> childs;
      switch (childType)
      {
        case EElementType.HILCommunicationTask:
          childs = m_HILCommunicationTask;
          break;
        default:
          throw new IncorrectElementTypeException(childType);
      }
      return childs;
    }

    public override IList<IElement> GetParents(EElementType parentType)
    {
      // Parent lookup is left to the base; a null result there becomes an
      // IncorrectElementTypeException.
      IList<IElement> parents = base.GetParents(parentType);
      if(parents == null)
        throw new IncorrectElementTypeException(parentType);
      return parents;
    }

    public override void RegisterChild(IElementSuperUser childElement)
    {
      IElement element = childElement as IElement;
      // The type check runs before base.RegisterChild, so a rejected child throws before anything
      // is registered here or in the base.
      switch (childElement.Type)
      {
        case EElementType.HILCommunicationTask:
          m_HILCommunicationTask.Add(element);
          break;
        default:
          throw new IncorrectElementTypeException(childElement.Id, childElement.Type);
      }
      base.RegisterChild(childElement);
    }

    public override void UnregisterChild(IElementSuperUser childElement)
    {
      IElement element = childElement as IElement;
      switch (childElement.Type)
      {
        case EElementType.HILCommunicationTask:
          m_HILCommunicationTask.Remove(element);
          break;
        default:
          throw new IncorrectElementTypeException(childElement.Id, childElement.Type);
      }
      base.UnregisterChild(childElement);
    }

    public override void RegisterParent(IElementSuperUser parentElement)
    {
      // Only ECU elements may be parents, and UnregisterParent applies the same rule. The check
      // comes before the base call, so a wrong type changes nothing.
      if (parentElement.Type != EElementType.ECU)
        throw new IncorrectElementTypeException(parentElement.Id, parentElement.Type);
      base.RegisterParent(parentElement);
    }

    public override void UnregisterParent(IElementSuperUser parentElement)
    {
      if (parentElement.Type != EElementType.ECU)
        throw new IncorrectElementTypeException(parentElement.Id, parentElement.Type);
      base.UnregisterParent(parentElement);
    }

    #endregion
  }
}
