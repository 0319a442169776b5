// Written from its callers: the data manager's interface assembly is not in the repository.
using System;

namespace torneTec.FlexRayMM.DataManager.Interfaces
{
    /// <summary>
    /// A parameter (attribute) of an element.
    /// </summary>
    public interface IParameter
    {
        /// <summary>
        /// Gets the name of the parameter.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Gets or sets the value of the parameter.
        /// </summary>
        object Value { get; set; }

        /// <summary>
        /// Gets whether the user may change the parameter.
        /// </summary>
        bool Configurable { get; }

        /// <summary>
        /// Gets the type of the value.
        /// </summary>
        Type Type { get; }
    }
}
