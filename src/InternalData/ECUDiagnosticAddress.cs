using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Globalization;
using System.Security.Permissions;

using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using torneTec.FlexRayMM.ProjectManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.InternalData
{
    /// <summary>
    /// Serialized through ISerializable. GetObjectData writes the fields, and the
    /// (SerializationInfo, StreamingContext) constructor reads them back.
    /// </summary>
    [Serializable]
    internal class ECUDiagnosticAddress : torneTec.FlexRayMM.DataManager.InternalData.Element
    {

        #region Data Member Declaration

        /// <summary>
        /// Specifies the diagnostic address type i.e
        /// value can be either Phy or Func
        /// </summary>
        private torneTec.FlexRayMM.DataManager.Interfaces.IParameter m_DiagnosticAddressType;

        /// <summary>
        /// Specifies the diagnostic address value for the ECU
        /// </summary>
        private torneTec.FlexRayMM.DataManager.Interfaces.IParameter m_DiagnosticAddress;

        /// <summary>
        /// Specifies the ECU to which ecu diagnostic address belongs
        /// Ref - it means the App element representing this ecu diagnostic address in the collection as child that contains a reference
        /// to the ECU element as parent 
        /// </summary>
        [NonSerialized()]        
        private IList<IElement> m_ECU;

        #endregion

        #region Public Functions

        /// <summary>
        /// Initializes a new instance of the ECUDiagnosticAddress class with the given ID and ISendMessage interface.
        /// </summary>
        /// <param name="id">The ID of the ECU diagnostic address.</param>
        /// <param name="sendMessage">The ISendMessage interface.</param>
        public ECUDiagnosticAddress(string id, SendMessage sendMessage)
            : base(id, sendMessage)
        {
            m_Type = EElementType.ECUDiagnosticAddress;
            // Capacity 1 suits a single owning ECU. The list still grows if more ECU parents
            // register.
            m_ECU = new List<IElement>(1);
            CreateParameters();
        }

        /// <summary>
        /// Initializes a new instance of the ECUDiagnosticAddress class with the given parameters.
        /// </summary>
        /// <param name="info">The SerializationInfo instance that contains the data.</param>
        /// <param name="context">The StreamingContext instance that contains the context information associated with the serialization stream.</param>
        public ECUDiagnosticAddress(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

            try
            {
                // m_ECU is marked NonSerialized, but GetObjectData writes it explicitly under the
                // "m_ECU" key, so it is read back here.
                m_ECU = (IList<IElement>)info.GetValue("m_ECU", typeof(IList<IElement>));
                // The parameter objects must exist before the stored values below are assigned to
                // them.
                CreateParameters();
                object val;
                // A fixed en-US culture keeps the string conversion independent of the machine's
                // current culture.
                IFormatProvider cultureInfo = (CultureInfo.GetCultureInfo("en-US"));

                // A missing or null entry leaves the parameter at its default null.
                if (m_DeserializedParametes.TryGetValue("m_DiagnosticAddressType", out val) && (val != null))
                {
                    m_DiagnosticAddressType.Value = (EDiagnosticAddressType)val;
                }

                if (m_DeserializedParametes.TryGetValue("m_DiagnosticAddress", out val) && (val != null))
                {
                    m_DiagnosticAddress.Value = Convert.ToString(val, cultureInfo);
                }

            }
            catch
            {
                // Any failure above, such as a missing "m_ECU" entry or a bad cast, surfaces as a
                // plain SerializationException.
                throw new SerializationException();
            }
        }

        /// <summary>
        /// Restores the cross tree relationships of the possible elements contained by ElementBase.
        /// </summary>
        /// <param name="sendMessage">The ISendMessage interface.</param>
        public override void RebuildInterconnections(SendMessage sendMessage)
        {
            // Base interconnections are restored first. Then this element is linked again to the
            // ECU parents read from the stream.
            base.RebuildInterconnections(sendMessage);
            this.AddListToParents(m_ECU);
        }

        #endregion

        #region Protected Functions

        /// <summary>
        /// Creates the parameter objects of ElementBase
        /// </summary>
        protected void CreateParameters()
        {
            // These names are the parameter Ids used in m_ParametersCollection. The serialization
            // keys use the m_-prefixed field names instead.
            m_DiagnosticAddressType = new Parameter("DiagnosticAddressType", typeof(EDiagnosticAddressType), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_DiagnosticAddressType.Id, m_DiagnosticAddressType);            

            m_DiagnosticAddress = new Parameter("DiagnosticAddress", typeof(int), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_DiagnosticAddress.Id, m_DiagnosticAddress);
        }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// Populates a SerializationInfo with the data needed to serialize the ElementBase.
        /// </summary>
        /// <param name="info">The SerializationInfo to populate with data.</param>
        /// <param name="context">The destination for this serialization.</param>
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {            
            // These keys must match the ones read in the deserialization constructor. They must
            // also differ from keys the base adds, because AddValue throws on a duplicate name.
            info.AddValue("m_ECU", m_ECU);
            info.AddValue("m_DiagnosticAddressType", m_DiagnosticAddressType.Value);
            info.AddValue("m_DiagnosticAddress", m_DiagnosticAddress.Value);

            base.GetObjectData(info, context);
        }
        #endregion

        #region ICrossTree Members

        /// <summary>
        /// Returns a collection of all child programming objects of this programming object.
        /// </summary>
        /// <param name="childType">The type of the child elements.</param>
        /// <returns>Returns a collection of all child programming objects of this programming object.</returns>
        /// <exception cref="IncorrectElementTypeException">The passed child type is not supported by this element.</exception>
        public override IList<IElement> GetChilds(EElementType childType)
        {
            // No child type is supported, so any query throws.
            throw new IncorrectElementTypeException(childType);
        }

        /// <summary>
        /// Returns a collection of all parent programming objects of this programming object.
        /// </summary>
        /// <param name="parentType">The type of the parent elements.</param>
        /// <returns>Returns a collection of all parent programming objects of this programming object.</returns>
        /// <exception cref="IncorrectElementTypeException">The passed parent type is not supported by this element.</exception>
        public override IList<IElement> GetParents(EElementType parentType)
        {
            IList<IElement> foundParents;
            switch (parentType)
            {
                // ECU is the only parent type. The list itself is returned, not a copy.
                case EElementType.ECU:
                    foundParents = m_ECU;
                    break;

				default:
					throw new IncorrectElementTypeException(parentType);
            }
            return foundParents;
        }

        /// <summary>
        /// Registers a child programming object.
        /// </summary>
        /// <param name="childElement">The child programming object which should be registered.</param>
        /// <exception cref="IncorrectElementTypeException">The passed child element type is not supported by this element.</exception>
        public override void RegisterChild(IElementSuperUser childElement)
        {
            throw new IncorrectElementTypeException(childElement.Id, childElement.Type);
        }

        /// <summary>
        /// Unregisters a child programming object.
        /// </summary>
        /// <param name="childElement">The child programming object which should be unregistered.</param>
        /// <exception cref="IncorrectElementTypeException">The passed child element type is not supported by this element.</exception>
        public override void UnregisterChild(IElementSuperUser childElement)
        {
            throw new IncorrectElementTypeException(childElement.Id, childElement.Type);
        }


        /// <summary>
        /// Registers a parent programming object.
        /// </summary>
        /// <param name="parentElement">The parent programming object which should be registered.</param>
        /// <exception cref="IncorrectElementTypeException">The passed parent element type is not supported by this element.</exception>
        /// <exception cref="DuplicateIDException">A programming object with the same ID is already registered.</exception>
        public override void RegisterParent(IElementSuperUser parentElement)
        {
            IElement tmpElement = parentElement as IElement;
            switch (parentElement.Type)
            {
                case EElementType.ECU:
                    // The parent is recorded before the base call. Unsupported types throw before
                    // either step.
                    m_ECU.Add(tmpElement);
                    break;
                
				default:
                    throw new IncorrectElementTypeException(parentElement.Id, parentElement.Type);
            }
            base.RegisterParent(parentElement);
        }

        /// <summary>
        /// Unregisters a parent programming object.
        /// </summary>
        /// <param name="parentElement">The parent programming object which should be unregistered.</param>
        /// <exception cref="IncorrectElementTypeException">The passed parent element type is not supported by this element.</exception>
        /// <exception cref="UnregisterException">A programming object with the passed ID is not registered.</exception>
        public override void UnregisterParent(IElementSuperUser parentElement)
        {
            IElement tmpElement = parentElement as IElement;
            switch (parentElement.Type)
            {
                case EElementType.ECU:
                    // Remove does nothing if this ECU was not registered, and
                    // base.UnregisterParent still runs.
                    m_ECU.Remove(tmpElement);
                    break;

				default:
                    throw new IncorrectElementTypeException(parentElement.Id, parentElement.Type);
            }
            base.UnregisterParent(parentElement);
        }

        #endregion
    }
}
