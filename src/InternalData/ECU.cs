/*
 * Models an ECU node in an element graph: it keeps typed lists of linked elements and a fixed set
 * of named parameters, and carries both through serialization. Child links (in/out ports,
 * communication controllers, HIL tasks, diagnostic addresses) and the one parent kind, Cluster,
 * are added and removed through the Register/Unregister overrides. These overrides file each
 * element by its EElementType and then forward to Element. GetChilds and GetParents hand out those
 * same lists by type. GetObjectData writes lists and parameter values under field-name keys that
 * the deserialization constructor reads back. RebuildInterconnections passes the restored lists to
 * Element's helpers.
 */
namespace torneTec.FlexRayMM.DataManager.InternalData
{
   #region Using directives

   using System;
   using System.Security.Permissions;
   using System.Runtime.Serialization;
   using System.Collections;
   using System.Collections.Generic;

   using torneTec.FlexRayMM.DataManager.Interfaces;
   using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
   using torneTec.FlexRayMM.MessageManager.Interfaces;

   #endregion

   /// <summary>
   /// Serializable through both GetObjectData and a (SerializationInfo, StreamingContext)
   /// constructor, so the two must keep the same key names and types.
   /// </summary>
   [Serializable()]
   internal class ECU : Element
   {
      #region Elements variables

      /// <summary>
      /// Parameter handles for the hardware settings; each is created in CreateParameters and also
      /// stored in m_ParametersCollection, so the same object is reachable through this field and
      /// by its Id.
      /// </summary>
      private IParameter m_ResponseAddress;
      private IParameter m_BoardType;
      private IParameter m_IOBoardType;
      private IParameter m_CCType;

      #endregion

      #region Elements

      /// <summary>
      /// Protected, unlike the hardware settings above, so derived classes can reach the name and
      /// description parameters directly.
      /// </summary>
      protected IParameter m_LongNameEn;
      protected IParameter m_LongNameDe;
      protected IParameter m_DescriptionEn;
      protected IParameter m_DescriptionDe;

      /// <summary>
      /// Parents of this ECU; only elements of type Cluster are ever added here.
      /// </summary>
      private IList<IElement> m_Cluster;

      /// <summary>
      /// Child lists, one per accepted child kind; the HIL and non-HIL port types share m_InPort
      /// and m_OutPort.
      /// </summary>
      private IList<IElement> m_InPort;
      private IList<IElement> m_OutPort;
      private IList<IElement> m_CommunicationController;
      private IList<IElement> m_HILApplicationTask;
      private IList<IElement> m_HILCommunicationTask;
      private IList<IElement> m_HILGroundStateTask;
      private IList<IElement> m_ECUDiagnosticAddress;

      #endregion

      #region Constructor

      /// <summary>
      /// Creates an ECU with no links and every parameter at its default from CreateParameters.
      /// </summary>
      public ECU(string id, SendMessage sendMessage)
         : base(id, sendMessage)
      {
         m_Type = EElementType.ECU;
         // Capacity 1 is only a starting size; nothing in this class limits these lists to one
         // entry.
         m_Cluster = new List<IElement>(1);
         m_HILGroundStateTask = new List<IElement>(1);
         m_ECUDiagnosticAddress = new List<IElement>(1);
         m_InPort = new List<IElement>();
         m_OutPort = new List<IElement>();
         m_HILApplicationTask = new List<IElement>();
         m_HILCommunicationTask = new List<IElement>();
         m_CommunicationController = new List<IElement>();
         CreateParameters();
      }

      #endregion

      #region Deserialization

