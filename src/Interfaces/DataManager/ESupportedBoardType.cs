// Written from its callers: the data manager's interface assembly is not in the repository.
namespace torneTec.FlexRayMM.DataManager.Interfaces
{
    /// <summary>
    /// The processor boards of the torneTec node.
    /// </summary>
    public enum ESupportedBoardType
    {
        /// <summary>
        /// No board chosen.
        /// </summary>
        type_None,

        /// <summary>
        /// DS1005.
        /// </summary>
        DS1005,

        /// <summary>
        /// DS1006.
        /// </summary>
        DS1006,

        /// <summary>
        /// DS1006 quad core.
        /// </summary>
        DS1006Quad,

        /// <summary>
        /// DS1006, method 3.
        /// </summary>
        DS1006Method3,

        /// <summary>
        /// DS1401.
        /// </summary>
        DS1401
    }
}
