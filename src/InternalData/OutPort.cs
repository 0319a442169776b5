using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using DS = torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using DSI = torneTec.FlexRayMM.DataManager.InternalData.Interfaces;

namespace torneTec.FlexRayMM.DataManager.InternalData
{
    /// <summary>
    /// Port element class.
    /// </summary>
    [Serializable]
    internal class OutPort : Element
    {
        #region Fields

        /// <summary>
        /// Only m_ECU and m_CommunicationController are written by GetObjectData. The three child
        /// lists below are not serialized.
        /// </summary>
        protected IList<DS.IElement> m_ECU;
        protected IList<DS.IElement> m_CommunicationController;

        protected IList<DS.IElement> m_ECUFrame;
        protected IList<DS.IElement> m_ECULPDU;
        protected IList<DS.IElement> m_ECUSignalInstance;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="OutPort"/> class.
        /// </summary>
        /// <param name="id">The ID of the port.</param>
        /// <param name="sendMessage">The delegate to send messages.</param>
        public OutPort(string id, SendMessage sendMessage)
            : base(id, sendMessage)
        {
            // Set here because the base constructor receives only id and sendMessage. Every type
            // switch in this class depends on this value.
            m_Type = DS.EElementType.OutPort;
            m_ECU = new List<DS.IElement>();
            m_CommunicationController = new List<DS.IElement>();
            m_ECUFrame = new List<DS.IElement>();
            m_ECULPDU = new List<DS.IElement>();
            m_ECUSignalInstance = new List<DS.IElement>();

            CreateParameters();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OutPort"/> class.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context of the serialization.</param>
        public OutPort(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Any failure while reading the stored lists, such as a missing entry or a wrong type,
            // surfaces as a plain SerializationException without the original exception.
            try
            {
                m_ECU = (IList<DS.IElement>)info.GetValue("m_ECU", typeof(IList<DS.IElement>));
                m_CommunicationController = (IList<DS.IElement>)info.GetValue("m_CommunicationController", typeof(IList<DS.IElement>));
                // Child lists are not part of the stream, so they start empty after
                // deserialization.
                m_ECUFrame = new List<DS.IElement>();
                m_ECULPDU = new List<DS.IElement>();
                m_ECUSignalInstance = new List<DS.IElement>();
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
            // Only the two serialized parent lists are relinked here. After deserialization the
            // child lists are still empty at this point.
            base.RebuildInterconnections(sendMessage);

            AddListToParents(m_ECU);
            AddListToParents(m_CommunicationController);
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
            // These keys must match the names read in the deserialization constructor. Renaming
            // one on either side makes stored data unreadable.
            info.AddValue("m_ECU", m_ECU);
            info.AddValue("m_CommunicationController", m_CommunicationController);

            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Returns the child elements with the specified child type.
        /// </summary>
        /// <param name="childType">The child type.</param>
        /// <returns>List of all child elements.</returns>
        public override IList<DS.IElement> GetChilds(DS.EElementType childType)
        {
            // HIL child types are accepted but not tracked in this class, so callers get null
            // rather than an empty list. Any other type throws.
            switch (childType)
            {
                case DS.EElementType.ECUFrame:
                    return m_ECUFrame;
                case DS.EElementType.ECULPDU:
                    return m_ECULPDU;
                case DS.EElementType.ECUSignalInstance:
                    return m_ECUSignalInstance;
                case DS.EElementType.HILFrame:
                case DS.EElementType.HILSignalInstance:
                case DS.EElementType.HILLPDU:
                    return null;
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
            // HILCommunicationTask parents are not tracked and return null. Channel is accepted by
            // RegisterParent but is not stored, so asking for Channel parents here throws.
            switch (parentType)
            {
                case DS.EElementType.CommunicationController:
                    return m_CommunicationController;

                case DS.EElementType.ECU:
                    return m_ECU;
                case DS.EElementType.HILCommunicationTask:
                    return null;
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
            // The base call below runs only after the type check has passed. An unknown type
            // therefore throws before anything changes, both here and in the base.
            switch (childElement.Type)
            {
                case DS.EElementType.ECUFrame:
                    m_ECUFrame.Add(childIElement);
                    break;
                case DS.EElementType.ECULPDU:
                    m_ECULPDU.Add(childIElement);
                    break;
                case DS.EElementType.ECUSignalInstance:
                    m_ECUSignalInstance.Add(childIElement);
                    break;
                // HIL children are accepted without being stored locally, but they still reach
                // base.RegisterChild.
                case DS.EElementType.HILFrame:
                case DS.EElementType.HILSignalInstance:
                case DS.EElementType.HILLPDU:
                    break;

                default:
                    throw new DS.IncorrectElementTypeException(childElement.Id, childElement.Type);
            }
            base.RegisterChild(childElement);
        }

        /// <summary>
        /// Unregister a child from this element.
        /// </summary>
        /// <param name="childElement">The child element.</param>
        public override void UnregisterChild(DSI.IElementSuperUser childElement)
        {
            DS.IElement childIElement = childElement as DS.IElement;
            // Removing a child that was never added has no effect on these lists.
            switch (childElement.Type)
            {
                case DS.EElementType.ECUFrame:
                    m_ECUFrame.Remove(childIElement);
                    break;
                case DS.EElementType.ECULPDU:
                    m_ECULPDU.Remove(childIElement);
                    break;
                case DS.EElementType.ECUSignalInstance:
                    m_ECUSignalInstance.Remove(childIElement);
                    break;
                case DS.EElementType.HILFrame:
                case DS.EElementType.HILSignalInstance:
                case DS.EElementType.HILLPDU:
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
            // CommunicationController and ECU go into the serialized lists. HILCommunicationTask
            // and Channel are accepted but are only passed to the base.
            switch (parentElement.Type)
            {
                case DS.EElementType.CommunicationController:
                    m_CommunicationController.Add(parentIElement);
                    break;

                case DS.EElementType.ECU:
                    m_ECU.Add(parentIElement);
                    break;
                case DS.EElementType.HILCommunicationTask:
                case DS.EElementType.Channel:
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
            // Must accept the same types as RegisterParent, or unlinking a parent that was
            // registered successfully would throw.
            switch (parentElement.Type)
            {
                case DS.EElementType.CommunicationController:
                    m_CommunicationController.Remove(parentIElement);
                    break;

                case DS.EElementType.ECU:
                    m_ECU.Remove(parentIElement);
                    break;
                case DS.EElementType.HILCommunicationTask:
                case DS.EElementType.Channel:
                    break;
                default:
                    throw new DS.IncorrectElementTypeException(parentElement.Id, parentElement.Type);
            }
            base.UnregisterParent(parentElement);
        } 
        #endregion Element
    }
}
