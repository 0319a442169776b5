/*
 * Models an ECU input port element that records its parents (ECUs and communication controllers)
 * and its children (ECU frames, LPDUs and signal instances) in separate lists chosen by the
 * element's type. Only the two parent lists are serialized; the three child lists start empty
 * after loading, and RebuildInterconnections pushes only the parents back to the base element.
 * Register and unregister calls file or drop the element in the matching list and then pass it on
 * to the base class. HIL types and channels are accepted without being stored, so subclasses such
 * as HILInPort can handle them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.InternalData
{
	/// <summary>
	/// Class for ecu port object.
	/// </summary>
	[Serializable]
    internal class InPort : Element
	{
        /// <summary>
        /// Protected list to keep ECUs the object is related to.
        /// </summary>
        protected IList<IElement> m_ECU;
        /// <summary>
        /// Protected list to keep communication controllers the object is
        /// related to.
        /// </summary>
        protected IList<IElement> m_CommunicationController;
        /// <summary>
        /// Protected list to keep ECU frames the object is related to.
        /// </summary>
        protected IList<IElement> m_ECUFrame;
        /// <summary>
        /// Protected list to keep ECU LPDUs the object is related to.
        /// </summary>
        protected IList<IElement> m_ECULPDU;
        /// <summary>
        /// Protected list to keep ECU signal instances the object is related
        /// to.
        /// </summary>
        protected IList<IElement> m_ECUSignalInstance;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="id">Id of the InPort.</param>
        /// <param name="sendMessage">Alias for "SendMessage" delegate.</param>
        public InPort(string id, SendMessage sendMessage)
            : base(id, sendMessage)
        {
            // Subclasses overwrite this value after the base constructor returns, as HILInPort
            // does.
            m_Type = EElementType.InPort;
            m_ECU = new List<IElement>(1);
            m_CommunicationController = new List<IElement>(1);
            m_ECUFrame = new List<IElement>();
            m_ECULPDU = new List<IElement>();
            m_ECUSignalInstance = new List<IElement>();
            // CreateParameters is not defined in this class, so the inherited one runs here;
            // HILInPort's method of the same name is not an override, which is why HILInPort calls
            // it itself.
            CreateParameters();
        }
        
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="info">Serialized info.</param>
        /// <param name="context">Streaming context.</param>
        public InPort(SerializationInfo info, StreamingContext context)
            : base(info, context)
		{
            try
            {
                // Only the two parent lists are read; a missing key makes GetValue throw, which
                // surfaces as a SerializationException.
                m_ECU = (IList<IElement>)
                    info.GetValue("m_ECU", typeof(IList<IElement>));
                m_CommunicationController = (IList<IElement>)
                    info.GetValue("m_CommunicationController",
                      typeof(IList<IElement>));
                // GetObjectData does not store the child lists, so they start empty and are
                // refilled through RegisterChild.
                m_ECUFrame = new List<IElement>();
                m_ECULPDU = new List<IElement>();
                m_ECUSignalInstance = new List<IElement>();
            }
            catch
            {
                // Any failure is reported as a plain SerializationException, and the original
                // cause is dropped.
                throw new SerializationException();                
            }
		}

        /// <summary>
        /// Overrides abstract method.
        /// </summary>
        /// <param name="sendMessage">Alias for "SendMessage" delegate.</param>
        public override void RebuildInterconnections(SendMessage sendMessage)
        {
            // Only the parent lists are relinked, because the child lists are empty after
            // deserialization.
            base.RebuildInterconnections(sendMessage);
            AddListToParents(m_ECU);
            AddListToParents(m_CommunicationController);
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
            // The keys must match those read in the deserialization constructor; the child lists
            // are not written.
            info.AddValue("m_ECU", m_ECU);
            info.AddValue("m_CommunicationController", m_CommunicationController);
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Overrides abstract method.
        /// </summary>
        public override IList<IElement> GetChilds(EElementType childType)
        {
            switch (childType)
            {
                case EElementType.ECUFrame:
                    return m_ECUFrame;
                case EElementType.ECULPDU:
                    return m_ECULPDU;
                // HIL child types return null instead of throwing, so callers asking an ECU port
                // for HIL children must handle a null list.
                case EElementType.HILSignalInstance:
                    return null;
                case EElementType.HILFrame:
                    return null;
                case EElementType.HILLPDU:
                    return null;
                case EElementType.ECUSignalInstance:
                    return m_ECUSignalInstance;
                // Any other type, e.g. a channel, throws IncorrectElementTypeException.
                default:
                    throw new IncorrectElementTypeException(childType);
            }
        }

        /// <summary>
        /// Overrides abstract method.
        /// </summary>
        public override IList<IElement> GetParents(EElementType parentType)
        {
            switch (parentType)
            {
                case EElementType.CommunicationController:
                    return m_CommunicationController;
                case EElementType.ECU:
                    return m_ECU;
                // These two return null, while unknown types throw.
                case EElementType.HILCommunicationTask:
                case EElementType.Channel:
                    return null;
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
                case EElementType.ECUFrame:
                    m_ECUFrame.Add(child);
                    break;
                case EElementType.ECULPDU:
                    m_ECULPDU.Add(child);
                    break;
                case EElementType.ECUSignalInstance:
                    m_ECUSignalInstance.Add(child);
                    break;
                // HIL child types are accepted but not stored; this lets HILInPort keep them in
                // its own lists and then call this method without an exception.
                case EElementType.HILFrame:
                case EElementType.HILSignalInstance:
                case EElementType.HILLPDU:
                    break;
                default:
                    throw new IncorrectElementTypeException(childElement.Id, childElement.Type);
            }
            // Each accepted child, stored here or not, is passed on to the base class
            // registration.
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
                case EElementType.ECUFrame:
                    m_ECUFrame.Remove(child);
                    break;
                case EElementType.ECULPDU:
                    m_ECULPDU.Remove(child);
                    break;
                case EElementType.ECUSignalInstance:
                    m_ECUSignalInstance.Remove(child);
                    break;
                case EElementType.HILFrame:
                case EElementType.HILSignalInstance:
                case EElementType.HILLPDU:
                    break;
                default:
                    throw new IncorrectElementTypeException(childElement.Id, childElement.Type);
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
                case EElementType.CommunicationController:
                    m_CommunicationController.Add(parent);
                    break;
                case EElementType.ECU:
                    m_ECU.Add(parent);
                    break;
                // HIL communication tasks and channels are accepted without being stored, matching
                // GetParents, which returns null for them.
                case EElementType.HILCommunicationTask:
                case EElementType.Channel:
                    break;
                default:
                    throw new IncorrectElementTypeException(parentElement.Id, parentElement.Type);
            }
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
                case EElementType.CommunicationController:
                    m_CommunicationController.Remove(parent);
                    break;
                case EElementType.ECU:
                    m_ECU.Remove(parent);
                    break;
                case EElementType.HILCommunicationTask:
                case EElementType.Channel:
                    break;
                default:
                    throw new IncorrectElementTypeException(parentElement.Id, parentElement.Type);
            }
            base.UnregisterParent(parentElement);
        }
	}
}
