// Written from its callers: the data manager's interface assembly is not in the repository.
namespace torneTec.FlexRayMM.DataManager.Interfaces
{
    /// <summary>
    /// How well a configuration fits a hardware choice.
    /// </summary>
    public enum EBoardTypeCompatibilityLevel
    {
        /// <summary>
        /// The configuration fits.
        /// </summary>
        Compatible,

        /// <summary>
        /// The configuration does not fit.
        /// </summary>
        Incompatible,

        /// <summary>
        /// The configuration fits, but not well.
        /// </summary>
        Suboptimal
    }
}
