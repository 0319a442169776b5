// Written from its callers: the data manager's interface assembly is not in the repository.
using System.Collections.Generic;

namespace torneTec.FlexRayMM.DataManager.Interfaces
{
    /// <summary>
    /// An element of a data structure, with its parameters, children and parents.
    /// </summary>
    public interface IElement
    {
        /// <summary>
        /// Gets the unique id of the element.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Gets the type of the element.
        /// </summary>
        EElementType Type { get; }

        /// <summary>
        /// Gets the short name of the element.
        /// </summary>
        string ShortName { get; }

        /// <summary>
        /// Gets one parameter.
        /// </summary>
        IParameter GetParameter(string parameterName);

        /// <summary>
        /// Gets all parameters.
        /// </summary>
        IDictionary<string, IParameter> GetParameters();

        /// <summary>
        /// Gets the child elements of the given type.
        /// </summary>
        IList<IElement> GetChilds(EElementType childType);

        /// <summary>
        /// Gets the parent elements of the given type.
        /// </summary>
        IList<IElement> GetParents(EElementType parentType);
    }
}
