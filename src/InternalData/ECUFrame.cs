/*
 * Represents a frame node in an element graph. The constructor sets the element type, creates
 * empty relation lists and then creates twenty-two typed parameters, each with a null default
 * except the string-list FrameTriggeringId. Relations are kept in one list per element type: six
 * kinds of children and four kinds of parents. The four register and unregister overrides pick the
 * list that matches the other element's Type, update it, and then pass the call on to the base
 * class. The Get methods return the same list instances that the register methods fill, and any
 * type outside these sets raises IncorrectElementTypeException.
 */
using System.Collections.Generic;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.InternalData;

/// <summary>
/// Type = <see cref="Interfaces.EElementType.ECUFrame"/>
/// </summary>
internal class ECUFrame : Element
{
    #region Private

    #region Parameters

    /// <summary>
    /// The four text parameters are protected, unlike the rest, so a derived type can reach them
    /// directly; all handles are assigned in CreateParameters, not at declaration.
    /// </summary>
    protected IParameter m_LongNameEn;
    protected IParameter m_LongNameDe;
    protected IParameter m_DescriptionEn;
    protected IParameter m_DescriptionDe;
    /// <summary>
    /// Each handle is also stored in m_ParametersCollection under its Id, so the field and a lookup
    /// by Id reach the same Parameter instance.
    /// </summary>
    private IParameter m_FrameContentType;
    private IParameter m_PayloadLength;
    private IParameter m_SlotId;
    private IParameter m_Offset;
    private IParameter m_BaseCycle;
    private IParameter m_CycleRepetition;
    private IParameter m_IsSyncFrame;
    private IParameter m_IsStartUpFrame;
    private IParameter m_FrameTriggeringType;
    private IParameter m_DebounceTimeRange;
    private IParameter m_DebounceTimeRangeToleranceRelative;
    private IParameter m_DebounceTimeRangeToleranceAbsolute;
    private IParameter m_RepeatingTimeRange;
    private IParameter m_RepeatingTimeRangeToleranceRelative;
    private IParameter m_RepeatingTimeRangeToleranceAbsolute;
    private IParameter m_FrameTriggeringId;
    private IParameter m_CANIdentifier;
    private IParameter m_CANExtendedAddressing;

    #endregion Parameters

    #region Child and parent

    /// <summary>
    /// One list per related element type: InPort, OutPort, Channel and ECULPDU hold parents, the
    /// remaining six hold children; none is given a capacity hint.
    /// </summary>
    private IList<IElement> m_InPort;
    private IList<IElement> m_OutPort;
    private IList<IElement> m_Channel;
    private IList<IElement> m_ECUFrameMultiplexer;
    private IList<IElement> m_ECUSignalInstance;
    private IList<IElement> m_ECUAbsolutelyScheduledTiming;
    private IList<IElement> m_ECUCyclicTiming;
    private IList<IElement> m_ECUEventControlledTiming;
    private IList<IElement> m_ECURequestControlledTiming;
    private IList<IElement> m_ECULPDU;

    #endregion Child and parent

    #endregion Private

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="id">Id</param>
    /// <param name="sendMessage">SendMessage delegate</param>
    public ECUFrame(string id, SendMessage sendMessage) : base(id, sendMessage)
    {
        // The base constructor has already completed here, as C# always runs it before the derived
        // constructor body, so the base-class state is available to CreateParameters below.
        m_Type = EElementType.ECUFrame;
        // The lists must exist before any RegisterChild or RegisterParent call, since those
        // methods add to them without a null check.
        m_ECULPDU = new List<IElement>();
        m_Channel = new List<IElement>();
        m_ECUFrameMultiplexer = new List<IElement>();
        m_ECUSignalInstance = new List<IElement>();
        m_InPort = new List<IElement>();
        m_OutPort = new List<IElement>();
        m_ECUAbsolutelyScheduledTiming = new List<IElement>();
        m_ECUCyclicTiming = new List<IElement>();
        m_ECUEventControlledTiming = new List<IElement>();
        m_ECURequestControlledTiming = new List<IElement>();

        // Parameters are created last, after every list exists, so the element is fully set up
        // when the constructor returns.
        CreateParameters();
    }

    #region Parameters

