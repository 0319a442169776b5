/*
 * Models a HIL signal as an element of the data model. It holds six parameters, a list of owned
 * HILSignalInstance children and a list of Root parents. The plain constructor starts with empty
 * relation lists and default parameters. The deserialization constructor restores the two lists
 * from SerializationInfo, rebuilds the parameters with defaults, and then overlays any values
 * found in m_DeserializedParametes. RebuildInterconnections then hands the restored lists to the
 * base helpers. The Register/Unregister overrides keep each list in step with the element's Type,
 * throw IncorrectElementTypeException for any other type, and then defer to the base.
 */
using System;
using System.Collections.Generic;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Globalization;

namespace torneTec.FlexRayMM.DataManager.InternalData
{
    /// <summary>
    /// The Serializable attribute, the GetObjectData override and the (SerializationInfo,
    /// StreamingContext) constructor work as one serialization pair, so a key string written in one
    /// must be read under the same string in the other.
    /// </summary>
    [Serializable]
    internal class HILSignal : Element
    {
        #region Parameters

        /// <summary>
        /// Each parameter field is created anew by CreateParameters and added to
        /// m_ParametersCollection under its Id, so the field and the collection entry are the same
        /// object.
        /// </summary>
        private IParameter m_ECUSignalId;                       // [WR] HILSignalDeviceDescription/ECUSignalId[]
        private IParameter m_ECUSignalRef;                      // [WR] HILSignalDeviceDescription/ECUSignalRef@@TYPE_HILSignal
        private IParameter m_ValidityPort;                      // [WR] HILSignalDeviceDescription/ValidityPort (bool)
        private IParameter m_IsPortDataTypeSensitive;           // [WR] HILSignalDeviceDescription/IsPortDataTypeSensitive (bool)
        private IParameter m_CodedDefaultValue;                 // [WR] HILSignalDeviceDescription/CodedDefaultValue (ulong)
        private IParameter m_CodedInitialValue;                 // [WR] HILSignalDeviceDescription/CodedInitialValue (ulong)

        #endregion

        #region "Owned" field members

        /// <summary>
        /// GetChilds returns this list itself, not a copy, so a caller that changes it changes this
        /// element's children.
        /// </summary>
        private IList<IElement> m_HILSignalInstance;            // [1..*] HILSignalInstance

        #endregion

        #region "Parent-of" field members

        /// <summary>
        /// The capacity of 1 is only an initial size; Add in RegisterParent does not stop a second
        /// Root from being stored.
        /// </summary>
        private IList<IElement> m_Root;                         // [1..1] Root

        #endregion

        public HILSignal(string id, SendMessage sendMessage)
            : base(id, sendMessage)
        {
            m_Type = EElementType.HILSignal;
            m_Root = new List<IElement>(1);
            m_HILSignalInstance = new List<IElement>();
            // This runs after the base constructor because it uses the inherited m_SendMessage and
            // fills the inherited m_ParametersCollection.
            CreateParameters();
        }

        // Deserialization constructor
        public HILSignal(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            try
            {
                // The relation lists come straight from info, while parameter values come through
                // m_DeserializedParametes. The lists are only passed on to the base helpers once
                // RebuildInterconnections is called.
                m_Root = (IList<IElement>)info.GetValue("m_Root", typeof(IList<IElement>));
                m_HILSignalInstance = (IList<IElement>)info.GetValue("m_HILSignalInstance", typeof(IList<IElement>));

                // Defaults are created first and stored values are laid over them afterwards. A
                // key that is absent or null keeps the default, for example ValidityPort stays
                // false.
                CreateParameters();

                object value;
                // A fixed culture makes the conversions below independent of the machine's current
                // culture settings.
                IFormatProvider invariantFormat = CultureInfo.GetCultureInfo("en-US");

                if (m_DeserializedParametes.TryGetValue("m_ECUSignalId", out value) && (null != value))
                {
                    m_ECUSignalId.Value = Convert.ToString(value, invariantFormat);
                }

                if (m_DeserializedParametes.TryGetValue("m_ValidityPort", out value) && (null != value))
                {
                    m_ValidityPort.Value = Convert.ToBoolean(value, invariantFormat);
                }
                // The RW key restores the Configurable flag separately from the value, through a
                // cast to the concrete Parameter. A stream without it keeps the flag passed in
                // CreateParameters.
                if (m_DeserializedParametes.TryGetValue("m_ValidityPortRW", out value) && (null != value))
                {
                    ((Parameter)m_ValidityPort).Configurable = Convert.ToBoolean(value, invariantFormat);
                }

                if (m_DeserializedParametes.TryGetValue("m_IsPortDataTypeSensitive", out value) && (null != value))
                {
                    m_IsPortDataTypeSensitive.Value = Convert.ToBoolean(value, invariantFormat);
                }
                if (m_DeserializedParametes.TryGetValue("m_IsPortDataTypeSensitiveRW", out value) && (null != value))
                {
                    ((Parameter)m_IsPortDataTypeSensitive).Configurable = Convert.ToBoolean(value, invariantFormat);
                }

                // The two ulong values are assigned exactly as stored, without a Convert call,
                // unlike the string and bool values above.
                if (m_DeserializedParametes.TryGetValue("m_CodedDefaultValue", out value) && (null != value))
                {
                    m_CodedDefaultValue.Value = value;
                }
                if (m_DeserializedParametes.TryGetValue("m_CodedInitialValue", out value) && (null != value))
                {
                    m_CodedInitialValue.Value = value;
                }
            }
            catch
            {
                // Any failure is replaced by a bare SerializationException that has no inner
                // exception, so the original cause is lost. Such failures include a missing list
                // key, which info.GetValue reports, a failed cast and a failed conversion.
                throw new SerializationException();
            }
        }

