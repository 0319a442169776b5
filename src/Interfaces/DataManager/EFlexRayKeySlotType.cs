// Written from its callers: the data manager's interface assembly is not in the repository.
namespace torneTec.FlexRayMM.DataManager.Interfaces
{
    /// <summary>
    /// The key slot use of a FlexRay frame (FIBEX KEY-SLOT-USAGE).
    /// </summary>
    public enum EFlexRayKeySlotType
    {
        /// <summary>
        /// No key slot (NONE).
        /// </summary>
        Null,

        /// <summary>
        /// A sync frame (SYNC).
        /// </summary>
        Sync,

        /// <summary>
        /// A startup and sync frame (STARTUP-SYNC).
        /// </summary>
        Startup
    }
}
