// Written from its callers: the data manager's interface assembly is not in the repository.
using System.Collections.Generic;

namespace torneTec.FlexRayMM.DataManager.Interfaces
{
    /// <summary>
    /// A data structure of elements (the ECU network or the torneTec node).
    /// </summary>
    public interface IDataStructure
    {
        /// <summary>
        /// Gets the element with the given id.
        /// </summary>
        IElement GetElement(string elementId);

        /// <summary>
        /// Gets the root element.
        /// </summary>
        IElement GetRootElement();

        /// <summary>
        /// Gets all elements of the given type.
        /// </summary>
        IList<IElement> GetElements(EElementType elementType);

        /// <summary>
        /// Checks if an element with the given id exists.
        /// </summary>
        bool ContainsElement(string elementId);

        /// <summary>
        /// Connects two elements (creates a parent-child relation).
        /// </summary>
        void ConnectElements(string parentId, string childId);

        /// <summary>
        /// Disconnects two elements.
        /// </summary>
        void DisconnectElements(string parentId, string childId);

        /// <summary>
        /// Deletes an element.
        /// </summary>
        void DeleteElement(string elementId);

        /// <summary>
        /// Deletes all elements but the root.
        /// </summary>
        void Clear();

        /// <summary>
        /// Gets all elements by id.
        /// </summary>
        IDictionary<string, IElement> Elements { get; }
    }
}