      /// <summary>
      /// Restores an ECU from data written by GetObjectData; any exception inside, such as a
      /// missing key or a failed cast, is replaced by a bare SerializationException that does not
      /// carry the original cause.
      /// </summary>
      public ECU(SerializationInfo info, StreamingContext context)
         : base(info, context)
      {
         try
         {
            m_Cluster = (IList<IElement>)info.GetValue("m_Cluster", typeof(IList<IElement>));
            m_HILGroundStateTask = (IList<IElement>)info.GetValue("m_HILGroundStateTask", typeof(IList<IElement>));
            m_ECUDiagnosticAddress = (IList<IElement>)info.GetValue("m_ECUDiagnosticAddress", typeof(IList<IElement>));

            m_InPort = (IList<IElement>)info.GetValue("m_InPort", typeof(IList<IElement>));
            m_OutPort = (IList<IElement>)info.GetValue("m_OutPort", typeof(IList<IElement>));
            m_HILApplicationTask = (IList<IElement>)info.GetValue("m_HILApplicationTask", typeof(IList<IElement>));
            m_HILCommunicationTask = (IList<IElement>)info.GetValue("m_HILCommunicationTask", typeof(IList<IElement>));
            m_CommunicationController = (IList<IElement>)info.GetValue("m_CommunicationController", typeof(IList<IElement>));

            // Parameters must exist before the saved values below are assigned to them; called any
            // later, each assignment would hit a null field and end in SerializationException.
            CreateParameters();

            System.Object value;
            // Conversions use en-US rules so the result does not depend on the current thread
            // culture.
            System.IFormatProvider culture = System.Globalization.CultureInfo.GetCultureInfo("en-US");
            // A saved value is applied only if its key, the field name rather than the parameter
            // Id, is present and not null; otherwise the parameter keeps its default.
            if (m_DeserializedParametes.TryGetValue("m_LongNameEn", out value) && (value != null))
            {
               m_LongNameEn.Value = Convert.ToString(value, culture);
            }
            if (m_DeserializedParametes.TryGetValue("m_LongNameDe", out value) && (value != null))
            {
               m_LongNameDe.Value = Convert.ToString(value, culture);
            }
            if (m_DeserializedParametes.TryGetValue("m_DescriptionEn", out value) && (value != null))
            {
               m_DescriptionEn.Value = Convert.ToString(value, culture);
            }
            if (m_DeserializedParametes.TryGetValue("m_DescriptionDe", out value) && (value != null))
            {
               m_DescriptionDe.Value = Convert.ToString(value, culture);
            }
            if (m_DeserializedParametes.TryGetValue("m_ResponseAddress", out value) && (value != null))
            {
               // Convert.ToInt32 turns, for example, the string "42" or a boxed long 42 into 42;
               // text that is not a number or a value outside Int32 range throws and surfaces as
               // SerializationException.
               m_ResponseAddress.Value = Convert.ToInt32(value, culture);
            }

            if (m_DeserializedParametes.TryGetValue("m_BoardType", out value) && (value != null))
            {
               // Enum values are unboxed by a cast rather than converted, so the stored object
               // must be that enum or its underlying integer type; a string, for example, fails
               // the cast.
               m_BoardType.Value = (ESupportedBoardType)value;
            }

            if (m_DeserializedParametes.TryGetValue("m_IOBoardType", out value) && (value != null))
            {
               m_IOBoardType.Value = (ESupportedIOBoardType)value;
            }

            if (m_DeserializedParametes.TryGetValue("m_CCType", out value) && (value != null))
            {
               m_CCType.Value = (ESupportedCCType)value;
            }
         }
         catch
         {
            throw new SerializationException();
         }
      }

      /// <summary>
      /// Re-links the restored lists through Element's helpers, Cluster as parents and every other
      /// list as children, the same split as in GetParents and GetChilds.
      /// </summary>
      public override void RebuildInterconnections(SendMessage sendMessage)
      {
         base.RebuildInterconnections(sendMessage);

         AddListToParents(m_Cluster);

         AddListToChilds(m_HILGroundStateTask);
         AddListToChilds(m_ECUDiagnosticAddress);

         AddListToChilds(m_InPort);
         AddListToChilds(m_OutPort);
         AddListToChilds(m_HILApplicationTask);
         AddListToChilds(m_HILCommunicationTask);
         AddListToChilds(m_CommunicationController);
      }

      #endregion

      #region Parameters

