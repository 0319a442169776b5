/*
 * Represents a signal node holding six parameters: four text fields, a double CodedDefaultValue
 * and a string Clamp15Off. All six start with null defaults and are stored both as fields and in
 * m_ParametersCollection. Root is the only parent kind, and ECUCoding and ECUSignalInstance are
 * the child kinds. Register and unregister calls update the list for the other element's Type and
 * then call the base class, while an unsupported type throws IncorrectElementTypeException before
 * anything changes.
 */
using System.Collections.Generic;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.InternalData;

/// <summary>
/// Type = <see cref="Interfaces.EElementType.ECUSignal"/>
/// </summary>
internal class ECUSignal : Element
{
    #region Private

    #region Parameters

    /// <summary>
    /// All six parameter handles are protected, so derived types can read them directly; they are
    /// assigned in CreateParameters.
    /// </summary>
    protected IParameter m_LongNameEn;
    protected IParameter m_LongNameDe;
    protected IParameter m_DescriptionEn;
    protected IParameter m_DescriptionDe;
    protected IParameter m_CodedDefaultValue;
    protected IParameter m_Clamp15Off;

    #endregion Parameters

    #region Child and parent

    /// <summary>
    /// m_Root holds the Root parents; m_ECUSignalInstance and m_ECUCoding hold children.
    /// </summary>
    private IList<IElement> m_Root;
    private IList<IElement> m_ECUSignalInstance;
    private IList<IElement> m_ECUCoding;

    #endregion Child and parent

    #endregion Private

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="id">Id</param>
    /// <param name="sendMessage">SendMessage delegate</param>
    public ECUSignal(string id, SendMessage sendMessage) : base(id, sendMessage)
    {
        m_Type = EElementType.ECUSignal;
        // Capacity 1 is only an initial size hint for Root and ECUCoding; a List grows when more
        // entries are added, so nothing here limits them to one.
        m_Root = new List<IElement>(1);
        m_ECUCoding = new List<IElement>(1);
        m_ECUSignalInstance = new List<IElement>();

        // Runs after the lists exist, so the element is complete once the constructor returns.
        CreateParameters();
    }
    
    #region Parameters

    /// <summary>
    ///  creates all parameters
    /// </summary>
    protected void CreateParameters()
    {
        m_LongNameEn = new Parameter("LongNameEn", typeof(string), null, false, m_SendMessage);
        m_ParametersCollection.Add(m_LongNameEn.Id, m_LongNameEn);

        m_LongNameDe = new Parameter("LongNameDe", typeof(string), null, false, m_SendMessage);
        m_ParametersCollection.Add(m_LongNameDe.Id, m_LongNameDe);

        m_DescriptionEn = new Parameter("DescriptionEn", typeof(string), null, false, m_SendMessage);
        m_ParametersCollection.Add(m_DescriptionEn.Id, m_DescriptionEn);

        m_DescriptionDe = new Parameter("DescriptionDe", typeof(string), null, false, m_SendMessage);
        m_ParametersCollection.Add(m_DescriptionDe.Id, m_DescriptionDe);

        // Every parameter here defaults to null, so a reader must handle an unset value.
        m_CodedDefaultValue = new Parameter("CodedDefaultValue", typeof(double), null, false, m_SendMessage);
        m_ParametersCollection.Add(m_CodedDefaultValue.Id, m_CodedDefaultValue);

        m_Clamp15Off = new Parameter("Clamp15Off", typeof(string), null, false, m_SendMessage);
        m_ParametersCollection.Add(m_Clamp15Off.Id, m_Clamp15Off);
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
        // Returns the list field itself, not a copy, so changes made through it alter this
        // element's stored children.
        switch(childType)
        {
            case EElementType.ECUCoding:
                return m_ECUCoding;
            case EElementType.ECUSignalInstance:
                return m_ECUSignalInstance;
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
        // Only Root is valid here; asking for ECUCoding throws even though this element holds that
        // list as a child list.
        switch (parentType)
        {
            case EElementType.Root:
                return m_Root;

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
        IElement element = childElement as IElement;

        // Dispatch uses the child's own Type; List.Add does not check for duplicates, so a
        // repeated registration stores the child twice.
        switch (childElement.Type)
        {
            case EElementType.ECUCoding:
                m_ECUCoding.Add(element);
                break;
            case EElementType.ECUSignalInstance:
                m_ECUSignalInstance.Add(element);
                break;
            // An unsupported type throws before base.RegisterChild is reached, so every list stays
            // unchanged.
            default:
                throw new IncorrectElementTypeException(childElement.Id, childElement.Type);
        }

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
        // List.Remove returns false without throwing for an absent child, and base.UnregisterChild
        // still runs afterwards.
        switch (childElement.Type)
        {
            case EElementType.ECUCoding:
                m_ECUCoding.Remove(element);
                break;
            case EElementType.ECUSignalInstance:
                m_ECUSignalInstance.Remove(element);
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
        // A second Root registration is accepted and appended despite the capacity hint of 1.
        switch (parentElement.Type)
        {
            case EElementType.Root:
                m_Root.Add(element);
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
        // Removing a Root that was never registered changes nothing here but still reaches
        // base.UnregisterParent; any other type throws first.
        switch (parentElement.Type)
        {
            case EElementType.Root:
                m_Root.Remove(element);
                break;

            default:
                throw new IncorrectElementTypeException(parentElement.Id, parentElement.Type);
        }

        base.UnregisterParent(parentElement);
    }

    #endregion Child and Parent
}
