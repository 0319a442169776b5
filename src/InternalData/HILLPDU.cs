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
    /// Data element for a HIL LPDU. Its parent and child links are kept in lists that GetObjectData
    /// writes by hand, and RebuildInterconnections reconnects them after loading.
    /// </summary>
    [Serializable]
    internal class HILLPDU : torneTec.FlexRayMM.DataManager.InternalData.Element
    {
        #region Data member Declaration

        /// <summary>
        /// Represents the ECU LPDU ID of the HIL LPDU
        /// But it is being users with = same value as the Id of HIL LPDU 
        /// given as a parameter in transaction 
        /// </summary>
        private torneTec.FlexRayMM.DataManager.Interfaces.IParameter m_ECULPDUId;

        /// <summary>
        /// Represents the ECU LPDU Ref of the HIL LPDU
        /// But it is being users with = same value as the Id of HIL LPDU 
        /// given as a parameter in transaction 
        /// </summary>
        private torneTec.FlexRayMM.DataManager.Interfaces.IParameter m_ECULPDURef;

        /// <summary>
        /// Represents the fill bit in FlexRay frame containing HIL LPDU
        /// </summary>
        private torneTec.FlexRayMM.DataManager.Interfaces.IParameter m_FillBit;

        /// <summary>
        /// Represents the slot type for the frame containing HIL LPDU
        /// </summary>
        private torneTec.FlexRayMM.DataManager.Interfaces.IParameter m_FlexRayKeyFrameType;

        /// <summary>
        /// Represents the transmission mode of HIL LPDU
        /// </summary>
        private torneTec.FlexRayMM.DataManager.Interfaces.IParameter m_TransmissionMode;

        /// <summary>
        /// Represents the SW disablable status of HIL LPDU
        /// </summary>
        private torneTec.FlexRayMM.DataManager.Interfaces.IParameter m_IsSWDisableable;

        /// <summary>
        /// Represents the HW disablable status of HIL LPDU
        /// </summary>
        private torneTec.FlexRayMM.DataManager.Interfaces.IParameter m_IsHWDisableable;

        /// <summary>
        /// Represents the HIL CC buffer collection, contained in HIL LPDU
        /// And the HIL LPDU is being represented in the collection as a parent
        /// </summary>
        [NonSerialized()]
        private IList<IElement> m_HILCCBuffer;

        /// <summary>
        /// Represents the tx payload length manipulation status in HIL LPDU
        /// </summary>
        private torneTec.FlexRayMM.DataManager.Interfaces.IParameter m_IsTXPayloadLengthManipulable;

        /// <summary>
        /// Represents the rx payload length manipulation status in HIL LPDU
        /// </summary>
        private torneTec.FlexRayMM.DataManager.Interfaces.IParameter m_IsRXPayloadLengthManipulable;

        /// <summary>
        /// Represents the HIL Out port containing reference to HIL LPDU
        /// And the HIL LPDU is being represented as parent element in the HIL OutPort
        /// </summary>
        [NonSerialized()]
        private IList<IElement> m_HILOutPort;

        /// <summary>
        /// Represents the HIL In port containing reference to HIL LPDU
        /// And the HIL LPDU is being represented as parent element in the HIL In port
        /// </summary>
        [NonSerialized()]
        private IList<IElement> m_HILInPort;

        /// <summary>
        /// Represents the HIL Frame containing reference to HIL LPDU
        /// And the HIL LPDU is being represented as child element in the HIL Frame
        /// </summary>
        [NonSerialized()]
        private IList<IElement> m_HILFrame;

        /// <summary>
        /// Represents the HIL CommunicationTask containing reference to HIL LPDU
        /// And the HIL LPDU is being represented as parent element in the HIL CommunicationTask
        /// </summary>
        [NonSerialized()]
        private IList<IElement> m_HILCommunicationTask;

        #endregion

        #region Public functions

        /// <summary>
        /// Initializes a new instance of the HILLPDU class with the given ID and ISendMessage interface.
        /// </summary>
        /// <param name="id">The ID of the HIL LPDU.</param>
        /// <param name="sendMessage">The ISendMessage interface.</param>
        public HILLPDU(string id, SendMessage sendMessage)
            : base(id, sendMessage)
        {
            m_Type = EElementType.HILLPDU;
            m_HILCCBuffer = new List<IElement>();
            m_HILOutPort = new List<IElement>();
            m_HILInPort = new List<IElement>();
            m_HILFrame = new List<IElement>();
            m_HILCommunicationTask = new List<IElement>();
            CreateParameters();
        }

        /// <summary>
        /// Initializes a new instance of the HILLPDU class with the given parameters.
        /// </summary>
        /// <param name="info">The SerializationInfo instance that contains the data.</param>
        /// <param name="context">The StreamingContext instance that contains the context information associated with the serialization stream.</param>
        public HILLPDU(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            try
            {
                // These keys must match the names written in GetObjectData. All five lists are
                // required: a missing key makes GetValue throw, and the catch below turns that
                // into a SerializationException, so the whole element fails to load.
                m_HILCCBuffer = (IList<IElement>)info.GetValue("m_HILCCBuffer", typeof(IList<IElement>));
                m_HILOutPort = (IList<IElement>)info.GetValue("m_HILOutPort", typeof(IList<IElement>));
                m_HILInPort = (IList<IElement>)info.GetValue("m_HILInPort", typeof(IList<IElement>));
                m_HILFrame = (IList<IElement>)info.GetValue("m_HILFrame", typeof(IList<IElement>));
                m_HILCommunicationTask = (IList<IElement>)info.GetValue("m_HILCommunicationTask", typeof(IList<IElement>));

                // CreateParameters must run before the restores below, because they assign to the
                // parameter objects it creates. A key that is absent from m_DeserializedParametes,
                // or stored as null, leaves the default set in CreateParameters.
                CreateParameters();
                object val;
                // A fixed culture makes any value stored as text convert the same way whatever the
                // current thread culture is.
                IFormatProvider cultureInfo = (CultureInfo.GetCultureInfo("en-US"));

                if (m_DeserializedParametes.TryGetValue("m_ECULPDUId", out val) && (val != null))
                {
                    m_ECULPDUId.Value = Convert.ToString(val, cultureInfo);
                }

                if (m_DeserializedParametes.TryGetValue("m_TransmissionMode", out val) && (val != null))
                {
                    // This is a direct unboxing cast, not a Convert call, so the stored object
                    // must unbox to ETransmissionMode. Any other stored type throws and ends in
                    // the SerializationException below.
                    m_TransmissionMode.Value = (ETransmissionMode)val;
                }

                // As this is using rw property from IParameter there is no need to handle read write for different version of database
                if (m_DeserializedParametes.TryGetValue("m_FlexRayKeyFrameType", out val) && (val != null))
                {
                    ((Parameter)m_FlexRayKeyFrameType).Value = (EFlexRayKeySlotType)val;
                }

                if (m_DeserializedParametes.TryGetValue("m_FillBit", out val) && (val != null))
                {
                    m_FillBit.Value = Convert.ToBoolean(val, cultureInfo);
                }

                // The "RW" keys restore the Configurable flag rather than the value. Streams
                // without the key keep the Configurable flag set in CreateParameters.
                if (m_DeserializedParametes.TryGetValue("m_FlexRayKeyFrameTypeRW", out val) && (val != null))
                {
                    ((Parameter)m_FlexRayKeyFrameType).Configurable = Convert.ToBoolean(val, cultureInfo);
                }

                if (m_DeserializedParametes.TryGetValue("m_IsSWDisableable", out val) && (val != null))
                {
                    ((Parameter)m_IsSWDisableable).Value = Convert.ToBoolean(val, cultureInfo);
                }

                if (m_DeserializedParametes.TryGetValue("m_IsHWDisableable", out val) && (val != null))
                {
                    ((Parameter)m_IsHWDisableable).Value = Convert.ToBoolean(val, cultureInfo);
                }

                if (m_DeserializedParametes.TryGetValue("m_IsRXPayloadLengthManipulable", out val) && (val != null))
                {
                    m_IsRXPayloadLengthManipulable.Value = Convert.ToBoolean(val, cultureInfo);
                }

                if (m_DeserializedParametes.TryGetValue("m_IsRXPayloadLengthManipulableRW", out val) && (val != null))
                {
                    ((Parameter)m_IsRXPayloadLengthManipulable).Configurable = Convert.ToBoolean(val, cultureInfo);
                }

                if (m_DeserializedParametes.TryGetValue("m_IsTXPayloadLengthManipulable", out val) && (val != null))
                {
                    m_IsTXPayloadLengthManipulable.Value = Convert.ToBoolean(val, cultureInfo);
                }

                if (m_DeserializedParametes.TryGetValue("m_IsTXPayloadLengthManipulableRW", out val) && (val != null))
                {
                    ((Parameter)m_IsTXPayloadLengthManipulable).Configurable = Convert.ToBoolean(val, cultureInfo);
                }

            }
            catch
            {
                // Every failure in this constructor is reported only as a bare
                // SerializationException with no inner exception. This includes a missing list
                // key, an invalid cast or a failed conversion.
                throw new SerializationException();
            }
        }

        /// <summary>
        /// Restores the cross tree relationships of the possible elements contained by ElementBase.
        /// </summary>
        /// <param name="sendMessage">The ISendMessage interface.</param>
        public override void RebuildInterconnections(SendMessage sendMessage)
        {
            // The base class restores its own links first. The lists then mirror GetParents and
            // GetChilds: HILCCBuffer, HILOutPort, HILCommunicationTask and HILInPort elements are
            // parents, and HILFrame elements are children.
            base.RebuildInterconnections(sendMessage);
            this.AddListToParents(m_HILCCBuffer);
            this.AddListToParents(m_HILOutPort);
            this.AddListToParents(m_HILCommunicationTask);
            this.AddListToParents(m_HILInPort);

            this.AddListToChilds(m_HILFrame);
        }

        #endregion

        #region Protected functions

        /// <summary>
        /// Creates the parameter objects of ElementBase
        /// </summary>
        protected void CreateParameters()
        {
            // Called once from each constructor, after the base constructor. Each parameter is
            // added to m_ParametersCollection under its Id. ECULPDUId starts as an empty string
            // and TransmissionMode starts as Event. FlexRayKeyFrameType, the disableable flags and
            // the payload manipulation flags start as null.
            m_ECULPDUId = new Parameter("ECULPDUId", typeof(string), "", false, m_SendMessage);
            m_ParametersCollection.Add(m_ECULPDUId.Id, m_ECULPDUId);

            m_ECULPDURef = new Parameter("ECULPDURef", typeof(IElement), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_ECULPDURef.Id, m_ECULPDURef);

            m_TransmissionMode = new Parameter("TransmissionMode", typeof(ETransmissionMode), ETransmissionMode.Event, true, m_SendMessage);
            m_ParametersCollection.Add(m_TransmissionMode.Id, m_TransmissionMode);

            m_FlexRayKeyFrameType = new Parameter("FlexRayKeyFrameType", typeof(EFlexRayKeySlotType), null, true, m_SendMessage);
            m_ParametersCollection.Add(m_FlexRayKeyFrameType.Id, m_FlexRayKeyFrameType);

            m_FillBit = new Parameter("FillBit", typeof(bool), false, true, m_SendMessage);
            m_ParametersCollection.Add(m_FillBit.Id, m_FillBit);

            m_IsSWDisableable = new Parameter("IsSWDisableable", typeof(bool), null, true, m_SendMessage);
            m_ParametersCollection.Add(m_IsSWDisableable.Id, m_IsSWDisableable);

            m_IsHWDisableable = new Parameter("IsHWDisableable", typeof(bool), null, true, m_SendMessage);
            m_ParametersCollection.Add(m_IsHWDisableable.Id, m_IsHWDisableable);

            m_IsRXPayloadLengthManipulable = new Parameter("IsRXPayloadLengthManipulable", typeof(bool), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_IsRXPayloadLengthManipulable.Id, m_IsRXPayloadLengthManipulable);

            m_IsTXPayloadLengthManipulable = new Parameter("IsTXPayloadLengthManipulable", typeof(bool), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_IsTXPayloadLengthManipulable.Id, m_IsTXPayloadLengthManipulable);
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
            // These key names are the contract with the deserialization constructor, and renaming
            // one stops existing streams from loading. The lists are marked NonSerialized, but
            // they are still stored because this method writes them explicitly.
            info.AddValue("m_HILCCBuffer", m_HILCCBuffer);
            info.AddValue("m_HILOutPort", m_HILOutPort);
            info.AddValue("m_HILInPort", m_HILInPort);
            info.AddValue("m_HILFrame", m_HILFrame);
            info.AddValue("m_HILCommunicationTask", m_HILCommunicationTask);

            // Parameters are stored as their raw Value, which may be null, not as IParameter
            // objects. On load a null value is skipped, so the parameter gets its CreateParameters
            // default again.
            info.AddValue("m_ECULPDUId", m_ECULPDUId.Value);
            info.AddValue("m_TransmissionMode", m_TransmissionMode.Value);
            info.AddValue("m_FillBit", m_FillBit.Value);

            // This property is using read write from IParameter so no need to handle different version of database
            info.AddValue("m_FlexRayKeyFrameType", m_FlexRayKeyFrameType.Value);
            // Only FlexRayKeyFrameType and the RX and TX manipulation flags store Configurable.
            // The other parameters take it from CreateParameters on every load.
            info.AddValue("m_FlexRayKeyFrameTypeRW", m_FlexRayKeyFrameType.Configurable);
            info.AddValue("m_IsSWDisableable", m_IsSWDisableable.Value);
            info.AddValue("m_IsHWDisableable", m_IsHWDisableable.Value);
            info.AddValue("m_IsRXPayloadLengthManipulable", m_IsRXPayloadLengthManipulable.Value);
            info.AddValue("m_IsRXPayloadLengthManipulableRW", m_IsRXPayloadLengthManipulable.Configurable);
            info.AddValue("m_IsTXPayloadLengthManipulable", m_IsTXPayloadLengthManipulable.Value);
            info.AddValue("m_IsTXPayloadLengthManipulableRW", m_IsTXPayloadLengthManipulable.Configurable);

            // The base data goes into the same SerializationInfo, so key names here must not
            // collide with the ones the base class writes.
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
            // Only HILFrame children are supported. The internal list itself is returned, so
            // changes made by the caller change this element's links.
            IList<IElement> foundChilds;
            switch (childType)
            {
                case EElementType.HILFrame:
                    foundChilds = m_HILFrame;
                    break;
				default:
					throw new IncorrectElementTypeException(childType);
            }
            return foundChilds;
        }

        /// <summary>
        /// Returns a collection of all parent programming objects of this programming object.
        /// </summary>
        /// <param name="parentType">The type of the parent elements.</param>
        /// <returns>Returns a collection of all parent programming objects of this programming object.</returns>
        /// <exception cref="IncorrectElementTypeException">The passed parent type is not supported by this element.</exception>
        public override IList<IElement> GetParents(EElementType parentType)
        {
            // Parents can be HILCCBuffer, HILOutPort, HILInPort or HILCommunicationTask. As in
            // GetChilds, the live list is returned.
            IList<IElement> foundParents;
            switch (parentType)
            {
                case EElementType.HILCCBuffer:
                    foundParents = m_HILCCBuffer;
                    break;

                case EElementType.HILOutPort:
                    foundParents = m_HILOutPort;
                    break;

				case EElementType.HILInPort:
                    foundParents = m_HILInPort;
                    break;

                case EElementType.HILCommunicationTask:
                    foundParents = m_HILCommunicationTask;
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
        /// <exception cref="DuplicateIDException">A programming object with the same ID is already registered.</exception>
        public override void RegisterChild(IElementSuperUser childElement)
        {
            IElement tmpElement = childElement as IElement;
            // An unsupported type throws before the local list or the base class is touched.
            switch (childElement.Type)
            {
                case EElementType.HILFrame:
                    m_HILFrame.Add(tmpElement);
                    break;

				default:
					throw new IncorrectElementTypeException(childElement.Id, childElement.Type);
            }
            base.RegisterChild(childElement);
        }

        /// <summary>
        /// Unregisters a child programming object.
        /// </summary>
        /// <param name="childElement">The child programming object which should be unregistered.</param>
        /// <exception cref="IncorrectElementTypeException">The passed child element type is not supported by this element.</exception>
        /// <exception cref="UnregisterException">A programming object with the passed ID is not registered.</exception>
        public override void UnregisterChild(IElementSuperUser childElement)
        {
            IElement tmpElement = childElement as IElement;
            switch (childElement.Type)
            {
                case EElementType.HILFrame:
                    // List.Remove returns false for an element that is not in the list, so an
                    // absent child does not throw here.
                    m_HILFrame.Remove(tmpElement);
                    break;

				default:
					throw new IncorrectElementTypeException(childElement.Id, childElement.Type);
            }
            base.UnregisterChild(childElement);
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
            // An unsupported type throws before any list changes or the base call.
            switch (parentElement.Type)
            {
                case EElementType.HILCCBuffer:
                    m_HILCCBuffer.Add(tmpElement);
                    break;

                case EElementType.HILOutPort:
                    m_HILOutPort.Add(tmpElement);
                    break;

				case EElementType.HILInPort:
                    m_HILInPort.Add(tmpElement);
                    break;

                case EElementType.HILCommunicationTask:
                    m_HILCommunicationTask.Add(tmpElement);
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
                case EElementType.HILCCBuffer:
                    m_HILCCBuffer.Remove(tmpElement);
                    break;

                case EElementType.HILOutPort:
                    m_HILOutPort.Remove(tmpElement);
                    break;

				case EElementType.HILInPort:
                    m_HILInPort.Remove(tmpElement);
                    break;

                case EElementType.HILCommunicationTask:
                    m_HILCommunicationTask.Remove(tmpElement);
                    break;

				default:
                    throw new IncorrectElementTypeException(parentElement.Id, parentElement.Type);
            }
            base.UnregisterParent(parentElement);
        }

        #endregion
    }
}
