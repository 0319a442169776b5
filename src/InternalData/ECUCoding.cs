/*
 * Holds a flat set of parameters that describe a coded value (data type, bit length, min/max and
 * invalid values with interval types) and a physical one (data type, unit, min/max, invalid
 * value). Two flags record whether the physical type and the physical limits were deduced. The
 * element links upward to ECUSignal parents and downward to ECUCompuMethod children. The
 * Register/Unregister overrides check the element type, update the matching list and then forward
 * to Element, while GetChilds and GetParents return those same lists.
 */
namespace torneTec.FlexRayMM.DataManager.InternalData
{
   #region Using directives

   using System;
   using System.Security.Permissions;
   using System.Collections;
   using System.Collections.Generic;

   using torneTec.FlexRayMM.DataManager.Interfaces;
   using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
   using torneTec.FlexRayMM.MessageManager.Interfaces;

   #endregion

   /// <summary>
   /// Each instance owns 22 parameters, all created in CreateParameters, and two link lists; it
   /// keeps no other state of its own.
   /// </summary>
   internal class ECUCoding : Element
   {
      #region Elements

      /// <summary>
      /// Limits, invalid values, N0 and N1 are typed as string, and this class does no parsing of
      /// them; each limit has a matching EIntervalType parameter beside it.
      /// </summary>
      private IParameter m_CodedDataType;
      private IParameter m_CodedBitLength;
      private IParameter m_PhysicalDataType;
      private IParameter m_IsPhysicalDataTypeUsable;
      private IParameter m_UnitDisplayName;
      private IParameter m_CodedToPhysConversionType;
      private IParameter m_PhysInvalidValue;
      private IParameter m_CodedInvalidValue;
      private IParameter m_CalculatedCodedInvalidValue;
      private IParameter m_PhysicalMinValue;
      private IParameter m_PhysicalMinValueIntervalType;
      private IParameter m_PhysicalMaxValue;
      private IParameter m_PhysicalMaxValueIntervalType;
      private IParameter m_CodedMinValue;
      private IParameter m_CodedMinValueIntervalType;
      private IParameter m_CodedMaxValueIntervalType;
      private IParameter m_CodedMaxValue;
      private IParameter m_N0;
      private IParameter m_N1;
      private IParameter m_InvalidValueCorrectness;
      private IParameter m_IsPhysicalDataTypeDeduced;
      private IParameter m_ArePhysicalMinMaxValuesDeduced;

      /// <summary>
      /// ECUSignal parents and ECUCompuMethod children; both start empty and have no size limit
      /// here.
      /// </summary>
      private IList<IElement> m_ECUSignal;
      private IList<IElement> m_ECUCompuMethod;

      #endregion

      #region Constructor

      /// <summary>
      /// Creates an ECUCoding with no links and every parameter at its default.
      /// </summary>
      public ECUCoding(string id, SendMessage sendMessage)
         : base(id, sendMessage)
      {
         m_Type = EElementType.ECUCoding;
         m_ECUSignal = new List<IElement>();
         m_ECUCompuMethod = new List<IElement>();
         CreateParameters();
      }

      #endregion

      #region Parameters

