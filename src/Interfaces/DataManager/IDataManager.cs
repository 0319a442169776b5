// Written from its callers: the data manager's interface assembly is not in the repository.
namespace torneTec.FlexRayMM.DataManager.Interfaces
{
    /// <summary>
    /// The Data Manager: the ECU network and torneTec node data structures, the file reader and the node manager.
    /// </summary>
    public interface IDataManager
    {
        /// <summary>
        /// Gets the data structure that the ECU network import builds.
        /// </summary>
        IDataStructure GetECUNetworkData();

        /// <summary>
        /// Gets the data structure of the torneTec node.
        /// </summary>
        IDataStructure GetdSPACENodeData();

        /// <summary>
        /// Gets the ECU network file reader.
        /// </summary>
        IECUNetworkFileReader GetECUNetworkFileReader();

        /// <summary>
        /// Refreshes the torneTec node after an ECU network was read.
        /// </summary>
        void RefreshAfterECUNetworkRead();

        /// <summary>
        /// Gets the torneTec node manager.
        /// </summary>
        IdSPACENodeManager GetdSPACENodeManager();

        /// <summary>
        /// Clears the data structures.
        /// </summary>
        void ClearDataStructure();
    }
}
