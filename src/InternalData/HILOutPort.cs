/*
 * Models a hardware-in-the-loop output port as an OutPort subtype that adds its own parameters and
 * its own lists of related HIL elements. The normal constructor builds the parameters with their
 * defaults. The deserialization constructor reads the relation lists from the stream, rebuilds the
 * default parameters, and then overwrites their values from the m_DeserializedParametes dictionary
 * using en-US conversions. GetObjectData writes the same keys that this constructor reads, so the
 * two must be changed together. Register and unregister calls first update the local list for the
 * element type, then pass the element on to OutPort, which keeps ECU parents in its own m_ECU
 * list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using DS = torneTec.FlexRayMM.DataManager.Interfaces;
using DSI = torneTec.FlexRayMM.DataManager.InternalData.Interfaces;

namespace torneTec.FlexRayMM.DataManager.InternalData
{
    /// <summary>
    /// Port element that links HILCommunicationTask parents and HILFrame, HILSignalInstance and
    /// HILLPDU children, on top of the ECU parent relation it shares with OutPort.
    /// </summary>
    [Serializable]
    internal class HILOutPort : OutPort
    {
        #region Fields
        /// <summary>
        /// Each parameter field below is created by CreateParameters and also added to
        /// m_ParametersCollection under its id, so the field and the collection entry refer to the
        /// same object.
        /// </summary>
        private DS.IParameter m_ECUPortId;
        /// <summary>
        /// ECUPortRef and ECURef hold element references; GetObjectData does not write them, so
        /// after deserialization they keep the null defaults from CreateParameters.
        /// </summary>
        private DS.IParameter m_ECUPortRef;
        private DS.IParameter m_ECUId;
        private DS.IParameter m_ECURef;
        private DS.IParameter m_IsSimulated;
        private DS.IParameter m_IsMonitored;
        private DS.IParameter m_SLBlockGeneration;
        private DS.IParameter m_CCMembership;
        /// <summary>
        /// Child lists are reached by element type through GetChilds, RegisterChild and
        /// UnregisterChild; List.Add accepts duplicates and Remove drops only the first match.
        /// </summary>
        private IList<DS.IElement> m_HILFrame;
        private IList<DS.IElement> m_HILSignalInstance;
        private IList<DS.IElement> m_HILLPDU;

        /// <summary>
        /// Parent list for HILCommunicationTask elements; it is created with capacity 1 but nothing
        /// limits it to one entry.
        /// </summary>
        private IList<DS.IElement> m_HILCommunicationTask;
        /// <summary>
        /// Protected so subclasses can reach it; CreateParameters gives it -1, which stays when no
        /// stored value is restored.
        /// </summary>
        protected DS.IParameter m_TaskChainCounterValue;
        /// <summary>
        /// Typed as bool but created with a null default, so its value can remain null until it is
        /// set or restored.
        /// </summary>
        private DS.IParameter m_TXPayloadLengthPort;
        #endregion Fields

        #region Constructor


        /// <summary>
        /// Initializes a new instance of the <see cref="HILOutPort"/> class.
        /// </summary>
        /// <param name="id">The ID of the port.</param>
        /// <param name="sendMessage">The delegate to send messages.</param>
        public HILOutPort(string id, SendMessage sendMessage)
            : base(id, sendMessage)
        {
            // Replaces the OutPort type that the base constructor assigned, so this element
            // reports itself as HILOutPort.
            m_Type = DS.EElementType.HILOutPort;

            // Only the HIL lists are created here; the ECU-related lists come from the OutPort
            // constructor.
            m_HILCommunicationTask = new List<DS.IElement>(1);
            m_HILFrame = new List<DS.IElement>();
            m_HILSignalInstance = new List<DS.IElement>();
            m_HILLPDU = new List<DS.IElement>();

            // Creates the HIL parameters with their defaults, for example TaskChainCounterValue -1
            // and CCMembership 1.
            CreateParameters();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HILOutPort"/> class.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context of the serialization.</param>
        public HILOutPort(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Any failure while reading or converting is replaced by a bare
            // SerializationException, so the original exception and its message are not passed on.
            try
            {
                // These three lists are required: info.GetValue throws when a key is absent, and
                // that ends in the SerializationException below.
                m_HILCommunicationTask = (IList<DS.IElement>)info.GetValue("m_HILCommunicationTask", typeof(IList<DS.IElement>));
                m_HILFrame = (IList<DS.IElement>)info.GetValue("m_HILFrame", typeof(IList<DS.IElement>));
                m_HILSignalInstance = (IList<DS.IElement>)info.GetValue("m_HILSignalInstance", typeof(IList<DS.IElement>));
                object outputList;
                // m_HILLPDU is optional: its key is looked up in m_DeserializedParametes first,
                // and a stream without it gets an empty list instead of an exception.
                if (m_DeserializedParametes.TryGetValue("m_HILLPDU", out outputList))
                    m_HILLPDU = (IList<DS.IElement>)info.GetValue("m_HILLPDU", typeof(IList<DS.IElement>));
                else
                    m_HILLPDU = new List<DS.IElement>();

                // Parameters are rebuilt with defaults before the stored values are applied,
                // because the OutPort deserialization constructor does not create them; any key
                // below that is missing or null keeps the default set here.
                CreateParameters();

                // A fixed en-US culture makes the conversions below independent of the current
                // thread culture.
                IFormatProvider sSerizlizableCultureInfo = CultureInfo.GetCultureInfo("en-US");
                if (m_DeserializedParametes.TryGetValue("m_ECUPortId", out outputList) && outputList != null)
                    m_ECUPortId.Value = Convert.ToString(outputList, sSerizlizableCultureInfo);

                if (m_DeserializedParametes.TryGetValue("m_ECUId", out outputList) && outputList != null)
                    m_ECUId.Value = Convert.ToString(outputList, sSerizlizableCultureInfo);

                if (m_DeserializedParametes.TryGetValue("m_IsSimulated", out outputList) && outputList != null)
                    m_IsSimulated.Value = Convert.ToBoolean(outputList, sSerizlizableCultureInfo);

                if (m_DeserializedParametes.TryGetValue("m_IsMonitored", out outputList) && outputList != null)
                    m_IsMonitored.Value = Convert.ToBoolean(outputList, sSerizlizableCultureInfo);

                if (m_DeserializedParametes.TryGetValue("m_SLBlockGeneration", out outputList) && outputList != null)
                    m_SLBlockGeneration.Value = Convert.ToBoolean(outputList, sSerizlizableCultureInfo);

                // The RW entry restores the Configurable flag that GetObjectData saved next to the
                // value; the cast holds because CreateParameters always assigns a Parameter to
                // this field.
                if (m_DeserializedParametes.TryGetValue("m_SLBlockGenerationRW", out outputList) && outputList != null)
                    ((Parameter)m_SLBlockGeneration).Configurable = Convert.ToBoolean(outputList, sSerizlizableCultureInfo);

                if (m_DeserializedParametes.TryGetValue("m_TaskChainCounterValue", out outputList) && outputList != null)
                    m_TaskChainCounterValue.Value = Convert.ToInt32(outputList, sSerizlizableCultureInfo);

                // CCMembership ends as 1 both when the key is absent (the CreateParameters
                // default) and when it is present but null; a stored 2 converts to 2.
                if (m_DeserializedParametes.TryGetValue("m_CCMembership", out outputList))
                {
                    if (outputList != null)
                        m_CCMembership.Value = Convert.ToInt32(outputList, sSerizlizableCultureInfo);
                    else
                        m_CCMembership.Value = 1;
                }
                // TXPayloadLengthPort and its RW flag are restored the same way as
                // SLBlockGeneration.
                if (m_DeserializedParametes.TryGetValue("m_TXPayloadLengthPort", out outputList) && outputList != null)
                    m_TXPayloadLengthPort.Value = Convert.ToBoolean(outputList, sSerizlizableCultureInfo);

                if (m_DeserializedParametes.TryGetValue("m_TXPayloadLengthPortRW", out outputList) && outputList != null)
                    ((Parameter)m_TXPayloadLengthPort).Configurable = Convert.ToBoolean(outputList, sSerizlizableCultureInfo);
            }
            catch
            {
                throw new SerializationException();
            }
        }
        #endregion Constructor

        #region Element

        /// <summary>
        /// Rebuild the interconnections to other elements.
        /// Register the message sending method of the new data manager instance.
        /// </summary>
        /// <param name="sendMessage">The new message sending method.</param>
        public override void RebuildInterconnections(SendMessage sendMessage)
        {
            // The base call first re-links the ECU and CommunicationController lists held by
            // OutPort; the HIL lists are then passed to the same helpers, with the communication
            // task as parent and frames, signal instances and LPDUs as children.
            base.RebuildInterconnections(sendMessage);
            AddListToParents(m_HILCommunicationTask);
            AddListToChilds(m_HILFrame);
            AddListToChilds(m_HILSignalInstance);
            AddListToChilds(m_HILLPDU);
        }
        
        /// <summary>
        /// Both constructors of this class call this method once, before any parameter value is
        /// read or written. Because it is declared without override, the CreateParameters call
        /// inside the OutPort constructor does not reach this method.
        /// </summary>
        protected void CreateParameters()
        {
            m_ECUPortId = new Parameter("ECUPortId", typeof(string), "", false, m_SendMessage);
            m_ParametersCollection.Add(m_ECUPortId.Id, m_ECUPortId);

            m_ECUPortRef = new Parameter("ECUPortRef", typeof(DS.IElement), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_ECUPortRef.Id, m_ECUPortRef);

            m_ECUId = new Parameter("ECUId", typeof(string), "", false, m_SendMessage);
            m_ParametersCollection.Add(m_ECUId.Id, m_ECUId);

            m_ECURef = new Parameter("ECURef", typeof(DS.IElement), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_ECURef.Id, m_ECURef);

            m_IsSimulated = new Parameter("IsSimulated", typeof(bool), false, false, m_SendMessage);
            m_ParametersCollection.Add(m_IsSimulated.Id, m_IsSimulated);

            m_IsMonitored = new Parameter("IsMonitored", typeof(bool), false, false, m_SendMessage);
            m_ParametersCollection.Add(m_IsMonitored.Id, m_IsMonitored);

            // SLBlockGeneration is the only parameter here that is created with true as its fourth
            // argument.
            m_SLBlockGeneration = new Parameter("SLBlockGeneration", typeof(bool), false, true, m_SendMessage);
            m_ParametersCollection.Add(m_SLBlockGeneration.Id, m_SLBlockGeneration);
           
            m_TaskChainCounterValue = new Parameter("TaskChainCounterValue", typeof(int), -1, false, m_SendMessage);
            m_ParametersCollection.Add(m_TaskChainCounterValue.Id, m_TaskChainCounterValue);

            m_CCMembership = new Parameter("CCMembership", typeof(int), 1, false, m_SendMessage);
            m_ParametersCollection.Add(m_CCMembership.Id, m_CCMembership);

            m_TXPayloadLengthPort = new Parameter("TXPayloadLengthPort", typeof(bool), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_TXPayloadLengthPort.Id, m_TXPayloadLengthPort);
        }

        /// <summary>
        /// Populates a <see cref="T:SerializationInfo" /> with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">
        /// The <see cref="T:SerializationInfo" /> to populate with data.
        /// </param>
        /// <param name="context">
        /// The destination (see <see cref="T:StreamingContext" />) for this serialization.
        /// </param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Each key must match the name the deserialization constructor reads; the lists are
            // added as whole objects, so the formatter also serializes the elements they
            // reference.
            info.AddValue("m_HILCommunicationTask", m_HILCommunicationTask);
            info.AddValue("m_HILFrame", m_HILFrame);
            info.AddValue("m_HILSignalInstance", m_HILSignalInstance);
            info.AddValue("m_HILLPDU", m_HILLPDU);

            // Only parameter values are written, not Parameter objects; the reading constructor
            // recreates the objects and then applies these values.
            info.AddValue("m_ECUPortId", m_ECUPortId.Value);
            info.AddValue("m_ECUId", m_ECUId.Value);
            info.AddValue("m_IsSimulated", m_IsSimulated.Value);
            info.AddValue("m_IsMonitored", m_IsMonitored.Value);
            info.AddValue("m_SLBlockGeneration", m_SLBlockGeneration.Value);
            // The RW keys carry the Configurable state of SLBlockGeneration and
            // TXPayloadLengthPort, so a restored port keeps it.
            info.AddValue("m_SLBlockGenerationRW", m_SLBlockGeneration.Configurable);
            info.AddValue("m_TaskChainCounterValue", m_TaskChainCounterValue.Value);
            info.AddValue("m_CCMembership", m_CCMembership.Value);
            info.AddValue("m_TXPayloadLengthPort", m_TXPayloadLengthPort.Value);
            info.AddValue("m_TXPayloadLengthPortRW", m_TXPayloadLengthPort.Configurable);
            
            // The base call adds OutPort's ECU and CommunicationController lists to the same info.
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Returns the child elements with the specified child type.
        /// </summary>
        /// <param name="childType">The child type.</param>
        /// <returns>List of all child elements.</returns>
        public override IList<DS.IElement> GetChilds(DS.EElementType childType)
        {
            // Only HIL child types are answered; the ECU-level child types that OutPort.GetChilds
            // returns lists for throw here, because this override does not fall back to the base.
            switch (childType)
            {
                case DS.EElementType.HILFrame:
                    return m_HILFrame;
                case DS.EElementType.HILSignalInstance:
                    return m_HILSignalInstance;
                case DS.EElementType.HILLPDU:
                    return m_HILLPDU;
                default:
                    throw new DS.IncorrectElementTypeException(childType);
            }
        }

        /// <summary>
        /// Returns the parent element with the specified parent type.
        /// </summary>
        /// <param name="parentType">The parent type.</param>
        /// <returns>List of all parent elements.</returns>
        public override IList<DS.IElement> GetParents(DS.EElementType parentType)
        {
            // ECU parents come from the m_ECU list owned by OutPort; CommunicationController,
            // which OutPort answers, throws here.
            switch (parentType)
            {
                case DS.EElementType.HILCommunicationTask:
                    return m_HILCommunicationTask;
                case DS.EElementType.ECU:
                    return m_ECU;
                default:
                    throw new DS.IncorrectElementTypeException(parentType);
            }
        }

        /// <summary>
        /// Register an additional child at this element.
        /// </summary>
        /// <param name="childElement">The child element.</param>
        public override void RegisterChild(DSI.IElementSuperUser childElement)
        {
            DS.IElement childIElement = childElement as DS.IElement;
            // An unsupported type throws before base.RegisterChild, so neither this element nor
            // its bases record anything.
            switch (childElement.Type)
            {
                case DS.EElementType.HILFrame:
                    m_HILFrame.Add(childIElement);
                    break;
                case DS.EElementType.HILSignalInstance:
                    m_HILSignalInstance.Add(childIElement);
                    break;
                case DS.EElementType.HILLPDU:
                    m_HILLPDU.Add(childIElement);
                    break;
                default:
                    throw new DS.IncorrectElementTypeException(childElement.Id, childElement.Type);
            }
            // OutPort's RegisterChild skips the HIL types in its own switch and only forwards the
            // element to its base.
            base.RegisterChild(childElement);            
        }

        /// <summary>
        /// Unregister a child from this element.
        /// </summary>
        /// <param name="childElement">The child element.</param>
        public override void UnregisterChild(DSI.IElementSuperUser childElement)
        {
            DS.IElement childIElement = childElement as DS.IElement;
            switch (childElement.Type)
            {
                case DS.EElementType.HILFrame:
                    // Remove drops only the first matching entry and does nothing when the element
                    // is absent.
                    m_HILFrame.Remove(childIElement);
                    break;
                case DS.EElementType.HILSignalInstance:
                    m_HILSignalInstance.Remove(childIElement);
                    break;
                case DS.EElementType.HILLPDU:
                    m_HILLPDU.Remove(childIElement);
                    break;
                default:
                    throw new DS.IncorrectElementTypeException(childElement.Id, childElement.Type);
            }
            base.UnregisterChild(childElement);
        }

        /// <summary>
        /// Register an additional parent at this element.
        /// </summary>
        /// <param name="parentElement">The parent element.</param>
        public override void RegisterParent(DSI.IElementSuperUser parentElement)
        {
            DS.IElement parentIElement = parentElement as DS.IElement;
            switch (parentElement.Type)
            {
                // HILCommunicationTask is stored here and ignored by OutPort; Channel and
                // CommunicationController parents, which OutPort accepts, throw here instead.
                case DS.EElementType.HILCommunicationTask:
                    m_HILCommunicationTask.Add(parentIElement);
                    break;
                // ECU is only let through here; the base call then adds it to OutPort's m_ECU
                // list, so the ECU is stored once.
                case DS.EElementType.ECU:
                    break;
                default:
                    throw new DS.IncorrectElementTypeException(parentElement.Id, parentElement.Type);
            }
            base.RegisterParent(parentElement);            
        }

        /// <summary>
        /// Unregister a parent from this element.
        /// </summary>
        /// <param name="parentElement">The parent element.</param>
        public override void UnregisterParent(DSI.IElementSuperUser parentElement)
        {
            DS.IElement parentIElement = parentElement as DS.IElement;
            switch (parentElement.Type)
            {
                case DS.EElementType.HILCommunicationTask:
                    m_HILCommunicationTask.Remove(parentIElement);
                    break;
                // The ECU is removed from m_ECU by the base call, mirroring RegisterParent.
                case DS.EElementType.ECU:
                    break;
                default:
                    throw new DS.IncorrectElementTypeException(parentElement.Id, parentElement.Type);
            }
            base.UnregisterParent(parentElement);
        } 
        #endregion Element
    }
}