        /// <summary>
        /// The base runs first, then the Root parents and then the owned instances are passed to
        /// the base helpers.
        /// </summary>
        public override void RebuildInterconnections(SendMessage sendMessage)
        {
            base.RebuildInterconnections(sendMessage);

            AddListToParents(m_Root);

            AddListToChilds(m_HILSignalInstance);
        }

        protected void CreateParameters()
        {
            // The fourth argument is false for ECUSignalId and ECUSignalRef and true for the two
            // bool and two ulong parameters.
            m_ECUSignalId = new Parameter("ECUSignalId", typeof(string), "", false, m_SendMessage);
            m_ParametersCollection.Add(m_ECUSignalId.Id, m_ECUSignalId);

            m_ECUSignalRef = new Parameter("ECUSignalRef", typeof(IElement), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_ECUSignalRef.Id, m_ECUSignalRef);

            m_ValidityPort = new Parameter("ValidityPort", typeof(bool), false, true, m_SendMessage);
            m_ParametersCollection.Add(m_ValidityPort.Id, m_ValidityPort);

            m_IsPortDataTypeSensitive = new Parameter("IsPortDataTypeSensitive", typeof(bool), false, true, m_SendMessage);
            m_ParametersCollection.Add(m_IsPortDataTypeSensitive.Id, m_IsPortDataTypeSensitive);

            // The default is cast to ulong so that its runtime type matches the declared
            // typeof(ulong) rather than int.
            m_CodedDefaultValue = new Parameter("CodedDefaultValue", typeof(ulong), (ulong)0, true, m_SendMessage);
            m_ParametersCollection.Add(m_CodedDefaultValue.Id, m_CodedDefaultValue);

            m_CodedInitialValue = new Parameter("CodedInitialValue", typeof(ulong), (ulong)0, true, m_SendMessage);
            m_ParametersCollection.Add(m_CodedInitialValue.Id, m_CodedInitialValue);
        }

        // Serialization function
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The relation lists are stored as whole objects and the parameters by their Value.
            // The _RW keys hold the Configurable flag that the constructor reads back for the two
            // bool parameters.
            info.AddValue("m_Root", m_Root);
            info.AddValue("m_HILSignalInstance", m_HILSignalInstance);
            info.AddValue("m_ECUSignalId", m_ECUSignalId.Value);
            info.AddValue("m_ValidityPort", m_ValidityPort.Value);
            info.AddValue("m_ValidityPortRW", m_ValidityPort.Configurable);
            info.AddValue("m_IsPortDataTypeSensitive", m_IsPortDataTypeSensitive.Value);
            info.AddValue("m_IsPortDataTypeSensitiveRW", m_IsPortDataTypeSensitive.Configurable);
            info.AddValue("m_CodedDefaultValue", m_CodedDefaultValue.Value);
            info.AddValue("m_CodedInitialValue", m_CodedInitialValue.Value);

            // The base adds its own entries after the subclass keys.
            base.GetObjectData(info, context);
        }

        #region IElementSuperUser relational functions

        public override IList<IElement> GetChilds(EElementType childType)
        {
            switch (childType)
            {
                case EElementType.HILSignalInstance:
                    return m_HILSignalInstance;
                default:
                    // Only HILSignalInstance children exist here, so every other type, including
                    // Root, throws.
                    throw new IncorrectElementTypeException(childType);
            }
        }
        public override IList<IElement> GetParents(EElementType parentType)
        {
            switch (parentType)
            {
                case EElementType.Root:
                    return m_Root;
                default:
                    throw new IncorrectElementTypeException(parentType);
            }
        }
        /// <summary>
        /// The local list is updated before the base call, and a wrong type throws before the base
        /// is reached, so neither side changes in that case.
        /// </summary>
        public override void RegisterChild(IElementSuperUser childElement)
        {
            IElement HILSignalInstance = childElement as IElement;
            switch (childElement.Type)
            {
                case EElementType.HILSignalInstance:
                    m_HILSignalInstance.Add(HILSignalInstance);
                    break;
                default:
                    throw new IncorrectElementTypeException(childElement.Id, childElement.Type);
            }
            base.RegisterChild(childElement);
        }
        public override void UnregisterChild(IElementSuperUser childElement)
        {
            IElement HILSignalInstance = childElement as IElement;
            switch (childElement.Type)
            {
                case EElementType.HILSignalInstance:
                    // List.Remove on an element that is not present just returns false, and the
                    // base is still called.
                    m_HILSignalInstance.Remove(HILSignalInstance);
                    break;
                default:
                    throw new IncorrectElementTypeException(childElement.Id, childElement.Type);
            }
            base.UnregisterChild(childElement);
        }
        public override void RegisterParent(IElementSuperUser parentElement)
        {
            IElement Root = parentElement as IElement;
            switch (parentElement.Type)
            {
                // Root is the only parent type accepted. Any other type throws before
                // base.RegisterParent runs.
                case EElementType.Root:
                    m_Root.Add(Root);
                    break;
                default:
                    throw new IncorrectElementTypeException(parentElement.Id, parentElement.Type);
            }
            base.RegisterParent(parentElement);
        }
        public override void UnregisterParent(IElementSuperUser parentElement)
        {
            IElement Root = parentElement as IElement;
            switch (parentElement.Type)
            {
                case EElementType.Root:
                    // As with children, removing a Root that was never added leaves the list
                    // unchanged but still reaches the base.
                    m_Root.Remove(Root);
                    break;
                default:
                    throw new IncorrectElementTypeException(parentElement.Id, parentElement.Type);
            }
            base.UnregisterParent(parentElement);
        }
        #endregion
    }
}
