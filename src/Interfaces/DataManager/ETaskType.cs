// Written from its callers: the data manager's interface assembly is not in the repository.
namespace torneTec.FlexRayMM.DataManager.Interfaces
{
    /// <summary>
    /// The kinds of task that can be created on the torneTec node.
    /// </summary>
    public enum ETaskType
    {
        /// <summary>
        /// An application task.
        /// </summary>
        CODE,

        /// <summary>
        /// A communication task.
        /// </summary>
        COMMUNICATION,

        /// <summary>
        /// A simulation task.
        /// </summary>
        SIMULATION,

        /// <summary>
        /// A communication task that is the entry or exit code of an application task.
        /// </summary>
        TaskAtHILPort,

        /// <summary>
        /// The ground state (synchronisation) task.
        /// </summary>
        STComTask
    }
}
