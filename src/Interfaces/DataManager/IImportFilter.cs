// Written from its callers: the data manager's interface assembly is not in the repository.
namespace torneTec.FlexRayMM.DataManager.Interfaces
{
    /// <summary>
    /// Tells an import parser which subset of the network data has to be imported.
    /// </summary>
    public interface IImportFilter
    {
    }
}
