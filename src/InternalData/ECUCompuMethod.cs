/*
 * Model element for a conversion method. It holds two parameters, a unit display name and a
 * coded-to-physical conversion type, along with child lists of compu scales and scale constraints
 * and a parent list of codings. The constructor sets the element type, creates the three lists and
 * registers the parameters. The register and unregister methods sort a related element into the
 * list for its type and only then call the base class. An unsupported type throws
 * IncorrectElementTypeException before the base call, so the base never sees it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.InternalData
{
  /// <summary>
  /// refer to ISO 2007 page 93
  /// </summary>
  class ECUCompuMethod : Element
  {
    #region Members

    #region ParameterMembers

    private IParameter m_UnitDisplayName;
    private IParameter m_CodedToPhysConversionType;

    #endregion

    #region ChildrenMembers

    private IList<IElement> m_ECUCompuScale;
    private IList<IElement> m_ECUScaleConstraint;

    #endregion

    #region ParentsMembers

    private IList<IElement> m_ECUCoding;

    #endregion

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the ECUCompuMethod class.
    /// </summary>
    public ECUCompuMethod(string id, SendMessage sendMessage)
      : base(id,sendMessage)
    {
      // The type is set in the constructor body and so replaces whatever the base constructor left
      // in m_Type.
      m_Type = EElementType.ECUCompuMethod;
      m_ECUCompuScale = new List<IElement>();
      m_ECUScaleConstraint = new List<IElement>();
      m_ECUCoding = new List<IElement>();

      // Creates the parameters after the lists are created; it uses m_ParametersCollection and
      // m_SendMessage inherited from the base.
      CreateParameters();
    }

    #endregion

    #region Methods

    #region DataManagenment

    /// <summary>
    /// The method creates the parameters of ECUCompuMethod.
    /// </summary>
    protected void CreateParameters()
    {
      // Both parameters start with a null value and are stored in m_ParametersCollection keyed by
      // their own Id.
      m_UnitDisplayName = new Parameter("UnitDisplayName", typeof(String), null, false, m_SendMessage);
      m_ParametersCollection.Add(m_UnitDisplayName.Id, m_UnitDisplayName);
      // The conversion type parameter is typed as the ECodedToPhysConversionType enum instead of
      // text.
      m_CodedToPhysConversionType = new Parameter("CodedToPhysConversionType", typeof(ECodedToPhysConversionType), null, false, m_SendMessage);
      m_ParametersCollection.Add(m_CodedToPhysConversionType.Id, m_CodedToPhysConversionType);
    }
    #endregion

    #region ChildrenMethods

    /// <summary>
    /// Returns the list objects themselves, not copies, so later registrations show up in a list
    /// that was fetched earlier.
    /// </summary>
    public override IList<IElement> GetChilds(torneTec.FlexRayMM.DataManager.Interfaces.EElementType childType)
    {
      switch (childType)
      {
        case EElementType.ECUCompuScale:
          return m_ECUCompuScale;
        case EElementType.ECUScaleConstraint:
          return m_ECUScaleConstraint;
        default:
          // Any other type throws, including ECUCoding, which this element accepts only as a
          // parent.
          throw new torneTec.FlexRayMM.DataManager.Interfaces.IncorrectElementTypeException(childType);
      }
    }
    #endregion

    #region ParentMethods

    public override IList<IElement> GetParents(torneTec.FlexRayMM.DataManager.Interfaces.EElementType parentType)
    {
      switch (parentType)
      {
        case EElementType.ECUCoding:
          return m_ECUCoding;
        default:
          throw new torneTec.FlexRayMM.DataManager.Interfaces.IncorrectElementTypeException(parentType);
      }
    }

    public override void RegisterChild(InternalData.Interfaces.IElementSuperUser childElement)
    {
      IElement child = childElement as IElement;
      // Dispatches on the element's declared Type. Adding the same child twice stores it twice,
      // because List allows duplicates.
      switch (childElement.Type)
      {
        case EElementType.ECUCompuScale:
          m_ECUCompuScale.Add(child);
          break;
        case EElementType.ECUScaleConstraint:
          m_ECUScaleConstraint.Add(child);
          break;
        default:
          // Throws before base.RegisterChild, so a rejected child is recorded neither here nor in
          // the base.
          throw new torneTec.FlexRayMM.DataManager.Interfaces.IncorrectElementTypeException(childElement.Id, childElement.Type);
      }
      // The base is informed only after the local list has been updated.
      base.RegisterChild(childElement);
    }

    public override void UnregisterChild(InternalData.Interfaces.IElementSuperUser childElement)
    {
      IElement child = childElement as IElement;
      switch (childElement.Type)
      {
        case EElementType.ECUCompuScale:
          // List.Remove takes out only the first occurrence and returns false without error when
          // the child is absent; the base is still called in that case.
          m_ECUCompuScale.Remove(child);
          break;
        case EElementType.ECUScaleConstraint:
          m_ECUScaleConstraint.Remove(child);
          break;
        default:
          throw new torneTec.FlexRayMM.DataManager.Interfaces.IncorrectElementTypeException(childElement.Id, childElement.Type);
      }
      base.UnregisterChild(childElement);
    }

    public override void RegisterParent(InternalData.Interfaces.IElementSuperUser parentElement)
    {
      IElement parent = parentElement as IElement;
      switch (parentElement.Type)
      {
        case torneTec.FlexRayMM.DataManager.Interfaces.EElementType.ECUCoding:
          // ECUCoding is the only parent type accepted; any other type throws before
          // base.RegisterParent runs.
          m_ECUCoding.Add(parent);
          break;
        default:
          throw new torneTec.FlexRayMM.DataManager.Interfaces.IncorrectElementTypeException(parentElement.Id, parentElement.Type);
      }
      base.RegisterParent(parentElement);
    }

    public override void UnregisterParent(InternalData.Interfaces.IElementSuperUser parentElement)
    {
      IElement parent = parentElement as IElement;
      switch (parentElement.Type)
      {
        case EElementType.ECUCoding:
          // Removing a coding that was never registered does nothing here, but
          // base.UnregisterParent is still called afterwards.
          m_ECUCoding.Remove(parent);
          break;
        default:
          throw new torneTec.FlexRayMM.DataManager.Interfaces.IncorrectElementTypeException(parentElement.Id, parentElement.Type);
      }
      base.UnregisterParent(parentElement);
    }
    #endregion

    #endregion
  }
}
