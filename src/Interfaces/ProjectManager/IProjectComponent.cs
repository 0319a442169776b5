// Written from its callers: the project manager's interface assembly is not in the repository.
using System;
using System.Reflection;

namespace torneTec.FlexRayMM.ProjectManager.Interfaces
{
    /// <summary>
    /// A part of the program whose data the project manager saves and loads with a project.
    /// </summary>
    public interface IProjectComponent
    {
        /// <summary>
        /// Gets the data to save, or sets the data of a loaded project.
        /// </summary>
        object DataObject { get; set; }

        /// <summary>
        /// Gets the type that a serialized type name stands for when a project is loaded.
        /// </summary>
        /// <param name="assemblyName">The name of the assembly the type was saved from.</param>
        /// <param name="typeName">The full name of the saved type.</param>
        /// <returns>The type to create, or null if the component does not know it.</returns>
        Type GetDeserializationType(AssemblyName assemblyName, string typeName);
    }
}