      protected void CreateParameters()
      {
         //Create parameters
         m_CodedDataType = new Parameter("CodedDataType", typeof(EDataTypes), null, false, m_SendMessage);
         // Each parameter is added to m_ParametersCollection under its Id, so it can be reached by
         // that Id as well as through its field.
         m_ParametersCollection.Add(m_CodedDataType.Id, m_CodedDataType);
         m_CodedBitLength = new Parameter("CodedBitLength", typeof(uint), null, false, m_SendMessage);
         m_ParametersCollection.Add(m_CodedBitLength.Id, m_CodedBitLength);
         m_PhysicalDataType = new Parameter("PhysicalDataType", typeof(EDataTypes), null, false, m_SendMessage);
         m_ParametersCollection.Add(m_PhysicalDataType.Id, m_PhysicalDataType);
         m_IsPhysicalDataTypeUsable = new Parameter("IsPhysicalDataTypeUsable", typeof(bool), null, false, m_SendMessage);
         m_ParametersCollection.Add(m_IsPhysicalDataTypeUsable.Id, m_IsPhysicalDataTypeUsable);
         m_UnitDisplayName = new Parameter("UnitDisplayName", typeof(string), null, false, m_SendMessage);
         m_ParametersCollection.Add(m_UnitDisplayName.Id, m_UnitDisplayName);
         m_CodedToPhysConversionType = new Parameter("CodedToPhysConversionType", typeof(ECodedToPhysConversionType), null, false, m_SendMessage);
         m_ParametersCollection.Add(m_CodedToPhysConversionType.Id, m_CodedToPhysConversionType);
         m_PhysInvalidValue = new Parameter("PhysInvalidValue", typeof(string), null, false, m_SendMessage);
         m_ParametersCollection.Add(m_PhysInvalidValue.Id, m_PhysInvalidValue);
         m_CodedInvalidValue = new Parameter("CodedInvalidValue", typeof(string), null, false, m_SendMessage);
         m_ParametersCollection.Add(m_CodedInvalidValue.Id, m_CodedInvalidValue);
         m_CalculatedCodedInvalidValue = new Parameter("CalculatedCodedInvalidValue", typeof(string), null, false, m_SendMessage);
         m_ParametersCollection.Add(m_CalculatedCodedInvalidValue.Id, m_CalculatedCodedInvalidValue);
         m_PhysicalMinValue = new Parameter("PhysicalMinValue", typeof(string), null, false, m_SendMessage);
         m_ParametersCollection.Add(m_PhysicalMinValue.Id, m_PhysicalMinValue);
         m_PhysicalMaxValue = new Parameter("PhysicalMaxValue", typeof(string), null, false, m_SendMessage);
         m_ParametersCollection.Add(m_PhysicalMaxValue.Id, m_PhysicalMaxValue);
         m_PhysicalMinValueIntervalType = new Parameter("PhysicalMinValueIntervalType", typeof(EIntervalType), null, false, m_SendMessage);
         m_ParametersCollection.Add(m_PhysicalMinValueIntervalType.Id, m_PhysicalMinValueIntervalType);
         m_PhysicalMaxValueIntervalType = new Parameter("PhysicalMaxValueIntervalType", typeof(EIntervalType), null, false, m_SendMessage);
         m_ParametersCollection.Add(m_PhysicalMaxValueIntervalType.Id, m_PhysicalMaxValueIntervalType);
         m_CodedMinValue = new Parameter("CodedMinValue", typeof(string), null, false, m_SendMessage);
         m_ParametersCollection.Add(m_CodedMinValue.Id, m_CodedMinValue);
         m_CodedMaxValue = new Parameter("CodedMaxValue", typeof(string), null, false, m_SendMessage);
         m_ParametersCollection.Add(m_CodedMaxValue.Id, m_CodedMaxValue);
         m_CodedMinValueIntervalType = new Parameter("CodedMinValueIntervalType", typeof(EIntervalType), null, false, m_SendMessage);
         m_ParametersCollection.Add(m_CodedMinValueIntervalType.Id, m_CodedMinValueIntervalType);
         m_CodedMaxValueIntervalType = new Parameter("CodedMaxValueIntervalType", typeof(EIntervalType), null, false, m_SendMessage);
         m_ParametersCollection.Add(m_CodedMaxValueIntervalType.Id, m_CodedMaxValueIntervalType);
         m_N0 = new Parameter("N0", typeof(string), null, false, m_SendMessage);
         m_ParametersCollection.Add(m_N0.Id, m_N0);
         m_N1 = new Parameter("N1", typeof(string), null, false, m_SendMessage);
         m_ParametersCollection.Add(m_N1.Id, m_N1);
         m_InvalidValueCorrectness = new Parameter("InvalidValueCorrectness", typeof(bool), null, false, m_SendMessage);
         m_ParametersCollection.Add(m_InvalidValueCorrectness.Id, m_InvalidValueCorrectness);
         // Only these two parameters get a non-null default, false; every other parameter above
         // starts at null.
         m_IsPhysicalDataTypeDeduced = new Parameter("IsPhysicalDataTypeDeduced", typeof(bool), false, false, m_SendMessage);
         m_ParametersCollection.Add(m_IsPhysicalDataTypeDeduced.Id, m_IsPhysicalDataTypeDeduced);
         m_ArePhysicalMinMaxValuesDeduced = new Parameter("ArePhysicalMinMaxValuesDeduced", typeof(bool), false, false, m_SendMessage);
         m_ParametersCollection.Add(m_ArePhysicalMinMaxValuesDeduced.Id, m_ArePhysicalMinMaxValuesDeduced);
      }

