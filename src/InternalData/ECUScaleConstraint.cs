using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.InternalData {
    /// <summary>
    /// Represents a scale constraint within the ecu network
    /// </summary>
    internal class ECUScaleConstraint : Element {
        #region members

        private IParameter m_ConstraintType;
        private IParameter m_ValidityType;
        private IParameter m_LowerLimit;
        private IParameter m_LowerLimitIntervalType;
        private IParameter m_UpperLimit;
        private IParameter m_UpperLimitIntervalType;

        private System.Collections.Generic.IList<IElement> m_ECUCompuMethod;
        #endregion

        #region constructor
        /// <summary>
        /// .ctor of ECUScaleConstraint
        /// </summary>
        /// <param name="id">Identifier of the simulation root element</param>
        /// <param name="sendMessage">Delegate, provided by the message manager for sending messages</param>
        public ECUScaleConstraint(string id, SendMessage sendMessage) : base(id, sendMessage) {
            // Overwrites the type, which the base constructor leaves at its default value.
            m_Type = EElementType.ECUScaleConstraint;

            m_ECUCompuMethod = new System.Collections.Generic.List<IElement>();
            // Must follow the base constructor, which creates m_ParametersCollection through
            // Element.CreateParameters. This method hides that one and only adds to the same
            // dictionary.
            CreateParameters();
        }

        #endregion

        #region public methods
        /// <summary>
        /// Creates all parameters this object can contain
        /// </summary>
        protected void CreateParameters() {
            // Every parameter here starts with a null value. Each Id must be new to the
            // collection, or Add throws.
            m_ConstraintType = new Parameter("ConstraintType", typeof(EScaleConstraintType), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_ConstraintType.Id, m_ConstraintType);

            m_ValidityType = new Parameter("ValidityType", typeof(EScaleConstraintValidityType), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_ValidityType.Id, m_ValidityType);

            m_LowerLimit = new Parameter("LowerLimit", typeof(double), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_LowerLimit.Id, m_LowerLimit);

            m_LowerLimitIntervalType = new Parameter("LowerLimitIntervalType", typeof(EIntervalType), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_LowerLimitIntervalType.Id, m_LowerLimitIntervalType);

            m_UpperLimit = new Parameter("UpperLimit", typeof(double), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_UpperLimit.Id, m_UpperLimit);

            m_UpperLimitIntervalType = new Parameter("UpperLimitIntervalType", typeof(EIntervalType), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_UpperLimitIntervalType.Id, m_UpperLimitIntervalType);
        }
        #region interface implementations

        #region IElement
        /// <summary>
        /// Returns a list of all child elements of this element
        /// </summary>
        /// <param name="childType">Type of desired child element</param>
        /// <returns>The list of child elements</returns>
        public override System.Collections.Generic.IList<IElement> GetChilds(EElementType childType) {
            // A scale constraint has no child types, so every request throws.
            throw new IncorrectElementTypeException(childType);
        }

        /// <summary>
        /// Returns a list of all parents of this element
        /// </summary>
        /// <param name="parentType">Type of the parent elements</param>
        /// <returns>A list, containing the parents</returns>
        public override System.Collections.Generic.IList<IElement> GetParents(EElementType parentType) {
            // Only ECUCompuMethod parents are tracked. The live internal list is returned, not a
            // copy.
            switch (parentType) {
                case EElementType.ECUCompuMethod:
                    return m_ECUCompuMethod;
                default:
                    throw new IncorrectElementTypeException(parentType);
            }
        }

        /// <summary>
        /// Registers a child element
        /// </summary>
        /// <param name="childElement">Child element</param>
        public override void RegisterChild(torneTec.FlexRayMM.DataManager.InternalData.Interfaces.IElementSuperUser childElement) {
            // Always throws, so no child link can ever be formed with this element.
            throw new IncorrectElementTypeException(childElement.Id, childElement.Type);
        }

        /// <summary>
        /// Unregisters a child element
        /// </summary>
        /// <param name="childElement">Child element</param>
        public override void UnregisterChild(torneTec.FlexRayMM.DataManager.InternalData.Interfaces.IElementSuperUser childElement) {
            throw new IncorrectElementTypeException(childElement.Id, childElement.Type);
        }

        /// <summary>
        /// Registers a parent element
        /// </summary>
        /// <param name="parentElement">Parent element</param>
        public override void RegisterParent(torneTec.FlexRayMM.DataManager.InternalData.Interfaces.IElementSuperUser parentElement) {
            IElement idElement = parentElement as IElement;

            // The type check runs before base.RegisterParent, so an unsupported parent throws
            // before either collection changes.
            switch (parentElement.Type) {
                case EElementType.ECUCompuMethod:
                    m_ECUCompuMethod.Add(idElement);
                    break;
                default:
                    throw new IncorrectElementTypeException(parentElement.Id, parentElement.Type);
            }

            // Records the parent in the base dictionary, which throws
            // ElementsAlreadyConnectedException if that Id is already registered.
            base.RegisterParent(parentElement);
        }

        /// <summary>
        /// Unregisters a parent element
        /// </summary>
        /// <param name="parentElement">Parent element</param>
        public override void UnregisterParent(torneTec.FlexRayMM.DataManager.InternalData.Interfaces.IElementSuperUser parentElement) {
            IElement idElement = parentElement as IElement;

            // Same order as RegisterParent: an unsupported type throws before anything is touched.
            // base.UnregisterParent throws ElementsNotConnectedException for an Id that was never
            // registered.
            switch (parentElement.Type) {
                case EElementType.ECUCompuMethod:
                    m_ECUCompuMethod.Remove(idElement);
                    break;
                default:
                    throw new IncorrectElementTypeException(parentElement.Id, parentElement.Type);
            }

            base.UnregisterParent(parentElement);
        }
        #endregion
        #endregion
        #endregion
    }
}
