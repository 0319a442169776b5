// Written from its callers: the data manager's interface assembly is not in the repository.
using System.Collections.Generic;

namespace torneTec.FlexRayMM.DataManager.Interfaces
{
    /// <summary>
    /// Configures a torneTec node: hardware, simulated and monitored frames and signals, tasks.
    /// </summary>
    public interface IdSPACENodeConfigurationSupporter
    {
        /// <summary>
        /// Counts the sync frames of the node's cluster.
        /// </summary>
        uint GetNumberOfSyncFrames(string nodeId);

        /// <summary>
        /// Counts the startup sync frames of the node's cluster.
        /// </summary>
        uint GetNumberOfStartUpSyncFrames(string nodeId);

        /// <summary>
        /// Simulates a signal instance at a port.
        /// </summary>
        void AssignSignalToSimulation(string nodeId, string signalInstanceId, string portId);

        /// <summary>
        /// Simulates a frame at a port.
        /// </summary>
        void AssignFrameToSimulation(string nodeId, string frameId, string portId);

        /// <summary>
        /// Monitors a signal instance at a port.
        /// </summary>
        void AssignSignalToMonitoring(string nodeId, string signalInstanceId, string portId);

        /// <summary>
        /// Monitors a frame at a port.
        /// </summary>
        void AssignFrameToMonitoring(string nodeId, string frameId, string portId);

        /// <summary>
        /// Stops simulating a signal instance at a port.
        /// </summary>
        void RemoveSignalFromSimulation(string nodeId, string signalInstanceId, string portId);

        /// <summary>
        /// Stops simulating a frame at a port.
        /// </summary>
        void RemoveFrameFromSimulation(string nodeId, string frameId, string portId);

        /// <summary>
        /// Stops monitoring a signal instance at a port.
        /// </summary>
        void RemoveSignalFromMonitoring(string nodeId, string signalInstanceId, string portId);

        /// <summary>
        /// Stops monitoring a frame at a port.
        /// </summary>
        void RemoveFrameFromMonitoring(string nodeId, string frameId, string portId);

        /// <summary>
        /// Creates a task on a node.
        /// </summary>
        IElement CreateTask(string nodeId, ETaskType taskType, string taskShortName);

        /// <summary>
        /// Recalculates the worst case execution time of a task.
        /// </summary>
        void RecalculateWCET(string taskId);

        /// <summary>
        /// Removes a task.
        /// </summary>
        void RemoveTask(string taskId);

        /// <summary>
        /// Assigns a signal instance to a task.
        /// </summary>
        void AssignSignalToTask(string taskId, string signalInstanceId, string portId);

        /// <summary>
        /// Assigns a frame to a task.
        /// </summary>
        void AssignFrameToTask(string taskId, string frameId, string portId);

        /// <summary>
        /// Removes a signal instance from a task.
        /// </summary>
        void RemoveSignalFromTask(string taskId, string signalInstanceId, string portId);

        /// <summary>
        /// Removes a frame from a task.
        /// </summary>
        void RemoveFrameFromTask(string taskId, string frameId, string portId);

        /// <summary>
        /// Prepares the node for code generation.
        /// </summary>
        void PrepareForCodeGeneration(string nodeId);

        /// <summary>
        /// Sets the hardware of a node.
        /// </summary>
        void SetHardwareType(string nodeId, ESupportedBoardType boardType, ESupportedIOBoardType IOBoardType, ESupportedCCType CCType, bool removeTaskConfiguration);

        /// <summary>
        /// Checks the node configuration against a hardware choice.
        /// </summary>
        EBoardTypeCompatibilityLevel CheckConfigurationAgainstHardware(string nodeId, ESupportedBoardType boardType, ESupportedIOBoardType IOBoardType, ESupportedCCType CCType);

        /// <summary>
        /// Reports what in the node configuration does not fit a hardware choice.
        /// </summary>
        void ListConfigurationViolations(string nodeId, ESupportedBoardType boardType, ESupportedIOBoardType IOBoardType, ESupportedCCType CCType);

        /// <summary>
        /// Gets the supported processor boards.
        /// </summary>
        IList<ESupportedBoardType> GetSupportedProcessorBoards();

        /// <summary>
        /// Gets the I/O boards supported with a processor board.
        /// </summary>
        IList<ESupportedIOBoardType> GetSupportedIOBoards(ESupportedBoardType boardType);

        /// <summary>
        /// Gets the CCs supported with a processor and I/O board.
        /// </summary>
        IList<ESupportedCCType> GetSupportedCCs(ESupportedBoardType boardType, ESupportedIOBoardType IOBoardType);

        /// <summary>
        /// Deduces the physical data types of the codings.
        /// </summary>
        void DeducePhysicalDataTypes();

        /// <summary>
        /// Clears the deduced physical data types.
        /// </summary>
        void ClearDeducedPhysicalDataTypes();

        /// <summary>
        /// Sets whether the payload length of a frame can be manipulated at a port.
        /// </summary>
        void SetPayloadLengthManipulationProperty(string frameId, string portId);
    }
}
