// Written from its callers: the data manager's interface assembly is not in the repository.
namespace torneTec.FlexRayMM.DataManager.Interfaces
{
    /// <summary>
    /// The kind of a diagnostic address (FIBEX ADDRESSING).
    /// </summary>
    public enum EDiagnosticAddressType
    {
        /// <summary>
        /// PHYSICAL.
        /// </summary>
        Physical,

        /// <summary>
        /// FUNCTIONAL.
        /// </summary>
        Functional,

        /// <summary>
        /// TESTER.
        /// </summary>
        Tester,

        /// <summary>
        /// OTHER.
        /// </summary>
        Other
    }
}
