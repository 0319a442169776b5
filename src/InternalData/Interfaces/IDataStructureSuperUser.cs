using System.Collections.Generic;
using System.Linq;
using torneTec.FlexRayMM.DataManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.InternalData.Interfaces
{
    /// <summary>
    /// Elements are addressed only by string ID, and GetElement returns one element per ID. Check
    /// ContainsElement before CreateElement to avoid reusing an ID. ConnectElements and
    /// DisconnectElements take the parent ID first.
    /// </summary>
    internal interface IDataStructureSuperUser
    {
        /// <summary>
        /// gets the root element; 
        /// is supposed to be called on startup and after deserializing
        /// </summary>
        IElementSuperUser GetRootElement();
        /// <summary>
        /// gets an element element with a specific id
        /// </summary>
        IElementSuperUser GetElement(string elementId);
        /// <summary>
        /// gets all elements from a given type
        /// </summary>
        IList<IElementSuperUser> GetElements(EElementType elementType);
        /// <summary>
        /// checks if element with this id already exists
        /// </summary>
        bool ContainsElement(string elementId);

        /// <summary>
        /// creates a element with known type
        /// </summary>
        /// <param name="elementId">a new element gets added to the data structure; the given ID remains valid until the element is deleted</param>
        IElementSuperUser CreateElement(string elementId, EElementType elementType);
        /// <summary>
        /// This ends the ID validity promised by CreateElement, so the ID must not be used for this
        /// element afterwards.
        /// </summary>
        void DeleteElement(string elementId);
        /// <summary>
        /// connects two elements (creates a child-parent relation)
        /// </summary>
        void ConnectElements(string parentId, string childId);
        /// <summary>
        /// disconnects two elements
        /// </summary>
        void DisconnectElements(string parentId, string childId);
        /// <summary>
        /// Clears the ElementCollection
        /// </summary>
        void Clear();
    }
}
