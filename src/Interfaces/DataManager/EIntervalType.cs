// Written from its callers: the data manager's interface assembly is not in the repository.
namespace torneTec.FlexRayMM.DataManager.Interfaces
{
    /// <summary>
    /// The kind of a limit (FIBEX INTERVAL-TYPE).
    /// </summary>
    public enum EIntervalType
    {
        /// <summary>
        /// OPEN.
        /// </summary>
        Open,

        /// <summary>
        /// CLOSED (also when the attribute is missing).
        /// </summary>
        Closed,

        /// <summary>
        /// INFINITE.
        /// </summary>
        Infinite
    }
}
