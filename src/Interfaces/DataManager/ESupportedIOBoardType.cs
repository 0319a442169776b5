// Written from its callers: the data manager's interface assembly is not in the repository.
namespace torneTec.FlexRayMM.DataManager.Interfaces
{
    /// <summary>
    /// The I/O boards of the torneTec node.
    /// </summary>
    public enum ESupportedIOBoardType
    {
        /// <summary>
        /// No board chosen.
        /// </summary>
        type_None,

        /// <summary>
        /// No I/O board.
        /// </summary>
        No,

        /// <summary>
        /// DS2210.
        /// </summary>
        DS2210,

        /// <summary>
        /// DS2212.
        /// </summary>
        DS2212,

        /// <summary>
        /// DS4501.
        /// </summary>
        DS4501,

        /// <summary>
        /// DS4505.
        /// </summary>
        DS4505,

        /// <summary>
        /// DS1507.
        /// </summary>
        ds1507,

        /// <summary>
        /// DS2855, variant A1.
        /// </summary>
        DS2855A1,

        /// <summary>
        /// DS2855, variant A2.
        /// </summary>
        DS2855A2
    }
}