    /// <summary>
    ///  creates all parameters
    /// </summary>
    protected void CreateParameters()
    {
        // Each parameter is built with its Id, value type, default value, a false flag and the
        // message delegate, then added to the collection keyed by that same Id; a new parameter
        // needs both steps to be reachable by Id.
        m_LongNameEn = new Parameter("LongNameEn", typeof(string), null, false, m_SendMessage);
        m_ParametersCollection.Add(m_LongNameEn.Id, m_LongNameEn);

        m_LongNameDe = new Parameter("LongNameDe", typeof(string), null, false, m_SendMessage);
        m_ParametersCollection.Add(m_LongNameDe.Id, m_LongNameDe);

        m_DescriptionEn = new Parameter("DescriptionEn", typeof(string), null, false, m_SendMessage);
        m_ParametersCollection.Add(m_DescriptionEn.Id, m_DescriptionEn);

        m_DescriptionDe = new Parameter("DescriptionDe", typeof(string), null, false, m_SendMessage);
        m_ParametersCollection.Add(m_DescriptionDe.Id, m_DescriptionDe);

        // The enum-typed parameters hold EFrameContentType here and EFrameTriggeringType further
        // down; a null default means no value is preset.
        m_FrameContentType = new Parameter("FrameContentType", typeof(EFrameContentType), null, false, m_SendMessage);
        m_ParametersCollection.Add(m_FrameContentType.Id, m_FrameContentType);

        m_PayloadLength = new Parameter("PayloadLength", typeof(int), null, false, m_SendMessage);
        m_ParametersCollection.Add(m_PayloadLength.Id, m_PayloadLength);

        m_SlotId = new Parameter("SlotId", typeof(int), null, false, m_SendMessage);
        m_ParametersCollection.Add(m_SlotId.Id, m_SlotId);

        // Offset is typed uint while SlotId, BaseCycle and CycleRepetition are int, so a negative
        // offset does not fit this parameter's type.
        m_Offset = new Parameter("Offset", typeof(uint), null, false, m_SendMessage);
        m_ParametersCollection.Add(m_Offset.Id, m_Offset);

        m_BaseCycle = new Parameter("BaseCycle", typeof(int), null, false, m_SendMessage);
        m_ParametersCollection.Add(m_BaseCycle.Id, m_BaseCycle);

        m_CycleRepetition = new Parameter("CycleRepetition", typeof(int), null, false, m_SendMessage);
        m_ParametersCollection.Add(m_CycleRepetition.Id, m_CycleRepetition);

        m_IsSyncFrame = new Parameter("IsSyncFrame", typeof(bool), null, false, m_SendMessage);
        m_ParametersCollection.Add(m_IsSyncFrame.Id, m_IsSyncFrame);

        m_IsStartUpFrame = new Parameter("IsStartUpFrame", typeof(bool), null, false, m_SendMessage);
        m_ParametersCollection.Add(m_IsStartUpFrame.Id, m_IsStartUpFrame);

        m_FrameTriggeringType = new Parameter("FrameTriggeringType", typeof(EFrameTriggeringType), null, false, m_SendMessage);
        m_ParametersCollection.Add(m_FrameTriggeringType.Id, m_FrameTriggeringType);

        // The debounce and repeating time ranges each come with a relative and an absolute
        // tolerance, all six typed double with null defaults.
        m_DebounceTimeRange = new Parameter("DebounceTimeRange", typeof(double), null, false, m_SendMessage);
        m_ParametersCollection.Add(m_DebounceTimeRange.Id, m_DebounceTimeRange);

        m_DebounceTimeRangeToleranceRelative = new Parameter("DebounceTimeRangeToleranceRelative", typeof(double), null, false, m_SendMessage);
        m_ParametersCollection.Add(m_DebounceTimeRangeToleranceRelative.Id, m_DebounceTimeRangeToleranceRelative);

        m_DebounceTimeRangeToleranceAbsolute = new Parameter("DebounceTimeRangeToleranceAbsolute", typeof(double), null, false, m_SendMessage);
        m_ParametersCollection.Add(m_DebounceTimeRangeToleranceAbsolute.Id, m_DebounceTimeRangeToleranceAbsolute);

        m_RepeatingTimeRange = new Parameter("RepeatingTimeRange", typeof(double), null, false, m_SendMessage);
        m_ParametersCollection.Add(m_RepeatingTimeRange.Id, m_RepeatingTimeRange);

        m_RepeatingTimeRangeToleranceRelative = new Parameter("RepeatingTimeRangeToleranceRelative", typeof(double), null, false, m_SendMessage);
        m_ParametersCollection.Add(m_RepeatingTimeRangeToleranceRelative.Id, m_RepeatingTimeRangeToleranceRelative);

        m_RepeatingTimeRangeToleranceAbsolute = new Parameter("RepeatingTimeRangeToleranceAbsolute", typeof(double), null, false, m_SendMessage);
        m_ParametersCollection.Add(m_RepeatingTimeRangeToleranceAbsolute.Id, m_RepeatingTimeRangeToleranceAbsolute);

        // The only parameter with a non-null default is an empty string list, so a reader gets an
        // empty list instead of null before any id is set.
        m_FrameTriggeringId = new Parameter("FrameTriggeringId", typeof(IList<string>), new List<string>(), false, m_SendMessage);
        m_ParametersCollection.Add(m_FrameTriggeringId.Id, m_FrameTriggeringId);

        // identifier of a CAN frame
        m_CANIdentifier = new Parameter("CANIdentifier", typeof(string), null, false, m_SendMessage);
        m_ParametersCollection.Add(m_CANIdentifier.Id, m_CANIdentifier);

        // Kept as a bool parameter separate from the string CANIdentifier; nothing in this class
        // links the two values.
        m_CANExtendedAddressing = new Parameter("CANExtendedAddressing", typeof(bool), null, false, m_SendMessage);
        m_ParametersCollection.Add(m_CANExtendedAddressing.Id, m_CANExtendedAddressing);
    }

