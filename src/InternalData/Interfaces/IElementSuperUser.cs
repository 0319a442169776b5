using System;
using System.Collections.Generic;
using torneTec.FlexRayMM.DataManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.InternalData.Interfaces
{
    /// <summary>
    /// Internal view of an element that adds calls to create and remove parent and child links. The
    /// implementations shown throw IncorrectElementTypeException for a related type they do not
    /// accept, instead of ignoring it.
    /// </summary>
    internal interface IElementSuperUser : IElement
    {
        /// <summary>
        /// Register and Unregister overrides pick the target list from this value, so it must not
        /// change while the element is linked.
        /// </summary>
        EElementType Type { get; }
        /// <summary>
        /// unique id
        /// </summary>
        string Id { get; }
        /// <summary>
        /// gets one attribute
        /// </summary>
        IParameter GetParameter(string parameterName);
        /// <summary>
        /// gets all attributes
        /// </summary>
        IDictionary<string, IParameter> GetParameters();

        /// <summary>
        /// gets a collection of childs of given type:
        /// </summary>
        /// <param name="ChildType"></param>
        /// <returns>all child elements for the given type</returns>
        IList<IElement> GetChilds(EElementType ChildType);
        /// <summary>
        /// gets a list of parents
        /// </summary>
        /// <param name="ParentType"></param>
        /// <returns>all parent elements for the given type</returns>
        IList<IElement> GetParents(EElementType ParentType);

        /// <summary>
        /// this element becomes a child element of the this element
        /// </summary>
        void RegisterChild(IElementSuperUser childElement);
        /// <summary>
        /// this element is no longer a child element of the this element
        /// </summary>
        void UnregisterChild(IElementSuperUser childElement);

        /// <summary>
        /// this element becomes a parent element of the this element
        /// </summary>
        void RegisterParent(IElementSuperUser parentElement);
        /// <summary>
        /// this element is no longer a parent element of the this element
        /// </summary>
        void UnregisterParent(IElementSuperUser parentElement);
    }
}
