namespace torneTec.FlexRayMM.DataManager.InternalData
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Security.Permissions;
    using torneTec.FlexRayMM.DataManager.Interfaces;
    using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
    using torneTec.FlexRayMM.MessageManager.Interfaces;
    using torneTec.FlexRayMM.ProjectManager.Interfaces;
    using ElementDoesNotExistException=torneTec.FlexRayMM.DataManager.Interfaces.ElementDoesNotExistException;
    using SerializationInfo=System.Runtime.Serialization.SerializationInfo;
    using StreamingContext=System.Runtime.Serialization.StreamingContext;

    /// <summary>
    /// Holds every element of one data project, keyed by id, together with a single root. The
    /// element types allowed beyond the common FlexRay ones depend on the EDataStructureType chosen
    /// at construction.
    /// </summary>
    [Serializable]
    internal class DataStructure : IDataStructureSuperUser, IDataStructure, ISerializable
    {
        #region Serializable Fields
        /// <summary>
        /// Each key is the Id of the element stored under it. The root is an entry as well, so
        /// lookups, GetElements and Clear all see it.
        /// </summary>
        protected IDictionary<string, IElement> m_ElementCollection;
        protected SendMessage m_SendMessage;
        protected IElementSuperUser m_Root;
        protected EDataStructureType m_DataStructureType;
        #endregion

        #region Constructors

        /// <summary>
        /// <see cref="DataStructure"/> represents the Class of the Data Structure of a Data Project
        /// </summary>
        /// <param name="dataStructure">The "Type" of the Data Structure.</param>
        public DataStructure(EDataStructureType dataStructure, SendMessage sendMessage)
        {
            m_SendMessage = sendMessage;
            m_DataStructureType = dataStructure;
            m_ElementCollection = new Dictionary<string, IElement>();

            // The root gets a fresh GUID as its id. Because it is registered in the collection,
            // CreateElement with that same id throws ElementAlreadyExistsException.
            m_Root = new Root(Guid.NewGuid().ToString(), m_SendMessage);
            m_ElementCollection.Add(m_Root.Id, m_Root);
        }
        #endregion

        #region IDataStructureSuperUser Members

        /// <summary>
        /// Recreates all object references based on the Ids.
        /// </summary>
        /// <param name="sendMessage">The Function the Element should us to publisch messages.</param>
        public void RebuildStructureAndUpdate(SendMessage sendMessage)
        {
            // The serialization constructor never restores m_SendMessage, so after loading, this
            // method must run before CreateElement. Otherwise new elements are built with a null
            // message function.
            m_SendMessage = sendMessage;
            foreach (Element e in m_ElementCollection.Values)
            {
                // The cast to Element means every stored value, including the root, must derive
                // from Element, or this loop throws InvalidCastException.
                e.RebuildInterconnections(m_SendMessage);
            }
        }
        #endregion
        #region ISerializable Members
        /// <summary>
        /// standard constructor for serializing process
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public DataStructure(SerializationInfo info, StreamingContext context)
        {
            m_DataStructureType = (EDataStructureType) info.GetValue("m_DataStructureType", typeof(EDataStructureType));
            m_ElementCollection =
                (IDictionary<string, IElement>) info.GetValue("m_ElementCollection", typeof(IDictionary<string, IElement>));
            // With BinaryFormatter, a Dictionary is filled only in its deserialization callback.
            // That is why nothing here reads the collection, and why links are rebuilt later in
            // RebuildStructureAndUpdate. Object identity is kept within one graph, so m_Root ends
            // up as the same instance as the root entry in the collection.
            m_Root = (IElementSuperUser) info.GetValue("m_Root", typeof(IElementSuperUser));
        }

        /// <summary>
        /// standard visitor pattern implementation for type specific deserialization
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // These key names must match the ones read in the serialization constructor. Renaming
            // one breaks loading of data already saved. m_SendMessage is not written and has to be
            // supplied again through RebuildStructureAndUpdate.
            info.AddValue("m_DataStructureType", this.m_DataStructureType);
            info.AddValue("m_ElementCollection", this.m_ElementCollection);
            info.AddValue("m_Root", this.m_Root);
        }
        #endregion

        #region Member Methods for IDataStructureSuperUser

        /// <summary>
        /// <see cref="CreateElement"/> creates an Element within the dataStructure. 
        /// </summary>
        /// <param name="elementId">The Name (Id) of the Element.</param>
        /// <param name="elementType">The Type of the given <see cref="Element"/>.</param>
        /// <returns>Returns the created <see cref="Element"/> successfully or throws an <see cref="IncorrectElementTypeException"/> or an <see cref="ElementAlreadyExistsException"/>.</returns>
        public IElementSuperUser CreateElement(string elementId, EElementType elementType)
        {
            // The duplicate check comes before construction, so no element object is built for an
            // id that is already taken. A null id makes ContainsKey throw ArgumentNullException.
            if (m_ElementCollection.ContainsKey(elementId))
            {
                throw new ElementAlreadyExistsException(elementId);
            }

            // common FlexRay Elements
            IElementSuperUser element = null;
            // The common types are accepted in every kind of data structure. This switch has no
            // default, so an unlisted type leaves element null and falls through to the
            // model-specific checks.
            switch (elementType)
            {
                case EElementType.Cluster:
                    element = new Cluster(elementId, m_SendMessage);
                    break;
                case EElementType.ECU:
                    element = new ECU(elementId, m_SendMessage);
                    break;
                case EElementType.CommunicationController:
                    element = new CommunicationController(elementId, m_SendMessage);
                    break;
                case EElementType.Channel:
                    element = new Channel(elementId, m_SendMessage);
                    break;
                case EElementType.InPort:
                    element = new InPort(elementId, m_SendMessage);
                    break;
                case EElementType.OutPort:
                    element = new OutPort(elementId, m_SendMessage);
                    break;
            }

            // torneTec node : additional Model Specific Elements
            if (element == null)
            {
                // This switch is consulted only when no common type matched. Types that belong to
                // the other model throw IncorrectElementTypeException here.
                if (m_DataStructureType == EDataStructureType.torneTecNode)
                {
                    switch (elementType)
                    {
                        case EElementType.HILApplicationTask:
                            element = new HILApplicationTask(elementId, m_SendMessage);
                            break;
                        case EElementType.HILCCBuffer:
                            element = new HILCCBuffer(elementId, m_SendMessage);
                            break;
                        case EElementType.HILCommunicationTask:
                            element = new HILCommunicationTask(elementId, m_SendMessage);
                            break;
                        case EElementType.HILGroundStateTask:
                            element = new HILGroundStateTask(elementId, m_SendMessage);
                            break;
                        case EElementType.HILFrame:
                            element = new HILFrame(elementId, m_SendMessage);
                            break;
                        case EElementType.HILInPort:
                            element = new HILInPort(elementId, m_SendMessage);
                            break;
                        case EElementType.HILOutPort:
                            element = new HILOutPort(elementId, m_SendMessage);
                            break;
                        case EElementType.HILSignal:
                            element = new HILSignal(elementId, m_SendMessage);
                            break;
                        case EElementType.HILSignalInstance:
                            element = new HILSignalInstance(elementId, m_SendMessage);
                            break;
                        case EElementType.HILLPDU:
                            element = new HILLPDU(elementId, m_SendMessage);
                            break;
                        default:
                            throw new IncorrectElementTypeException(elementId, elementType);
                    }
                }
            }

            // DiagECU : additional Model Specific Elements
            if (element == null)
            {
                // This is reached only if the torneTec node switch did not apply. Here, too, any
                // unlisted type throws.
                if (m_DataStructureType == EDataStructureType.ECUNetwork)
                {
                    switch (elementType)
                    {
                        case EElementType.ECUDiagnosticAddress:
                            element = new ECUDiagnosticAddress(elementId, m_SendMessage);
                            break;
                        case EElementType.ECUCoding:
                            element = new ECUCoding(elementId, m_SendMessage);
                            break;
                        case EElementType.ECUFrame:
                            element = new ECUFrame(elementId, m_SendMessage);
                            break;
                        case EElementType.ECUSignal:
                            element = new ECUSignal(elementId, m_SendMessage);
                            break;
                        case EElementType.ECUSignalInstance:
                            element = new ECUSignalInstance(elementId, m_SendMessage);
                            break;
                        case EElementType.ECUFrameMultiplexer:
                            element = new ECUFrameMultiplexer(elementId, m_SendMessage);
                            break;
                        case EElementType.ECUSubFrame:
                            element = new ECUSubFrame(elementId, m_SendMessage);
                            break;
                        case EElementType.ECUAbsolutelyScheduledTiming:
                            element = new ECUAbsolutelyScheduledTiming(elementId, m_SendMessage);
                            break;
                        case EElementType.ECULPDU:
                            element = new ECULPDU(elementId, m_SendMessage);
                            break;
                        case EElementType.ECUCompuMethod:
                            element = new ECUCompuMethod(elementId, m_SendMessage);
                            break;
                        case EElementType.ECUCompuScale:
                            element = new ECUCompuScale(elementId, m_SendMessage);
                            break;
                        case EElementType.ECUScaleConstraint:
                            element = new ECUScaleConstraint(elementId, m_SendMessage);
                            break;
                        case EElementType.ECUCyclicTiming:
                            element = new ECUCyclicTiming(elementId, m_SendMessage);
                            break;
                        case EElementType.ECUEventControlledTiming:
                            element = new ECUEventControlledTiming(elementId, m_SendMessage);
                            break;
                        case EElementType.ECURequestControlledTiming:
                            element = new ECURequestControlledTiming(elementId, m_SendMessage);
                            break;
                        default:
                            throw new IncorrectElementTypeException(elementId, elementType);
                    }
                }
            }

            // The element is registered under the id it was created with, which keeps key and Id
            // equal.
            m_ElementCollection.Add(elementId, element);
            return element;
        }

        /// <summary>
        /// <see cref="GetElement(string)"/> returns an Element for a given Id.
        /// </summary>
        /// <param name="elementId">The Id of the Element.</param>
        /// <returns>Returns an <see cref="IElement"/> if the Element exisits,
        /// <see cref="ElementDoesNotExistException"/> if the Element does not exists.</returns>
        public IElement GetElement(string elementId)
        {
            IElement element;
            // Unlike ContainsElement, there is no null guard here. A null id throws
            // ArgumentNullException from the dictionary.
            if (m_ElementCollection.ContainsKey(elementId))
            {
                element = (IElement) m_ElementCollection[elementId];
            }
            else
            {
                throw new ElementDoesNotExistException(elementId);
            }

            return element;
        }

        IElementSuperUser IDataStructureSuperUser.GetElement(string elementId)
        {
            IElementSuperUser element;
            if (m_ElementCollection.ContainsKey(elementId))
            {
                // Every stored element must implement IElementSuperUser for this cast to succeed.
                element = (IElementSuperUser) m_ElementCollection[elementId];
            }
            else
            {
                throw new ElementDoesNotExistException(elementId);
            }

            return element;
        }

        /// <summary>
        /// <see cref="GetRootElement"/> returns the RootElement for the <see cref="DataStructure"/>.
        /// </summary>
        /// <returns>Returns an <see cref="IElement"/>.</returns>
        public IElement GetRootElement()
        {
            return m_Root;
        }

        IElementSuperUser IDataStructureSuperUser.GetRootElement()
        {
            return m_Root;
        }

        /// <summary>
        /// <see cref="GetElements"/> returns a IList of Elements that is filtered Type.
        /// </summary>
        /// <param name="elementType">The Type of the Elements to return.</param>
        /// <returns>Returns an <see cref="IList"/> of <see cref="IElement"/>s.</returns>
        public IList<IElement> GetElements(EElementType elementType)
        {
            // This is a linear scan over all elements. The result is a new list in dictionary
            // enumeration order, so adding to or removing from it does not change the structure.
            IList<IElement> elements = new List<IElement>();

            foreach (IElement o in m_ElementCollection.Values)
            {
                if (o.Type == elementType)
                {
                    elements.Add(o);
                }
            }

            return elements;
        }

        IList<IElementSuperUser> IDataStructureSuperUser.GetElements(EElementType elementType)
        {
            IList<IElementSuperUser> elements = new List<IElementSuperUser>();

            // The foreach casts every value, not only the matching ones, so all elements must
            // implement IElementSuperUser.
            foreach (IElementSuperUser o in m_ElementCollection.Values)
            {
                if (o.Type == elementType)
                {
                    elements.Add(o);
                }
            }

            return elements;
        }

        /// <summary>
        /// <see cref="ConnectElements"/> connect two Elements in the Parent- Child- Method logically.
        /// </summary>
        /// <param name="parentId">The Id of the Parent Element.</param>
        /// <param name="childId">The Id of the Child Element.</param>
        public void ConnectElements(string parentId, string childId)
        {
            // Both ids are checked before anything is registered, so a missing id never leaves a
            // half-made link.
            if (!m_ElementCollection.ContainsKey(parentId))
            {
                throw new ElementDoesNotExistException(parentId);
            }
            if (!m_ElementCollection.ContainsKey(childId))
            {
                throw new ElementDoesNotExistException(childId);
            }

            IElementSuperUser parent = (IElementSuperUser) m_ElementCollection[parentId];
            IElementSuperUser child = (IElementSuperUser) m_ElementCollection[childId];

            parent.RegisterChild(child);
        }

        /// <summary>
        /// <see cref="DisconnectElements"/> disconnects two Elements in the Parent- Child- Method logically.
        /// </summary>
        /// <param name="parentId">The Id of the Parent Element.</param>
        /// <param name="childId">The Id of the Child Element.</param>
        public void DisconnectElements(string parentId, string childId)
        {
            // As in ConnectElements, both ids are validated first, so an unknown id changes
            // nothing.
            if (!m_ElementCollection.ContainsKey(parentId))
            {
                throw new ElementDoesNotExistException(parentId);
            }
            if (!m_ElementCollection.ContainsKey(childId))
            {
                throw new ElementDoesNotExistException(childId);
            }

            IElementSuperUser parent = (IElementSuperUser) m_ElementCollection[parentId];
            IElementSuperUser child = (IElementSuperUser) m_ElementCollection[childId];

            parent.UnregisterChild(child);
        }

        /// <summary>
        /// <see cref="ContainsElement"/> tests for a given Id if an Element exists.
        /// </summary>
        /// <param name="elementId">The Id of the Element to test.</param>
        /// <returns>Returns <b>true</b> if the Element exists otherwise returns <b>false</b>.</returns>
        public bool ContainsElement(string elementId)
        {
            // A null id yields false here, while the other lookups throw ArgumentNullException.
            bool ret = elementId != null && m_ElementCollection.ContainsKey(elementId);
            return ret;
        }

        /// <summary>
        /// <see cref="DeleteElement"/> deletes an Element within the dataStructure. 
        /// </summary>
        /// <param name="elementId">The Id of the Element.</param>
        public void DeleteElement(string elementId)
        {
            if (!m_ElementCollection.ContainsKey(elementId))
            {
                throw new ElementDoesNotExistException(elementId);
            }

            IElementSuperUser element = (IElementSuperUser) m_ElementCollection[elementId];

            IList<IElementSuperUser> childrenList = new List<IElementSuperUser>();

            // Remove the Childs from the Element
            foreach (IElementSuperUser e in ((Element) element).Childs.Values)
            {
                childrenList.Add(e);
            }

            foreach (IElementSuperUser e in childrenList)
            {
                element.UnregisterChild(e);
            }

            // Remove the Element from its Parents
            {
                IList<IElementSuperUser> parentsList = new List<IElementSuperUser>();

                // Parents are copied for the same reason, because each UnregisterChild call may
                // change the Parents dictionary being read.
                foreach (IElementSuperUser e in ((Element) element).Parents.Values)
                {
                    parentsList.Add(e);
                }

                foreach (IElementSuperUser element1 in parentsList)
                {
                    element1.UnregisterChild(element);
                }

                // delete the given Element
                m_ElementCollection.Remove(elementId);
            }
        }

        /// <summary>
        /// <see cref="Clear"/> deletes all Elements in the DataStructure and leaves the Root
        /// </summary>
        public void Clear()
        {
            // The ids are collected before any deletion, because DeleteElement removes entries
            // from m_ElementCollection. Removing entries while enumerating the dictionary would
            // throw. Afterwards only the root remains.
            ArrayList element = new ArrayList();
            string root = m_Root.Id;
            foreach (IElement e in m_ElementCollection.Values)
            {
                element.Add(e.Id);
            }

            foreach (string o in element)
            {
                // The root is recognised by id and kept. Any link to it is still dropped when its
                // children are deleted.
                if (o != root)
                {
                    DeleteElement(o);
                }
            }
        }

        #endregion

        #region Properties for IDataStructureSuperUser

        /// <summary>
        /// <see cref="Elements"/> returns all Elements of the DataStructure.
        /// </summary>
        public IDictionary<string, IElement> Elements
        {
            // This returns the internal dictionary itself. Changes made through it skip the checks
            // in CreateElement and DeleteElement.
            get { return m_ElementCollection; }
        }

        #endregion


    }
}
