// Written from its callers: the data manager's interface assembly is not in the repository.
namespace torneTec.FlexRayMM.DataManager.Interfaces
{
    /// <summary>
    /// The startup and sync mode of the ground state task.
    /// </summary>
    public enum EStartupSyncMode
    {
        /// <summary>
        /// The node takes no part in startup and sync.
        /// </summary>
        NoStartupSync
    }
}
