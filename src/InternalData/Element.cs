using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Diagnostics.CodeAnalysis;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.InternalData
{
    /// <summary>
    /// Represents an element. This is the base class for an element.
    /// It supports the connection to parent and child elements.
    /// </summary>
    [Serializable()]
    internal abstract class Element : IElement, InternalData.Interfaces.IElementSuperUser, ISerializable
    {
        #region internal data
        /// <summary>
        /// Holds the id of the element.
        /// </summary>
        protected string m_Id;

        /// <summary>
        /// Holds the shortname of the element.
        /// </summary>
        protected IParameter m_ShortName;

        /// <summary>
        /// Holds the fibex id of the element.
        /// </summary>
        protected IParameter m_FibexId;

        /// <summary>
        /// Holds the type of the element.
        /// </summary>
        protected EElementType m_Type;

        /// <summary>
        /// Holds the collection of the parameters of the element.
        /// </summary>
        protected IDictionary<string, IParameter> m_ParametersCollection;

        /// <summary>
        /// Holds the collection of the parents of the element.
        /// </summary>
        protected IDictionary<string, InternalData.Interfaces.IElementSuperUser> m_ParentsCollection;

        /// <summary>
        /// Holds the collection of the childs of the element.
        /// </summary>
        protected IDictionary<string, InternalData.Interfaces.IElementSuperUser> m_ChildsCollection;

        /// <summary>
        /// Holds the collection of the parameters after deserialization.
        /// </summary>
        protected IDictionary<string, object> m_DeserializedParametes;

        /// <summary>
        /// Holds the sender which gives the messages to the message manager.
        /// </summary>
        protected SendMessage m_SendMessage;
        #endregion

        #region abstract methods
        /// <summary>
        /// Gets a list of required child elements.
        /// </summary>
        /// <param name="childType">The type of the child elements.</param>
        /// <returns>A list of required child elements.</returns>
        public abstract IList<IElement> GetChilds(EElementType childType);

        /// <summary>
        /// Gets a list of required parent elements.
        /// </summary>
        /// <param name="parentType">The type of the parent elements.</param>
        /// <returns>A list of required child elements.</returns>
        public abstract IList<IElement> GetParents(EElementType parentType);
        #endregion

        #region public methodes
        /// <summary>
        /// Constructor. Should be called for an element created by the application only.
        /// </summary>
        /// <param name="id">The id of the element.</param>
        public Element(string id, SendMessage sendMessage)
        {
            // The sender is assigned before CreateParameters because each Parameter is built with
            // m_SendMessage.
            m_SendMessage = sendMessage;
            m_Id = id;
            m_ParentsCollection = new Dictionary<string, InternalData.Interfaces.IElementSuperUser>();
            m_ChildsCollection = new Dictionary<string, InternalData.Interfaces.IElementSuperUser>();

            // This is Element's own non-virtual CreateParameters. Subclasses hide it and call
            // their version after this constructor returns, adding to the dictionary created here.
            CreateParameters();
        }

        /// <summary>
        /// Constructor. Automatic deserialization, never to call directly.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">Streaming context, unused.</param>
        [SuppressMessage("Microsoft.Performance", "CA1903", Justification = "Do not need it for xml binary.")]
        public Element(SerializationInfo info, StreamingContext context)
        {
            // Any failure below, such as an entry of an unexpected type, is rethrown as a plain
            // SerializationException.
            try
            {
                m_ParentsCollection = new Dictionary<string, InternalData.Interfaces.IElementSuperUser>();
                m_ChildsCollection = new Dictionary<string, InternalData.Interfaces.IElementSuperUser>();

                // Buffers every entry by name, including ones this class ignores. The dictionary
                // is protected, so derived classes can read the rest.
                m_DeserializedParametes = new Dictionary<string, object>();
                //internal data deserialization
                IEnumerator deserializedValues = info.GetEnumerator();
                if (deserializedValues != null)
                {
                    while (deserializedValues.MoveNext())
                    {
                        m_DeserializedParametes.Add(((System.Runtime.Serialization.SerializationEntry)(deserializedValues.Current)).Name.ToString(),
                                                    ((System.Runtime.Serialization.SerializationEntry)(deserializedValues.Current)).Value);
                    }
                }

                //parameter deserialization
                CreateParameters();
                // m_SendMessage is never set in this constructor, so the parameters just created
                // have a null sender until RebuildInterconnections supplies one.
                object obj;
                // A fixed culture keeps the conversions independent of the current thread culture.
                IFormatProvider ifpCultureInfo = System.Globalization.CultureInfo.GetCultureInfo("en-US");
                // Missing or null entries keep the defaults: m_Id stays null, ShortName and
                // FibexId stay "", and m_Type keeps its default value.
                if (m_DeserializedParametes.TryGetValue("m_Id", out obj) && obj != null)
                    m_Id = Convert.ToString(obj, ifpCultureInfo);

                if (m_DeserializedParametes.TryGetValue("m_FibexId", out obj) && obj != null)
                    m_FibexId.Value = Convert.ToString(obj, ifpCultureInfo);

                if (m_DeserializedParametes.TryGetValue("m_ShortName", out obj) && obj != null)
                    m_ShortName.Value = Convert.ToString(obj, ifpCultureInfo);

                // The cast to Parameter holds because CreateParameters always builds m_ShortName
                // as a Parameter.
                if (m_DeserializedParametes.TryGetValue("m_ShortNameRW", out obj) && obj != null)
                    ((Parameter)m_ShortName).Configurable = Convert.ToBoolean(obj, ifpCultureInfo);

                // Unboxing expects the EElementType written by GetObjectData. A value of an
                // unrelated type throws and ends up as a SerializationException.
                if (m_DeserializedParametes.TryGetValue("m_Type", out obj) && obj != null)
                    m_Type = (EElementType)obj;
            }
            catch
            {
                throw new SerializationException();
            }
        }

        /// <summary>
        /// Create the parameter objects for the specific element.
        /// </summary>
        protected void CreateParameters()
        {
            // Creates a fresh dictionary, so calling this again drops every parameter a subclass
            // added afterwards.
            m_ParametersCollection = new Dictionary<string, IParameter>();
            // ShortName and FibexId start as empty strings, not null.
            m_ShortName = new Parameter("ShortName", typeof(string), "", true, m_SendMessage);
            m_ParametersCollection.Add(m_ShortName.Id, m_ShortName);
            m_FibexId = new Parameter("FibexId", typeof(string), "", true, m_SendMessage);
            m_ParametersCollection.Add(m_FibexId.Id, m_FibexId);
        }

        /// <summary>
        /// Serialization method. Add internal data to serialization info.
        /// Should be overridden for the single element interfaces.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">Streaming context, unused.</param>
        [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Only these five entries are written; links and subclass parameters are not. The
            // names must match those read by the deserialization constructor.
            info.AddValue("m_Id", m_Id);
            info.AddValue("m_ShortName", m_ShortName.Value);
            info.AddValue("m_ShortNameRW", m_ShortName.Configurable);
            info.AddValue("m_Type", m_Type);
            info.AddValue("m_FibexId", m_FibexId.Value);
        }
        #endregion

        /// <summary>
        /// Renews connections between data model and message manager.
        /// </summary>
        /// <param name="sendMessage">Sender for communication with message manager.</param>
        public virtual void RebuildInterconnections(SendMessage sendMessage)
        {
            // Needed after deserialization, where parameters are built with a null sender. The
            // loop casts every value, so all parameters must be Parameter instances.
            m_SendMessage = sendMessage;

            foreach (Parameter param in m_ParametersCollection.Values)
            {
                param.UpdateSendMessage(m_SendMessage);
            }
        }

        /// <summary>
        /// Adds the list to the parents.
        /// </summary>
        /// <param name="parents">The list of parent elements to add to the element.</param>
        protected void AddListToParents(IList<IElement> parents)
        {
            foreach (IElement parent in parents)
            {
                // Add throws on a duplicate Id, and the cast throws for a parent that is not
                // IElementSuperUser. Neither the reverse link nor the typed lists are updated.
                m_ParentsCollection.Add(parent.Id, (InternalData.Interfaces.IElementSuperUser)parent);
            }
        }

        /// <summary>
        /// Adds the list to the childs.
        /// </summary>
        /// <param name="childs">The list of parent elements to add to the element.</param>
        protected void AddListToChilds(IList<IElement> childs)
        {
            foreach (IElement child in childs)
            {
                // Same rules as AddListToParents: a duplicate Id or an element that is not
                // IElementSuperUser throws, and no reverse link is made.
                m_ChildsCollection.Add(child.Id, (InternalData.Interfaces.IElementSuperUser)child);
            }
        }

        #region public properties and methodes
        /// <summary>
        /// Gets a specific parameter of the element.
        /// </summary>
        /// <param name="parameterName">Name of parameter.</param>
        /// <returns>The demanded parameter.</returns>
        public IParameter GetParameter(string parameterName)
        {
            // The indexer throws KeyNotFoundException for an unknown name rather than returning
            // null.
            return m_ParametersCollection[parameterName];
        }

        /// <summary>
        /// Gets a collection of all parameters of an element.
        /// </summary>
        /// <returns>A collecion of all parameters.</returns>
        public IDictionary<string, IParameter> GetParameters()
        {
            // Returns the live dictionary, so callers can change this element's parameters.
            return m_ParametersCollection;
        }

        /// <summary>
        /// Gets the element type.
        /// </summary>
        public EElementType Type
        {
            get { return m_Type; }
        }

        /// <summary>
        /// Gets the id of the element.
        /// </summary>
        public string Id
        {
            get { return m_Id; }
        }

        /// <summary>
        /// Gets the shortname of the element.
        /// </summary>
        public string ShortName
        {
            get
            {
                // A null value reads as an empty string.
                if (m_ShortName.Value == null)
                {
                    return "";
                }

                return m_ShortName.Value.ToString();
            }
        }
        #endregion

        #region internal methodes
        /// <summary>
        /// Registers the child element and includes a check which element is a child of the instance.
        /// </summary>
        /// <param name="childElement">The child element which IElementSuperUser interface should be registered.</param>
        public virtual void RegisterChild(InternalData.Interfaces.IElementSuperUser childElement)
        {
            // A second registration of the same child Id throws before anything changes.
            if (m_ChildsCollection.ContainsKey(childElement.Id))
            {
                throw new ElementsAlreadyConnectedException(Id, childElement.Id);
            }
            m_ChildsCollection.Add(childElement.Id, (InternalData.Interfaces.IElementSuperUser)childElement);
            // Completes the two-way link. The child's RegisterParent runs after this element has
            // already recorded the child.
            childElement.RegisterParent(this);
        }

        /// <summary>
        /// Unregisters the child element and includes a check which element is a child of the instance.
        /// </summary>
        /// <param name="childElement">The child element which IElementSuperUser interface should be unregistered.</param>
        public virtual void UnregisterChild(InternalData.Interfaces.IElementSuperUser childElement)
        {
            // Unregistering an Id that is not a child throws before anything changes.
            if (!m_ChildsCollection.ContainsKey(childElement.Id))
            {
                throw new ElementsNotConnectedException(Id, childElement.Id);
            }
            m_ChildsCollection.Remove(childElement.Id);
            // Removes the reverse link on the child as well, after this side has already dropped
            // it.
            childElement.UnregisterParent(this);
        }

        /// <summary>
        /// Registers the parent element and includes a check which element is a parent of the instance.
        /// </summary>
        /// <param name="parentElement">The parent element which IElementSuperUser interface should be registered.</param>
        public virtual void RegisterParent(InternalData.Interfaces.IElementSuperUser parentElement)
        {
            // Records only this side. Unlike RegisterChild it does not call back into the parent,
            // so links are made through the parent's RegisterChild.
            if (m_ParentsCollection.ContainsKey(parentElement.Id))
            {
                throw new ElementsAlreadyConnectedException(parentElement.Id, Id);
            }
            m_ParentsCollection.Add(parentElement.Id, (InternalData.Interfaces.IElementSuperUser)parentElement);
        }

        /// <summary>
        /// Unregisters the parent element and includes a check which element is a parent of the instance.
        /// </summary>
        /// <param name="parentElement">The parent element which IElementSuperUser interface should be unregistered.</param>
        public virtual void UnregisterParent(InternalData.Interfaces.IElementSuperUser parentElement)
        {
            if (!m_ParentsCollection.ContainsKey(parentElement.Id))
            {
                throw new ElementsNotConnectedException(parentElement.Id, Id);
            }
            m_ParentsCollection.Remove(parentElement.Id);
        }

        /// <summary>
        /// Gets the parents collection.
        /// </summary>
        public IDictionary<string, InternalData.Interfaces.IElementSuperUser> Parents
        {
            // Both properties expose the live dictionaries, not copies.
            get { return m_ParentsCollection; }
        }

        /// <summary>
        /// Gets the childs collection.
        /// </summary>
        public IDictionary<string, InternalData.Interfaces.IElementSuperUser> Childs
        {
            get { return m_ChildsCollection; }
        }
        #endregion
    }
}
