using System.Collections.Generic;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.InternalData;

/// <summary>
/// Type = <see cref="Interfaces.EElementType.ECUFrameMultiplexer"/>
/// </summary>
internal class ECUFrameMultiplexer : Element
{
    #region Private

    /// <summary>
    /// ECUFrame is the only parent type and ECUSubFrame the only child type. ECUFrame accepts this
    /// type as a child, which matches the m_ECUFrame parent list below.
    /// </summary>
    private IParameter m_BitPosition;
    private IParameter m_Endianess;
    private IParameter m_SequenceNumber;
    private IParameter m_Length;
    
    #region Child and parent

    private IList<IElement> m_ECUFrame;
    private IList<IElement> m_ECUSubFrame;

    #endregion Child and parent

    #endregion Private

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="id">Id</param>
    /// <param name="sendMessage">SendMessage delegate</param>
    public ECUFrameMultiplexer(string id, SendMessage sendMessage) : base(id, sendMessage)
    {
        m_Type = EElementType.ECUFrameMultiplexer;
        // Capacity 1 only sizes the initial buffer. More than one ECUFrame parent can still be
        // registered.
        m_ECUFrame = new List<IElement>(1);
        m_ECUSubFrame = new List<IElement>();

        CreateParameters();
    }

    #region Parameters

    /// <summary>
    ///  creates all parameters
    /// </summary>
    protected void CreateParameters()
    {
        m_BitPosition = new Parameter("BitPosition", typeof(uint), null, false, m_SendMessage);
        m_ParametersCollection.Add(m_BitPosition.Id, m_BitPosition);

        m_Endianess = new Parameter("Endianess", typeof(EEndianessType), null, false, m_SendMessage);
        m_ParametersCollection.Add(m_Endianess.Id, m_Endianess);

        m_SequenceNumber = new Parameter("SequenceNumber", typeof(uint), null, false, m_SendMessage);
        m_ParametersCollection.Add(m_SequenceNumber.Id, m_SequenceNumber);

        m_Length = new Parameter("Length", typeof(uint), null, false, m_SendMessage);
        m_ParametersCollection.Add(m_Length.Id, m_Length);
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
        // The live list is returned. Any type other than ECUSubFrame, including ECUFrame, throws.
        switch (childType)
        {
            case EElementType.ECUSubFrame:
                return m_ECUSubFrame;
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
        switch (parentType)
        {
            case EElementType.ECUFrame:
                return m_ECUFrame;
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

        // An unsupported type throws before base.RegisterChild, so nothing is recorded. A child
        // registered twice is stored twice.
        switch (childElement.Type)
        {
            case EElementType.ECUSubFrame:
                m_ECUSubFrame.Add(element);
                break;
            default:
                throw new IncorrectElementTypeException(childElement.Id, childElement.Type);
        }

        // The local list is updated before the base call. If the base throws, the entry stays.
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
        switch (childElement.Type)
        {
            case EElementType.ECUSubFrame:
                // If the element is absent, Remove does nothing and base.UnregisterChild still
                // runs.
                m_ECUSubFrame.Remove(element);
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
        // Only ECUFrame is accepted as a parent. A duplicate registration adds a second entry.
        switch (parentElement.Type)
        {
            case EElementType.ECUFrame:
                m_ECUFrame.Add(element);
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
        switch (parentElement.Type)
        {
            case EElementType.ECUFrame:
                // Only the first matching entry is removed. The base call runs whether or not one
                // was found.
                m_ECUFrame.Remove(element);
                break;

            default:
                throw new IncorrectElementTypeException(parentElement.Id, parentElement.Type);
        }

        base.UnregisterParent(parentElement);
    }

    #endregion Child and Parent
}
