// Written from its callers: the data manager's interface assembly is not in the repository.
namespace torneTec.FlexRayMM.DataManager.Interfaces
{
    /// <summary>
    /// The conversion from the coded to the physical value (FIBEX COMPU-METHOD CATEGORY).
    /// </summary>
    public enum ECodedToPhysConversionType
    {
        /// <summary>
        /// IDENTICAL.
        /// </summary>
        Identical,

        /// <summary>
        /// LINEAR.
        /// </summary>
        Linear,

        /// <summary>
        /// SCALE-LINEAR.
        /// </summary>
        ScaleLinear,

        /// <summary>
        /// TEXTTABLE.
        /// </summary>
        TextTable,

        /// <summary>
        /// TAB-NOINTP.
        /// </summary>
        TabNoInp,

        /// <summary>
        /// FORMULA.
        /// </summary>
        Formula,

        /// <summary>
        /// SCALE-LINEAR-TEXTTABLE.
        /// </summary>
        ScaleLinearTextTable,

        /// <summary>
        /// An unknown or missing category.
        /// </summary>
        Undefined
    }
}
