// Written from its callers: the data manager's interface assembly is not in the repository.
namespace torneTec.FlexRayMM.DataManager.Interfaces
{
    /// <summary>
    /// Configures a torneTec node automatically.
    /// </summary>
    public interface IdSPACENodeConfigurationWizard
    {
        /// <summary>
        /// Assigns a signal instance to a task that fits it.
        /// </summary>
        void AutomaticallyAssignSignalToTask(string nodeId, string signalInstanceId, string portId);

        /// <summary>
        /// Creates and configures the tasks of a node and assigns its frames to them.
        /// </summary>
        void AutomaticallyCreateAndConfigureTasks(string nodeId);

        /// <summary>
        /// Assigns the frames of a node to CCs and buffers.
        /// </summary>
        void AutomaticallyAssignFramesToCCsAndBuffers(string nodeId);

        /// <summary>
        /// Sets the transmission mode of the static TX buffers.
        /// </summary>
        void SetStaticTXBuffersTransmissionMode(string nodeId, EBufferTransmissionMode transmissionMode);

        /// <summary>
        /// Gets the transmission mode of the static TX buffers.
        /// </summary>
        EBufferTransmissionMode GetStaticTXBuffersTransmissionMode(string nodeId);
    }
}