      /// <summary>
      /// Builds each parameter with its Id, value type and default, and adds it to
      /// m_ParametersCollection under that Id; each constructor calls this once, before any
      /// parameter value is set.
      /// </summary>
      protected void CreateParameters()
      {
         //Create parameters
         m_LongNameEn = new Parameter("LongNameEn", typeof(string), null, false, m_SendMessage);
         m_ParametersCollection.Add(m_LongNameEn.Id, m_LongNameEn);
         m_LongNameDe = new Parameter("LongNameDe", typeof(string), null, false, m_SendMessage);
         m_ParametersCollection.Add(m_LongNameDe.Id, m_LongNameDe);
         m_DescriptionEn = new Parameter("DescriptionEn", typeof(string), null, false, m_SendMessage);
         m_ParametersCollection.Add(m_DescriptionEn.Id, m_DescriptionEn);
         m_DescriptionDe = new Parameter("DescriptionDe", typeof(string), null, false, m_SendMessage);
         m_ParametersCollection.Add(m_DescriptionDe.Id, m_DescriptionDe);
         m_ResponseAddress = new Parameter("ResponseAddress", typeof(int), null, false, m_SendMessage);
         m_ParametersCollection.Add(m_ResponseAddress.Id, m_ResponseAddress);

         // The three board and controller selections start at type_None, while the name,
         // description and response address parameters start as null.
         m_BoardType = new Parameter("BoardType", typeof(ESupportedBoardType), ESupportedBoardType.type_None, false, m_SendMessage);
         m_ParametersCollection.Add(m_BoardType.Id, m_BoardType);

         m_IOBoardType = new Parameter("IOBoardType", typeof(ESupportedIOBoardType), ESupportedIOBoardType.type_None, false, m_SendMessage);
         m_ParametersCollection.Add(m_IOBoardType.Id, m_IOBoardType);

         m_CCType = new Parameter("CCType", typeof(ESupportedCCType), ESupportedCCType.type_None, false, m_SendMessage);
         m_ParametersCollection.Add(m_CCType.Id, m_CCType);
      }

      #endregion

      #region IElement methods

