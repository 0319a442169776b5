// Written from its callers: the data manager's interface assembly is not in the repository.
namespace torneTec.FlexRayMM.DataManager.Interfaces
{
    /// <summary>
    /// The validity of a scale constraint (FIBEX VALIDITY).
    /// </summary>
    public enum EScaleConstraintValidityType
    {
        /// <summary>
        /// VALID.
        /// </summary>
        Valid,

        /// <summary>
        /// NOT-VALID.
        /// </summary>
        NotValid,

        /// <summary>
        /// NOT-AVAILABLE.
        /// </summary>
        NotAvailable,

        /// <summary>
        /// NOT-DEFINED.
        /// </summary>
        NotDefined,

        /// <summary>
        /// ERROR.
        /// </summary>
        Error,

        /// <summary>
        /// OTHER (also when the attribute is missing).
        /// </summary>
        Other
    }
}