    #endregion Parameters

    #region Child and Parent

    /// <summary>
    /// Returns a list of child elements.
    /// </summary>
    /// <param name="childType">Type of the Child elements</param>
    /// <returns>for information about the return value see <see cref="Element.GetChilds"/></returns>
    /// <seealso cref="Element.GetChilds"/>
    public override IList<IElement> GetChilds(EElementType childType)
    {
        // Only the six child kinds are accepted, so asking for a parent kind such as Channel
        // throws even though the element holds that list. The returned list is the field itself,
        // not a copy, so changes made through it alter this element's relations.
        switch(childType)
        {
            case EElementType.ECUFrameMultiplexer:
                return m_ECUFrameMultiplexer;
            case EElementType.ECUSignalInstance:
                return m_ECUSignalInstance;
            case EElementType.ECUAbsolutelyScheduledTiming:
                return m_ECUAbsolutelyScheduledTiming;
            case EElementType.ECUCyclicTiming:
                return m_ECUCyclicTiming;
            case EElementType.ECUEventControlledTiming:
                return m_ECUEventControlledTiming;
            case EElementType.ECURequestControlledTiming:
                return m_ECURequestControlledTiming;

            // An unknown kind fails immediately, and the exception carries only the requested type
            // because there is no element to name.
            default:
                throw new IncorrectElementTypeException(childType);
        }
    }

    /// <summary>
    /// Returns a list of parent elements.
    /// </summary>
    /// <param name="parentType">Type of the parent objects</param>
    /// <returns>for information about the return value see <see cref="Element.GetParents"/></returns>
    /// <seealso cref="Element.GetParents"/>
    public override IList<IElement> GetParents(EElementType parentType)
    {
        // Mirrors GetChilds for the four parent kinds: for example,
        // GetParents(EElementType.Channel) returns m_Channel, while
        // GetParents(EElementType.ECUCyclicTiming) throws.
        switch(parentType)
        {
            case EElementType.InPort:
                return m_InPort;
            case EElementType.OutPort:
                return m_OutPort;
            case EElementType.Channel:
                return m_Channel;
            case EElementType.ECULPDU:
                return m_ECULPDU;

            default:
                throw new IncorrectElementTypeException(parentType);
        }
    }