      #endregion

      #region IElement methods

      /// <summary>
      /// ECUCompuMethod is the only child type; the returned list is the field itself, so changes
      /// made by a caller alter this element's links.
      /// </summary>
      public override IList<IElement> GetChilds(EElementType childType)
      {
         if (childType == EElementType.ECUCompuMethod)
            return m_ECUCompuMethod;
         throw new IncorrectElementTypeException(childType);
      }

      /// <summary>
      /// ECUSignal is the only parent type; any other type throws IncorrectElementTypeException.
      /// </summary>
      public override IList<IElement> GetParents(EElementType parentType)
      {
         switch (parentType)
         {
            case EElementType.ECUSignal:
               return m_ECUSignal;
            default:
               throw new IncorrectElementTypeException(parentType);
         }
      }

      /// <summary>
      /// The type check runs before the add and the base call, so a wrong type leaves both the list
      /// and Element unchanged; there is no duplicate check, so the same child can be added twice.
      /// </summary>
      public override void RegisterChild(IElementSuperUser childElement)
      {
         if (childElement.Type != EElementType.ECUCompuMethod)
            throw new IncorrectElementTypeException(childElement.Id, childElement.Type);
         m_ECUCompuMethod.Add(childElement);
         base.RegisterChild(childElement);
      }

      /// <summary>
      /// Remove drops only the first matching entry and does nothing when the child is absent;
      /// Element is told in either case.
      /// </summary>
      public override void UnregisterChild(IElementSuperUser childElement)
      {
         if (childElement.Type != EElementType.ECUCompuMethod)
            throw new IncorrectElementTypeException(childElement.Id, childElement.Type);
         m_ECUCompuMethod.Remove(childElement);
         base.UnregisterChild(childElement);
      }

      /// <summary>
      /// Adds an ECUSignal parent to m_ECUSignal, then lets Element record it; any other type
      /// throws before anything changes.
      /// </summary>
      public override void RegisterParent(IElementSuperUser parentElement)
      {
         IElement element = parentElement as IElement;
         switch (parentElement.Type)
         {
            case EElementType.ECUSignal:
               m_ECUSignal.Add(element);
               break;
            default:
               throw new IncorrectElementTypeException(parentElement.Id, parentElement.Type);
         }
         base.RegisterParent(parentElement);
      }

      /// <summary>
      /// Reverse of RegisterParent: removes the ECUSignal from m_ECUSignal first, then from
      /// Element.
      /// </summary>
      public override void UnregisterParent(IElementSuperUser parentElement)
      {
         IElement element = parentElement as IElement;
         switch (parentElement.Type)
         {
            case EElementType.ECUSignal:
               m_ECUSignal.Remove(element);
               break;
            default:
               throw new IncorrectElementTypeException(parentElement.Id, parentElement.Type);
         }
         base.UnregisterParent(parentElement);
      }

      #endregion
   }
}