      /// <summary>
      /// Keys written here are field names and must match those read in the deserialization
      /// constructor; lists are stored as whole objects, parameters only by their current Value.
      /// </summary>
      [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
      public override void GetObjectData(SerializationInfo info, StreamingContext context)
      {
         info.AddValue("m_Cluster", m_Cluster);
         info.AddValue("m_HILGroundStateTask", m_HILGroundStateTask);
         info.AddValue("m_ECUDiagnosticAddress", m_ECUDiagnosticAddress);

         info.AddValue("m_InPort", m_InPort);
         info.AddValue("m_OutPort", m_OutPort);
         info.AddValue("m_HILApplicationTask", m_HILApplicationTask);
         info.AddValue("m_HILCommunicationTask", m_HILCommunicationTask);
         info.AddValue("m_CommunicationController", m_CommunicationController);

         info.AddValue("m_LongNameEn", m_LongNameEn.Value);
         info.AddValue("m_LongNameDe", m_LongNameDe.Value);
         info.AddValue("m_DescriptionEn", m_DescriptionEn.Value);
         info.AddValue("m_DescriptionDe", m_DescriptionDe.Value);
         info.AddValue("m_ResponseAddress", m_ResponseAddress.Value);

         info.AddValue("m_BoardType", m_BoardType.Value);

         info.AddValue("m_IOBoardType", m_IOBoardType.Value);
         info.AddValue("m_CCType", m_CCType.Value);

         // Element's own data goes into the same SerializationInfo after this class's values.
         base.GetObjectData(info, context);
      }

      /// <summary>
      /// Returns the ECU's own list, not a copy, so a caller that changes it changes this ECU's
      /// links; HILInPort and InPort both map to m_InPort, HILOutPort and OutPort to m_OutPort, and
      /// any other type throws.
      /// </summary>
      public override IList<IElement> GetChilds(EElementType childType)
      {
         switch (childType)
         {
            case EElementType.HILInPort:
            case EElementType.InPort:
               return m_InPort;
            case EElementType.HILOutPort:
            case EElementType.OutPort:
               return m_OutPort;
            case EElementType.CommunicationController:
               return m_CommunicationController;
            case EElementType.HILApplicationTask:
               return m_HILApplicationTask;
            case EElementType.HILCommunicationTask:
               return m_HILCommunicationTask;
            case EElementType.HILGroundStateTask:
               return m_HILGroundStateTask;
            case EElementType.ECUDiagnosticAddress:
               return m_ECUDiagnosticAddress;
            default:
               throw new IncorrectElementTypeException(childType);
         }
      }

      /// <summary>
      /// Cluster is the only parent type; any other type throws IncorrectElementTypeException.
      /// </summary>
      public override IList<IElement> GetParents(EElementType parentType)
      {
         switch (parentType)
         {
            case EElementType.Cluster:
               return m_Cluster;
            default:
               throw new IncorrectElementTypeException(parentType);
         }
      }

      /// <summary>
      /// Files the child into the list for its type and then lets Element record it; an unsupported
      /// type throws before either step, so nothing changes. There is no duplicate check, so
      /// registering the same child twice adds it twice.
      /// </summary>
      public override void RegisterChild(IElementSuperUser childElement)
      {
         IElement element = childElement as IElement;
         switch (childElement.Type)
         {
            case EElementType.HILInPort:
            case EElementType.InPort:
               m_InPort.Add(element);
               break;
            case EElementType.HILOutPort:
            case EElementType.OutPort:
               m_OutPort.Add(element);
               break;
            case EElementType.CommunicationController:
               m_CommunicationController.Add(element);
               break;
            case EElementType.HILApplicationTask:
               m_HILApplicationTask.Add(element);
               break;
            case EElementType.HILCommunicationTask:
               m_HILCommunicationTask.Add(element);
               break;
            case EElementType.HILGroundStateTask:
               m_HILGroundStateTask.Add(element);
               break;
            case EElementType.ECUDiagnosticAddress:
               m_ECUDiagnosticAddress.Add(element);
               break;
            default:
               throw new IncorrectElementTypeException(childElement.Id, childElement.Type);
         }

         base.RegisterChild(childElement);
      }

      /// <summary>
      /// Mirrors RegisterChild; List.Remove drops only the first matching entry and does nothing if
      /// the element is absent, and Element is still told in that case.
      /// </summary>
      public override void UnregisterChild(IElementSuperUser childElement)
      {
         IElement element = childElement as IElement;
         switch (childElement.Type)
         {
            case EElementType.HILInPort:
            case EElementType.InPort:
               m_InPort.Remove(element);
               break;
            case EElementType.HILOutPort:
            case EElementType.OutPort:
               m_OutPort.Remove(element);
               break;
            case EElementType.CommunicationController:
               m_CommunicationController.Remove(element);
               break;
            case EElementType.HILApplicationTask:
               m_HILApplicationTask.Remove(element);
               break;
            case EElementType.HILCommunicationTask:
               m_HILCommunicationTask.Remove(element);
               break;
            case EElementType.HILGroundStateTask:
               m_HILGroundStateTask.Remove(element);
               break;
            case EElementType.ECUDiagnosticAddress:
               m_ECUDiagnosticAddress.Remove(element);
               break;
            default:
               throw new IncorrectElementTypeException(childElement.Id, childElement.Type);
         }
         base.UnregisterChild(childElement);
      }

      /// <summary>
      /// Accepts only a Cluster, added to m_Cluster before Element records it; any other type
      /// throws without changing anything.
      /// </summary>
      public override void RegisterParent(IElementSuperUser parentElement)
      {
         IElement element = parentElement as IElement;
         switch (parentElement.Type)
         {
            case EElementType.Cluster:
               m_Cluster.Add(element);
               break;
            default:
               throw new IncorrectElementTypeException(parentElement.Id, parentElement.Type);
         }
         base.RegisterParent(parentElement);
      }

      /// <summary>
      /// Removes a Cluster parent from m_Cluster first, then from Element; other types throw before
      /// either step.
      /// </summary>
      public override void UnregisterParent(IElementSuperUser parentElement)
      {
         IElement element = parentElement as IElement;
         switch (parentElement.Type)
         {
            case EElementType.Cluster:
               m_Cluster.Remove(element);
               break;
            default:
               throw new IncorrectElementTypeException(parentElement.Id, parentElement.Type);
         }
         base.UnregisterParent(parentElement);
      }

      #endregion
   }
}