    /// <summary>
    /// Registers the childElement at this element.
    /// </summary>
    /// <param name="childElement">Child Element</param>
    /// <seealso cref="Element.RegisterChild"/>
    public override void RegisterChild(IElementSuperUser childElement)
    {
        // The cast yields null when the argument does not implement IElement; the switch below
        // still reads Type from the original argument.
        IElement element = childElement as IElement;
        // Dispatch uses the registered element's own Type, so a child goes into exactly one list.
        // List.Add keeps duplicates, so registering the same child twice stores it twice.
        switch(childElement.Type)
        {
            case EElementType.ECUFrameMultiplexer:
                m_ECUFrameMultiplexer.Add(element);
                break;
            case EElementType.ECUSignalInstance:
                m_ECUSignalInstance.Add(element);
                break;
            case EElementType.ECUAbsolutelyScheduledTiming:
                m_ECUAbsolutelyScheduledTiming.Add(element);
                break;
            case EElementType.ECUCyclicTiming:
                m_ECUCyclicTiming.Add(element);
                break;
            case EElementType.ECUEventControlledTiming:
                m_ECUEventControlledTiming.Add(element);
                break;
            case EElementType.ECURequestControlledTiming:
                m_ECURequestControlledTiming.Add(element);
                break;

            // An unsupported type throws before base.RegisterChild is reached, so no list changes
            // and the base class never sees the rejected child.
            default:
                throw new IncorrectElementTypeException(childElement.Id, childElement.Type);
        }

        // The base call runs only after the local list has been updated, so both levels record the
        // child.
        base.RegisterChild(childElement);
    }

    /// <summary>
    /// Unregisters the childElement at this element.
    /// </summary>
    /// <param name="childElement">Child element</param>
    /// <seealso cref="Element.UnregisterChild"/>
    public override void UnregisterChild(IElementSuperUser childElement)
    {
        IElement element = childElement as IElement;
        // List.Remove drops only the first matching entry and returns false without throwing when
        // the child is absent; base.UnregisterChild still runs in that case. After a duplicate
        // registration, one unregister removes only one copy.
        switch(childElement.Type)
        {
            case EElementType.ECUFrameMultiplexer:
                m_ECUFrameMultiplexer.Remove(element);
                break;
            case EElementType.ECUSignalInstance:
                m_ECUSignalInstance.Remove(element);
                break;
            case EElementType.ECUAbsolutelyScheduledTiming:
                m_ECUAbsolutelyScheduledTiming.Remove(element);
                break;
            case EElementType.ECUCyclicTiming:
                m_ECUCyclicTiming.Remove(element);
                break;
            case EElementType.ECUEventControlledTiming:
                m_ECUEventControlledTiming.Remove(element);
                break;
            case EElementType.ECURequestControlledTiming:
                m_ECURequestControlledTiming.Remove(element);
                break;

            default:
                throw new IncorrectElementTypeException(childElement.Id, childElement.Type);
        }

        base.UnregisterChild(childElement);
    }

    /// <summary>
    /// Registers the parentElement at this element.
    /// </summary>
    /// <param name="parentElement">Parent element</param>
    /// <seealso cref="Element.RegisterParent"/>
    public override void RegisterParent(IElementSuperUser parentElement)
    {
        IElement element = parentElement as IElement;
        // Same dispatch as RegisterChild but on the parent's Type; a child kind such as
        // ECUCyclicTiming is rejected here.
        switch(parentElement.Type)
        {
            case EElementType.InPort:
                m_InPort.Add(element);
                break;
            case EElementType.OutPort:
                m_OutPort.Add(element);
                break;
            case EElementType.Channel:
                m_Channel.Add(element);
                break;
            case EElementType.ECULPDU:
                m_ECULPDU.Add(element);
                break;

            default:
                throw new IncorrectElementTypeException(parentElement.Id, parentElement.Type);
        }

        base.RegisterParent(parentElement);
    }

    /// <summary>
    /// Unregisters the parentElement at this element.
    /// </summary>
    /// <param name="parentElement">Parent element</param>
    /// <seealso cref="Element.UnregisterParent"/>
    public override void UnregisterParent(IElementSuperUser parentElement)
    {
        IElement element = parentElement as IElement;
        // Removing a parent that was never registered changes nothing locally but still reaches
        // base.UnregisterParent; an unsupported type throws before any change.
        switch(parentElement.Type)
        {
            case EElementType.InPort:
                m_InPort.Remove(element);
                break;
            case EElementType.OutPort:
                m_OutPort.Remove(element);
                break;
            case EElementType.Channel:
                m_Channel.Remove(element);
                break;
            case EElementType.ECULPDU:
                m_ECULPDU.Remove(element);
                break;

            default:
                throw new IncorrectElementTypeException(parentElement.Id, parentElement.Type);
        }

        base.UnregisterParent(parentElement);
    }

    #endregion Child and Parent
}
