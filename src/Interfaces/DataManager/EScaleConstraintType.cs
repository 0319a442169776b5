// Written from its callers: the data manager's interface assembly is not in the repository.
namespace torneTec.FlexRayMM.DataManager.Interfaces
{
    /// <summary>
    /// The kind of a scale constraint.
    /// </summary>
    public enum EScaleConstraintType
    {
        /// <summary>
        /// PHYS-CONSTRS.
        /// </summary>
        Physical,

        /// <summary>
        /// INTERNAL-CONSTRS.
        /// </summary>
        CordedInternal
    }
}
