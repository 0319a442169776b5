/*
 * Models a HIL communication task element that sits under HIL application task parents and owns
 * HIL in-port, out-port, frame and LPDU children in one list per type. The Register/Unregister
 * overrides sort each linked element into the matching list before passing it to the base class,
 * and GetChilds/GetParents read those lists back by element type. The two parameters, task type
 * and per-frame direction, are created by CreateParameters in both constructors. GetObjectData
 * writes the lists and parameter values under fixed keys, which the serialization constructor
 * reads back; RebuildInterconnections then re-adds the restored lists to the base links.
 */
using System;
using System.Linq;
using System.Security.Permissions;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

using torneTec.FlexRayMM.DataManager;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;

namespace torneTec.FlexRayMM.DataManager.InternalData
{
  [Serializable]
  internal class HILCommunicationTask : HILTask
  {
    #region Members

    #region Parameters

    private IParameter m_TaskType;

    private IParameter m_HILFrameDirection;

    #endregion

    #region Parents

    /// <summary>
    /// Parent application tasks; created with capacity 1, but RegisterParent adds without any
    /// limit.
    /// </summary>
    private IList<IElement> m_HILApplicationTask;

    #endregion

    #region Childs

    private IList<IElement> m_HILInPort;

    private IList<IElement> m_HILOutPort;

    private IList<IElement> m_HILLPDU;

    private IList<IElement> m_HILFrame;

    #endregion

    #endregion

    #region Constructor(s)

    public HILCommunicationTask(string id, SendMessage sendMessage) : base(id, sendMessage)
    {
      m_Type = EElementType.HILCommunicationTask;

      // Every list must exist before any Register or Get call, because those methods use the
      // fields without null checks.
      m_HILApplicationTask = new List<IElement>(1);
      m_HILInPort = new List<IElement>();
      m_HILOutPort = new List<IElement>();
      m_HILFrame = new List<IElement>();
      m_HILLPDU = new List<IElement>();

      // Runs once per constructor; each call makes new Parameter objects and adds them to
      // m_ParametersCollection under their Id.
      CreateParameters();
    }

    public HILCommunicationTask(SerializationInfo info, StreamingContext context) : base(info, context)
    {
      try
      {
        // Take values of properties and childs from serialization info
        m_HILApplicationTask = (IList<IElement>)info.GetValue("m_HILApplicationTask", typeof(IList<IElement>));
        m_HILInPort = (IList<IElement>)info.GetValue("m_HILInPort", typeof(IList<IElement>));
        m_HILOutPort = (IList<IElement>)info.GetValue("m_HILOutPort", typeof(IList<IElement>));
        m_HILFrame = (IList<IElement>)info.GetValue("m_HILFrame", typeof(IList<IElement>));
        // The LPDU list is read only when the key is in m_DeserializedParametes, so a stream
        // without that entry gives an empty list instead of failing.
        if (m_DeserializedParametes.TryGetValue("m_HILLPDU", out var value))
          m_HILLPDU = (IList<IElement>)info.GetValue("m_HILLPDU", typeof(IList<IElement>));
        else
          m_HILLPDU = new List<IElement>();

        // Creates default parameters first, including an empty frame-direction dictionary; the
        // stored values below overwrite them only when present and non-null.
        this.CreateParameters();

        // Serialized file may be old version, always check if this parameter exists
        if (m_DeserializedParametes.TryGetValue("m_TaskType", out value) && value != null)
          this.m_TaskType.Value = (ECommunciationTaskType)value;

        // Serialized file may be old version, always check if this parameter exists
        if (m_DeserializedParametes.TryGetValue("m_HILFrameDirection", out value) && value != null)
          this.m_HILFrameDirection.Value = (IDictionary<IElement, EFrameDirection>)value;
      }
      catch
      { throw new SerializationException(); }
    }

    #endregion

    #region Public methods - ElementSuperUser overides

    public override void RebuildInterconnections(SendMessage sendMessage)
    {
      // The base part is rebuilt first; then each restored list is handed back to the base link
      // handling, application tasks as parents and the four port/frame/LPDU lists as children.
      base.RebuildInterconnections(sendMessage);

      AddListToParents(m_HILApplicationTask);
      AddListToChilds(m_HILInPort);
      AddListToChilds(m_HILOutPort);
      AddListToChilds(m_HILFrame);
      AddListToChilds(m_HILLPDU);
    }

    protected void CreateParameters()
    {
      m_TaskType = new Parameter("TaskType", typeof(ECommunciationTaskType), null, false, m_SendMessage);
      this.m_ParametersCollection.Add(m_TaskType.Id, m_TaskType);

      m_HILFrameDirection = new Parameter("HILFrameDirection", typeof(IDictionary<HILFrame, EFrameDirection>), null, false, m_SendMessage);
      this.m_ParametersCollection.Add(m_HILFrameDirection.Id, m_HILFrameDirection);
      // Default is an empty dictionary, so a new task starts with no frame directions rather than
      // a null value.
      this.m_HILFrameDirection.Value = new Dictionary<IElement, EFrameDirection>();
    }

    #endregion

    #region Public methods - ISerializable implementation

