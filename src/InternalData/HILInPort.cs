/*
 * Models an input port on the HIL side that extends InPort with nine typed parameters and four
 * relation lists: HIL communication tasks as parents, and HIL frames, signal instances and LPDUs
 * as children. New ports build default parameters in CreateParameters. A deserialized port reads
 * its lists and raw parameter values back, builds the same defaults, then overwrites each value
 * whose key is present and not null. After loading, RebuildInterconnections pushes the lists back
 * into the element graph. Register and unregister calls store HIL relations here and then pass the
 * element on to InPort, which stores ECU parents itself and accepts the HIL types without storing
 * them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using System.Globalization;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.InternalData
{
	/// <summary>
	/// Class for HIL Port object.
	/// </summary>
	[Serializable]
	internal class HILInPort : InPort
	{
        /// <summary>
        /// Instance to keep the parameter EcuPortId.
        /// </summary>
        private IParameter m_ECUPortId;
        /// <summary>
        /// Instance to keep the parameter EcuPortRef.
        /// </summary>
        private IParameter m_ECUPortRef;
        /// <summary>
        /// Instance to keep the parameter EcuId.
        /// </summary>
        private IParameter m_ECUId;
        /// <summary>
        /// Instance to keep the parameter EcuRef.
        /// </summary>
        private IParameter m_ECURef;
        /// <summary>
        /// Instance to keep the parameter IsSimulated.
        /// </summary>
        private IParameter m_IsSimulated;
        /// <summary>
        /// Instance to keep the parameter IsMonitored.
        /// </summary>
        private IParameter m_IsMonitored;
        /// <summary>
        /// Instance to keep the parameter SLBlockGeneration.
        /// </summary>
        private IParameter m_SLBlockGeneration;
        /// <summary>
        /// Instance to keep the parameter ReadStatusPort.
        /// </summary>
        private IParameter m_ReadStatusPort;
        /// <summary>
        /// Instance to keep the parameter CCMembership.
        /// </summary>
        private IParameter m_CCMembership;
        /// <summary>
        /// Private list to keep HIL frames the port is related to.
        /// </summary>
        private IList<IElement> m_HILFrame;
        /// <summary>
        /// Private list to keep HIL signalInstances the port is related to.
        /// </summary>
        private IList<IElement> m_HILSignalInstance;
        /// <summary>
        /// Private list to keep HIL LPDUs the port is related to.
        /// </summary>
        private IList<IElement> m_HILLPDU;
        /// <summary>
        /// Private list to keep HIL communication tasks the object is
        /// related to.
        /// </summary>
        private IList<IElement> m_HILCommunicationTask;
        /// <summary>
        /// Protected field to keep the parameter TaskChainCounterValue.
        /// </summary>
        protected IParameter m_TaskChainCounterValue;
        /// <summary>
        /// Private field to keep the parameter RXPayloadLengthPort.
        /// </summary>
        private IParameter m_RXPayloadLengthPort;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="id">Id of the HILPort.</param>
        /// <param name="sendMessage">Alias for "SendMessage" delegate.</param>
        public HILInPort(string id, SendMessage sendMessage)
            : base(id, sendMessage)
        {
            // Replaces the InPort type that the base constructor has just set, so this element
            // reports itself as HILInPort.
            m_Type = EElementType.HILInPort;
            // Capacity 1 is only an initial size; the list still grows if more communication tasks
            // register.
            m_HILCommunicationTask = new List<IElement>(1);
            m_HILFrame = new List<IElement>();
            m_HILSignalInstance = new List<IElement>();
            m_HILLPDU = new List<IElement>();
            // Runs after the base constructor because it reads m_SendMessage and adds to
            // m_ParametersCollection, both inherited fields rather than ones declared here.
            CreateParameters();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="info">Serialized info.</param>
        /// <param name="context">Streaming context.</param>
        public HILInPort(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Any failure while reading or converting a stored value is turned into a
            // SerializationException with no inner exception, so callers see only the
            // serialization failure and not its cause.
            try
            {
                // These three keys are read unconditionally, so stored data lacking any of them
                // makes GetValue throw, which ends in the SerializationException below.
                m_HILCommunicationTask = (IList<IElement>)
                    info.GetValue("m_HILCommunicationTask",
                      typeof(IList<IElement>));
                m_HILFrame = (IList<IElement>)info.GetValue("m_HILFrame",
                  typeof(IList<IElement>));
                m_HILSignalInstance = (IList<IElement>)info.GetValue(
                  "m_HILSignalInstance", typeof(IList<IElement>));

                object value;
                // m_HILLPDU is optional: its presence is checked in m_DeserializedParametes rather
                // than by calling GetValue, which throws for a missing name, and stored data
                // without it gets an empty list.
                if(m_DeserializedParametes.TryGetValue("m_HILLPDU", out value))
                {
                    m_HILLPDU = (IList<IElement>)info.GetValue("m_HILLPDU",
                       typeof(IList<IElement>));
                }
                else
                {
                    m_HILLPDU = new List<IElement>();
                }
                
                // Builds every parameter with its initial value before the lookups below; the
                // assignments that follow dereference these fields, so moving this call later
                // would make loading fail.
                CreateParameters();
                // A fixed en-US culture makes the conversions of stored values independent of the
                // current culture of the machine that loads them.
                IFormatProvider culture = CultureInfo.GetCultureInfo("en-US");
                if ((m_DeserializedParametes.TryGetValue("m_ECUPortId", out value)) &&
                   (null != value))
                {
                    // Each parameter is overwritten only when its key exists and holds a non-null
                    // value; otherwise the value from CreateParameters stays, e.g. ECUPortId
                    // remains the empty string.
                    m_ECUPortId.Value = Convert.ToString(value, culture);
                }
                if ((m_DeserializedParametes.TryGetValue("m_ECUId", out value)) &&
                  (null != value))
                {
                    m_ECUId.Value = Convert.ToString(value, culture); ;
                }
                if ((m_DeserializedParametes.TryGetValue("m_IsSimulated", out value)) &&
                   (null != value))
                {
                    m_IsSimulated.Value = Convert.ToBoolean(value, culture); ;
                }
                if ((m_DeserializedParametes.TryGetValue("m_IsMonitored", out value)) &&
                   (null != value))
                {
                    m_IsMonitored.Value = Convert.ToBoolean(value, culture); ;
                }
                if ((m_DeserializedParametes.TryGetValue("m_SLBlockGeneration", out value)) &&
                   (null != value))
                {
                    m_SLBlockGeneration.Value = Convert.ToBoolean(value, culture); ;
                }
                // The RW keys carry the Configurable flag, which is set through a cast to the
                // concrete Parameter type; if the key is absent the flag keeps whatever
                // CreateParameters gave it.
                if ((m_DeserializedParametes.TryGetValue("m_SLBlockGenerationRW", out value)) &&
                   (null != value))
                {
                    ((Parameter)m_SLBlockGeneration).Configurable = Convert.ToBoolean(value, culture);
                }
                if ((m_DeserializedParametes.TryGetValue("m_ReadStatusPort", out value)) &&
                   (null != value))
                {
                    m_ReadStatusPort.Value = Convert.ToBoolean(value, culture); ;
                }
                if ((m_DeserializedParametes.TryGetValue("m_ReadStatusPortRW", out value)) &&
                   (null != value))
                {
                    ((Parameter)m_ReadStatusPort).Configurable = Convert.ToBoolean(value, culture);
                }
                if ((m_DeserializedParametes.TryGetValue("m_TaskChainCounterValue", out value)) &&
                   (null != value))
                {
                    m_TaskChainCounterValue.Value = Convert.ToInt32(value, culture);
                }
                // CCMembership differs from the other parameters: a key present with a null value
                // is not ignored but sets 0x1, the same 1 that CreateParameters passes; a missing
                // key leaves the parameter as CreateParameters built it.
                if(m_DeserializedParametes.TryGetValue("m_CCMembership", out value))
                {
                    if(null != value)
                    {
                        m_CCMembership.Value = Convert.ToInt32(value, culture);
                    }
                    else
                    {
                        m_CCMembership.Value = 0x1;
                    }
                }
                // RXPayloadLengthPort is built with null as its initial value, so stored data
                // without this key leaves it as built rather than false.
                if ((m_DeserializedParametes.TryGetValue("m_RXPayloadLengthPort", out value)) &&
                   (null != value))
                {
                    m_RXPayloadLengthPort.Value = Convert.ToBoolean(value, culture); ;
                }
                if ((m_DeserializedParametes.TryGetValue("m_RXPayloadLengthPortRW", out value)) &&
                   (null != value))
                {
                    ((Parameter)m_RXPayloadLengthPort).Configurable = Convert.ToBoolean(value, culture);
                }
			}
			catch
			{
                throw new SerializationException();
			}
        }

        /// <summary>
        /// Overrides abstract method.
        /// </summary>
        /// <param name="sendMessage">Alias for "SendMessage" delegate.</param>
        public override void RebuildInterconnections(SendMessage sendMessage)
        {
            // The base call comes first, so InPort relinks ECU and communication controller
            // parents before the HIL lists are added.
            base.RebuildInterconnections(sendMessage);
            // Communication tasks go back as parents and frames, signal instances and LPDUs as
            // children, matching how RegisterParent and RegisterChild file them.
            AddListToParents(m_HILCommunicationTask);
            AddListToChilds(m_HILFrame);
            AddListToChilds(m_HILSignalInstance);
            AddListToChilds(m_HILLPDU);
        }

        /// <summary>
        /// Creates the normal parameters (parameters of the "Parameter"
        /// type in contrary to the matrix parameters of the
        /// "MatrixParameters" type.
        /// </summary>
        protected void CreateParameters()
        {
            // Each parameter is created with its id, value type and initial value and added to
            // m_ParametersCollection under that id; the field keeps a direct reference for the
            // typed access used in serialization.
            m_ECUPortId = new Parameter("ECUPortId", typeof(string), "",
              false, m_SendMessage);
            m_ParametersCollection.Add(m_ECUPortId.Id, m_ECUPortId);

            // The two Ref parameters hold element references and start as null.
            m_ECUPortRef = new Parameter("ECUPortRef", typeof(IElement), null,
              false, m_SendMessage);
            m_ParametersCollection.Add(m_ECUPortRef.Id, m_ECUPortRef);          

            m_ECUId = new Parameter("ECUId", typeof(string), "",
              false, m_SendMessage);
            m_ParametersCollection.Add(m_ECUId.Id, m_ECUId);

            m_ECURef = new Parameter("ECURef", typeof(IElement), null,
              false, m_SendMessage);
            m_ParametersCollection.Add(m_ECURef.Id, m_ECURef);

            m_IsSimulated = new Parameter("IsSimulated", typeof(bool), false,
              false, m_SendMessage);
            m_ParametersCollection.Add(m_IsSimulated.Id, m_IsSimulated);

            m_IsMonitored = new Parameter("IsMonitored", typeof(bool), false,
              false, m_SendMessage);
            m_ParametersCollection.Add(m_IsMonitored.Id, m_IsMonitored);

            // SLBlockGeneration and ReadStatusPort are the only two built here with true as the
            // fourth argument; both, like RXPayloadLengthPort, also have their Configurable flag
            // saved and restored.
            m_SLBlockGeneration = new Parameter("SLBlockGeneration", typeof(bool),
              false, true, m_SendMessage);
            m_ParametersCollection.Add(m_SLBlockGeneration.Id, m_SLBlockGeneration);

            m_ReadStatusPort = new Parameter("ReadStatusPort", typeof(bool),
              false, true, m_SendMessage);
            m_ParametersCollection.Add(m_ReadStatusPort.Id, m_ReadStatusPort);

            // Starts at -1; the deserialization constructor restores a stored number through
            // Convert.ToInt32.
            m_TaskChainCounterValue = new Parameter("TaskChainCounterValue",
              typeof(int), -1, false, m_SendMessage);
            m_ParametersCollection.Add(m_TaskChainCounterValue.Id,
              m_TaskChainCounterValue);

            m_CCMembership = new Parameter("CCMembership", typeof(int), 1,
              false, m_SendMessage);
            m_ParametersCollection.Add(m_CCMembership.Id, m_CCMembership);

            // Unlike the other bool parameters, this one starts with null rather than false.
            m_RXPayloadLengthPort = new Parameter("RXPayloadLengthPort",
              typeof(bool), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_RXPayloadLengthPort.Id,
              m_RXPayloadLengthPort);
        }

        /// <summary>
        /// Overrides abstract method.
        /// </summary>
        /// <param name="info">Serialized info.</param>
        /// <param name="context">Streaming context.</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info,
          StreamingContext context)
        {
            // Each key written here must match the name read in the deserialization constructor;
            // renaming one side alone drops that value on load or, for the three required lists,
            // makes loading fail.
            info.AddValue("m_HILCommunicationTask", m_HILCommunicationTask);
            info.AddValue("m_HILFrame", m_HILFrame);
            info.AddValue("m_HILSignalInstance", m_HILSignalInstance);
            info.AddValue("m_HILLPDU", m_HILLPDU);
            // Only the id strings are written; ECUPortRef and ECURef are not, so a deserialized
            // port has them as CreateParameters built them, with null values.
            info.AddValue("m_ECUPortId", m_ECUPortId.Value);            
            info.AddValue("m_ECUId", m_ECUId.Value);            
            info.AddValue("m_IsSimulated", m_IsSimulated.Value);
            info.AddValue("m_IsMonitored", m_IsMonitored.Value);
            info.AddValue("m_SLBlockGeneration", m_SLBlockGeneration.Value);
            // The RW entries store the Configurable flag next to the value, because the
            // constructor restores the two separately.
            info.AddValue("m_SLBlockGenerationRW", m_SLBlockGeneration.Configurable);
            info.AddValue("m_ReadStatusPort", m_ReadStatusPort.Value);
            info.AddValue("m_ReadStatusPortRW", m_ReadStatusPort.Configurable);
            info.AddValue("m_TaskChainCounterValue", m_TaskChainCounterValue.Value);
            info.AddValue("m_CCMembership", m_CCMembership.Value);
            info.AddValue("m_RXPayloadLengthPort", m_RXPayloadLengthPort.Value);
            info.AddValue("m_RXPayloadLengthPortRW", m_RXPayloadLengthPort.Configurable);
            // The base call adds InPort's m_ECU and m_CommunicationController lists to the same
            // info.
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Overrides abstract method.
        /// </summary>
        public override IList<IElement> GetChilds(EElementType childType)
        {
            // Returns the stored list itself, not a copy, so a caller that changes it changes this
            // port's relations.
            switch (childType)
            {
                case EElementType.HILFrame:
                    return m_HILFrame;
                case EElementType.HILSignalInstance:
                    return m_HILSignalInstance;
                case EElementType.HILLPDU:
                    return m_HILLPDU;
                default:
                    // InPort returns null for HIL child types and lists for ECU child types; this
                    // override throws for every type except the three HIL ones.
                    throw new IncorrectElementTypeException(childType); ;
            }
        }

        /// <summary>
        /// Overrides abstract method.
        /// </summary>
        public override IList<IElement> GetParents(EElementType parentType)
        {
            // Parents are limited to HIL communication tasks and ECUs; communication controllers
            // and channels, which InPort accepts, throw here.
            switch (parentType)
            {
                case EElementType.HILCommunicationTask:
                    return m_HILCommunicationTask;
                // ECUs live in InPort's m_ECU, which InPort's RegisterParent fills.
                case EElementType.ECU:
                    return m_ECU;
                default:
                    throw new IncorrectElementTypeException(parentType);
            }
        }

        /// <summary>
        /// Overrides abstract method.
        /// </summary>
        public override void RegisterChild(IElementSuperUser childElement)
        {
            IElement child = childElement as IElement;
            switch (childElement.Type)
            {
                case EElementType.HILFrame:
                    // This method makes no duplicate check, so registering the same child twice
                    // stores it twice.
                    m_HILFrame.Add(child);
                    break;
                case EElementType.HILSignalInstance:
                    m_HILSignalInstance.Add(child);
                    break;
                case EElementType.HILLPDU:
                    m_HILLPDU.Add(child);
                    break;
                default:
                    throw new IncorrectElementTypeException(childElement.Id,
                      childElement.Type);
            }
            // InPort's RegisterChild accepts the three HIL types without storing them, so the
            // child is stored once, here; ECU child types never reach it because the switch above
            // throws first.
            base.RegisterChild(childElement);
        }

        /// <summary>
        /// Overrides abstract method.
        /// </summary>
        public override void UnregisterChild(IElementSuperUser childElement)
        {
            IElement child = childElement as IElement;
            switch (childElement.Type)
            {
                case EElementType.HILFrame:
                    // Removing a child that was never registered leaves the list unchanged, since
                    // Remove then returns false.
                    m_HILFrame.Remove(child);
                    break;
                case EElementType.HILSignalInstance:
                    m_HILSignalInstance.Remove(child);
                    break;
                case EElementType.HILLPDU:
                    m_HILLPDU.Remove(child);
                    break;
                default:
                    throw new IncorrectElementTypeException(childElement.Id,
                      childElement.Type);
            }
            base.UnregisterChild(childElement);
        }

        /// <summary>
        /// Overrides abstract method.
        /// </summary>
        public override void RegisterParent(IElementSuperUser parentElement)
        {
            IElement parent = parentElement as IElement;
            switch (parentElement.Type)
            {
                // ECU parents are not stored here; the base call below adds them to m_ECU.
                case EElementType.ECU:
                    break;
                case EElementType.HILCommunicationTask:
                    m_HILCommunicationTask.Add(parent);
                    break;
                default:
                    throw new IncorrectElementTypeException(parentElement.Id,
                      parentElement.Type);
            }
            // Parents of other types, such as communication controllers, throw before this call,
            // so they never reach InPort's lists.
            base.RegisterParent(parentElement);
        }

        /// <summary>
        /// Overrides abstract method.
        /// </summary>
        public override void UnregisterParent(IElementSuperUser parentElement)
        {
            IElement parent = parentElement as IElement;
            switch (parentElement.Type)
            {
                // Mirrors RegisterParent: InPort's UnregisterParent removes the ECU from m_ECU.
                case EElementType.ECU:
                    break;
                case EElementType.HILCommunicationTask:
                    m_HILCommunicationTask.Remove(parent);
                    break;
                default:
                    throw new IncorrectElementTypeException(parentElement.Id,
                      parentElement.Type);
            }
            base.UnregisterParent(parentElement);
        }                              
	}
}
