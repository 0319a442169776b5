/*
 * Models one instance of a HIL signal as a leaf element. It holds three parameters and four parent
 * lists, for HILInPort, HILOutPort, HILFrame and HILSignal, and has no children. Construction and
 * deserialization follow the same steps as the owning signal: relation lists are created or
 * restored, CreateParameters builds defaults, and the id and CRC flag are overlaid from
 * m_DeserializedParametes. Register/UnregisterParent route each parent into the list matching its
 * Type. Child lookup and child registration always throw.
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
    /// The keys written in GetObjectData must match those read in the deserialization constructor,
    /// both for the four lists and for the two stored parameters.
    /// </summary>
    [Serializable]
    internal class HILSignalInstance : Element
    {
        #region Parameters

        private IParameter m_ECUSignalInstanceId;               // [WR] ECUSignalInstanceId (string)
        private IParameter m_ECUSignalInstanceRef;              // [WR] ECUSignalInstanceRef (IElement)
        /// <summary>
        /// Unlike the other bool parameters in this model, this one is created with a null default,
        /// so it has no bool value until it is set or restored.
        /// </summary>
        private IParameter m_IsUsedForCRCCalculation;           // [WR] IsUsedForCRCCalculation (bool)

        #endregion

        #region "Child-of" field members

        /// <summary>
        /// Each parent kind has its own list. GetParents returns the list itself, so changes made
        /// by callers affect this element.
        /// </summary>
        private IList<IElement> m_HILInPort;                    // [1..1] HILInPort
        private IList<IElement> m_HILOutPort;                   // [1..1] HILOutPort
        private IList<IElement> m_HILFrame;                     // [1..1] HILFrame
        private IList<IElement> m_HILSignal;                    // [1..1] HILSignal

        #endregion

        public HILSignalInstance(string id, SendMessage sendMessage)
            : base(id, sendMessage)
        {
            m_Type = EElementType.HILSignalInstance;

            m_HILInPort = new List<IElement>(1);
            m_HILOutPort = new List<IElement>(1);
            m_HILFrame = new List<IElement>(1);
            m_HILSignal = new List<IElement>(1);

            // This runs after the base constructor because it relies on the inherited
            // m_SendMessage and m_ParametersCollection.
            CreateParameters();
        }

        // Deserialization constructor
        public HILSignalInstance(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            try
            {
                // All four parent lists must be present in the stream. A missing key makes
                // info.GetValue throw, which surfaces as the SerializationException below.
                m_HILInPort = (IList<IElement>)info.GetValue("m_HILInPort", typeof(IList<IElement>));
                m_HILOutPort = (IList<IElement>)info.GetValue("m_HILOutPort", typeof(IList<IElement>));
                m_HILFrame = (IList<IElement>)info.GetValue("m_HILFrame", typeof(IList<IElement>));
                m_HILSignal = (IList<IElement>)info.GetValue("m_HILSignal", typeof(IList<IElement>));

                CreateParameters();

                object value;
                IFormatProvider invariantFormat = CultureInfo.GetCultureInfo("en-US");

                // Only the instance id and the CRC flag are read back here. A missing or null
                // entry leaves the default from CreateParameters, which is an empty string for the
                // id and null for the flag.
                if (m_DeserializedParametes.TryGetValue("m_ECUSignalInstanceId", out value) && (null != value))
                {
                    m_ECUSignalInstanceId.Value = Convert.ToString(value, invariantFormat);
                }
                if (m_DeserializedParametes.TryGetValue("m_IsUsedForCRCCalculation", out value) && (null != value))
                {
                    m_IsUsedForCRCCalculation.Value = Convert.ToBoolean(value, invariantFormat);
                }
            }
            catch
            {
                // The original exception is discarded and only a bare SerializationException
                // reaches the caller.
                throw new SerializationException();
            }
        }

        /// <summary>
        /// Only parent lists are passed on, because this element owns no children.
        /// </summary>
        public override void RebuildInterconnections(SendMessage sendMessage)
        {
            base.RebuildInterconnections(sendMessage);

            AddListToParents(m_HILInPort);
            AddListToParents(m_HILOutPort);
            AddListToParents(m_HILFrame);
            AddListToParents(m_HILSignal);
        }

        protected void CreateParameters()
        {
            m_ECUSignalInstanceId = new Parameter("ECUSignalInstanceId", typeof(string), "", false, m_SendMessage);
            m_ParametersCollection.Add(m_ECUSignalInstanceId.Id, m_ECUSignalInstanceId);

            m_ECUSignalInstanceRef = new Parameter("ECUSignalInstanceRef", typeof(IElement), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_ECUSignalInstanceRef.Id, m_ECUSignalInstanceRef);

            // The fourth argument is false for all three parameters here.
            m_IsUsedForCRCCalculation = new Parameter("IsUsedForCRCCalculation", typeof(bool), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_IsUsedForCRCCalculation.Id, m_IsUsedForCRCCalculation);
        }

        // Serialization function
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The parent lists are written first, then the two parameter values, then the base
            // entries.
            info.AddValue("m_HILInPort", m_HILInPort);
            info.AddValue("m_HILOutPort", m_HILOutPort);
            info.AddValue("m_HILFrame", m_HILFrame);
            info.AddValue("m_HILSignal", m_HILSignal);
            info.AddValue("m_ECUSignalInstanceId", m_ECUSignalInstanceId.Value);
            info.AddValue("m_IsUsedForCRCCalculation", m_IsUsedForCRCCalculation.Value);

            base.GetObjectData(info, context);
        }

        #region IElementSuperUser relational functions

        public override IList<IElement> GetChilds(EElementType childType)
        {
            // Every child type throws, because no child lists exist for this element.
            throw new IncorrectElementTypeException(childType);
        }
        public override IList<IElement> GetParents(EElementType parentType)
        {
            switch (parentType)
            {
                case EElementType.HILSignal:
                    return m_HILSignal;
                case EElementType.HILInPort:
                    return m_HILInPort;
                case EElementType.HILOutPort:
                    return m_HILOutPort;
                case EElementType.HILFrame:
                    return m_HILFrame;
                default:
                    throw new IncorrectElementTypeException(parentType);
            }
        }
        public override void RegisterChild(IElementSuperUser childElement)
        {
            // Registering any child is rejected, with the child's id and type carried in the
            // exception.
            throw new IncorrectElementTypeException(childElement.Id, childElement.Type);
        }
        public override void UnregisterChild(IElementSuperUser childElement)
        {
            // Unregistering a child is not rejected; with no local list to update, it goes
            // straight to the base.
            base.UnregisterChild(childElement);
        }
        public override void RegisterParent(IElementSuperUser parentElement)
        {
            IElement element = parentElement as IElement;
            // Each accepted parent type adds to its own list, so a HILFrame parent lands in
            // m_HILFrame. Any other type throws before the base is called.
            switch (parentElement.Type)
            {
                case EElementType.HILSignal:
                    m_HILSignal.Add(element);
                    break;
                case EElementType.HILInPort:
                    m_HILInPort.Add(element);
                    break;
                case EElementType.HILOutPort:
                    m_HILOutPort.Add(element);
                    break;
                case EElementType.HILFrame:
                    m_HILFrame.Add(element);
                    break;
                default:
                    throw new IncorrectElementTypeException(parentElement.Id, parentElement.Type);
            }
            base.RegisterParent(parentElement);
        }
        public override void UnregisterParent(IElementSuperUser parentElement)
        {
            IElement element = parentElement as IElement;
            // Removal mirrors registration. Removing an element that is not in its list leaves the
            // list unchanged, and the base is still called.
            switch (parentElement.Type)
            {
                case EElementType.HILSignal:
                    m_HILSignal.Remove(element);
                    break;
                case EElementType.HILInPort:
                    m_HILInPort.Remove(element);
                    break;
                case EElementType.HILOutPort:
                    m_HILOutPort.Remove(element);
                    break;
                case EElementType.HILFrame:
                    m_HILFrame.Remove(element);
                    break;
                default:
                    throw new IncorrectElementTypeException(parentElement.Id, parentElement.Type);
            }
            base.UnregisterParent(parentElement);
        }
        #endregion
    }
}
