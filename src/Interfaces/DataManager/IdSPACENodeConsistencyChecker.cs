// Written from its callers: the data manager's interface assembly is not in the repository.
namespace torneTec.FlexRayMM.DataManager.Interfaces
{
    /// <summary>
    /// Checks the configuration of a torneTec node.
    /// </summary>
    public interface IdSPACENodeConsistencyChecker
    {
        /// <summary>
        /// Checks if a signal instance can be simulated at a port.
        /// </summary>
        bool CanSignalBeSimulated(string nodeId, string signalInstanceId, string portId);

        /// <summary>
        /// Checks if a frame can be simulated at a port.
        /// </summary>
        bool CanFrameBeSimulated(string nodeId, string frameId, string portId);

        /// <summary>
        /// Checks if a signal instance can be monitored at a port.
        /// </summary>
        bool CanSignalBeMonitored(string nodeId, string signalInstanceId, string portId);

        /// <summary>
        /// Checks if a frame can be monitored at a port.
        /// </summary>
        bool CanFrameBeMonitored(string nodeId, string frameId, string portId);

        /// <summary>
        /// Checks if a signal instance can be assigned to a task.
        /// </summary>
        bool IsSignalWithTaskCompatible(string signalInstanceId, string taskId, string portId);

        /// <summary>
        /// Checks if a frame can be assigned to a task.
        /// </summary>
        bool IsFrameWithTaskCompatible(string frameId, string taskId, string portId);

        /// <summary>
        /// Checks if a task can be removed.
        /// </summary>
        bool CanTaskBeRemoved(string taskId);

        /// <summary>
        /// Checks the timing of a task.
        /// </summary>
        bool IsTaskTimingValid(string taskId);

        /// <summary>
        /// Checks the name of a task.
        /// </summary>
        bool IsTaskNameValid(string taskId);

        /// <summary>
        /// Checks the consistency of the node configuration.
        /// </summary>
        bool CheckConfigurationConsistency(bool allowIncorrectTaskTiming);

        /// <summary>
        /// Checks the node data against the ECU network data.
        /// </summary>
        bool CheckProjectDataConsistency();
    }
}
