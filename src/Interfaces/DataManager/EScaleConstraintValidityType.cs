// Written from its callers: the data manager's interface assembly is not in the repository.
namespace torneTec.FlexRayMM.DataManager.Interfaces
{
    /// <summary>
    /// PROVISIONAL
    /// </summary>
    public enum EScaleConstraintValidityType
    {
        X
    }
}