    /// <summary>
    /// The keys written here must match the names the serialization constructor reads; renaming one
    /// breaks loading of saved data.
    /// </summary>
    [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      //Added  current values of properties and childs into serialization info
      info.AddValue("m_HILApplicationTask", m_HILApplicationTask);
      info.AddValue("m_HILInPort", m_HILInPort);
      info.AddValue("m_HILOutPort", m_HILOutPort);
      info.AddValue("m_HILFrame", m_HILFrame);
      info.AddValue("m_HILLPDU", m_HILLPDU);
      // Stores the parameter values, not the Parameter objects; on load they are assigned back
      // onto freshly created parameters.
      info.AddValue("m_TaskType", m_TaskType.Value);
      info.AddValue("m_HILFrameDirection", m_HILFrameDirection.Value);

      base.GetObjectData(info, context);
    }

    #endregion

    #region Public methods - IElement overides

    /// <summary>
    /// Returns the live field list, not a copy, so callers see later registrations and any change
    /// they make alters this element. It does not ask the base class, so any other type throws.
    /// </summary>
    public override IList<IElement> GetChilds(EElementType childType)
    {
      IList<IElement> childs;
      switch (childType)
      {
        // HILLPDU Lists 
        case EElementType.HILLPDU:
          childs = m_HILLPDU;
          break;
        // HILInPort Lists 
        case EElementType.HILInPort:
          childs = m_HILInPort;
          break;
        // HILOutPort Lists 
        case EElementType.HILOutPort:
          childs = m_HILOutPort;
          break;
        // HILFrame Lists 
        case EElementType.HILFrame:
          childs = m_HILFrame;
          break;
        default:
          throw new IncorrectElementTypeException(childType);
      }
      return childs;
    }

    public override IList<IElement> GetParents(EElementType parentType)
    {
      // The base lookup takes precedence; only when it returns null is the type checked here, e.g.
      // HILApplicationTask returns m_HILApplicationTask and any other type throws.
      IList<IElement> parents = base.GetParents(parentType);
      if (parents == null)
      {
        switch (parentType)
        {
          case EElementType.HILApplicationTask:
            parents = m_HILApplicationTask;
            break;
          default:
            throw new IncorrectElementTypeException(parentType);
        }
      }
      return parents;
    }

    //----------------------------------------------------------------------

    public override void RegisterChild(IElementSuperUser childElement)
    {
      IElement childElementIElement = childElement as IElement;
      // An unsupported type throws before base.RegisterChild, so the base class is not updated for
      // it.
      switch (childElement.Type)
      {
        // HILInPort Lists 
        case EElementType.HILInPort:
          m_HILInPort.Add(childElementIElement);
          break;
        // HILOutPort Lists 
        case EElementType.HILOutPort:
          m_HILOutPort.Add(childElementIElement);
          break;
        // HILFrame Lists 
        case EElementType.HILFrame:
          m_HILFrame.Add(childElementIElement);
          break;
        // HILLPDU Lists 
        case EElementType.HILLPDU:
          m_HILLPDU.Add(childElementIElement);
          break;

        default:
          throw new IncorrectElementTypeException(childElement.Id, childElement.Type);
      }

      // The base class is updated only after the typed list has taken the child.
      base.RegisterChild(childElement);
    }

    public override void UnregisterChild(IElementSuperUser childElement)
    {
      IElement childElementIElement = childElement as IElement;
      // List.Remove only returns false for an element that is not in the list, so unregistering it
      // does not throw here; the base call still runs.
      switch (childElement.Type)
      {
        // HILInPort Lists 
        case EElementType.HILInPort:
          m_HILInPort.Remove(childElementIElement);
          break;
        // HILOutPort Lists 
        case EElementType.HILOutPort:
          m_HILOutPort.Remove(childElementIElement);
          break;
        // HILFrame Lists 
        case EElementType.HILFrame:
          m_HILFrame.Remove(childElementIElement);
          break;
        // HILLPDU Lists 
        case EElementType.HILLPDU:
          m_HILLPDU.Remove(childElementIElement);
          break;

        default:
          throw new IncorrectElementTypeException(childElement.Id, childElement.Type);
      }

      base.UnregisterChild(childElement);
    }

    //----------------------------------------------------------------------

    public override void RegisterParent(IElementSuperUser parentElement)
    {
      IElement parentElementIElement = parentElement as IElement;
      switch (parentElement.Type)
      {
        // ECU parents are accepted but kept in no local list; only the base class records them.
        case EElementType.ECU:
          break;
        case EElementType.HILApplicationTask:
          m_HILApplicationTask.Add(parentElementIElement);
          break;
        default:
          throw new IncorrectElementTypeException(parentElement.Id, parentElement.Type);
      }

      base.RegisterParent(parentElement);
    }

    public override void UnregisterParent(IElementSuperUser parentElement)
    {
      IElement parentElementIElement = parentElement as IElement;
      // Mirrors RegisterParent: ECU is passed to the base only, HILApplicationTask is also removed
      // locally, and other types throw before the base is updated.
      switch (parentElement.Type)
      {
        case EElementType.ECU:
          break;
        case EElementType.HILApplicationTask:
          m_HILApplicationTask.Remove(parentElementIElement);
          break;
        default:
          throw new IncorrectElementTypeException(parentElement.Id, parentElement.Type);
      }

      base.UnregisterParent(parentElement);
    }
    #endregion
  }
}
