// Written from its callers: the data manager's interface assembly is not in the repository.
using System;

namespace torneTec.FlexRayMM.DataManager.Interfaces
{
    /// <summary>
    /// Thrown when no element has the given id.
    /// </summary>
    public class ElementDoesNotExistException : Exception
    {
        public ElementDoesNotExistException(string elementId)
            : base("The element '" + elementId + "' does not exist.")
        {
        }
    }

    /// <summary>
    /// Thrown when an element with the given id exists already.
    /// </summary>
    public class ElementAlreadyExistsException : Exception
    {
        public ElementAlreadyExistsException(string elementId)
            : base("The element '" + elementId + "' exists already.")
        {
        }
    }

    /// <summary>
    /// Thrown when an element type is not allowed where it is given.
    /// </summary>
    public class IncorrectElementTypeException : Exception
    {
        public IncorrectElementTypeException()
            : base("Incorrect element type.")
        {
        }

        public IncorrectElementTypeException(EElementType elementType)
            : base("Incorrect element type " + elementType + ".")
        {
        }

        public IncorrectElementTypeException(string elementId, EElementType elementType)
            : base("Incorrect element type " + elementType + " for the element '" + elementId + "'.")
        {
        }
    }

    /// <summary>
    /// Thrown when two elements are connected already.
    /// </summary>
    public class ElementsAlreadyConnectedException : Exception
    {
        public ElementsAlreadyConnectedException(string parentId, string childId)
            : base("The elements '" + parentId + "' and '" + childId + "' are connected already.")
        {
        }
    }

    /// <summary>
    /// Thrown when two elements are not connected.
    /// </summary>
    public class ElementsNotConnectedException : Exception
    {
        public ElementsNotConnectedException(string parentId, string childId)
            : base("The elements '" + parentId + "' and '" + childId + "' are not connected.")
        {
        }
    }
}
