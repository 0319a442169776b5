// Written from its callers: the data manager's interface assembly is not in the repository.
namespace torneTec.FlexRayMM.DataManager.Interfaces
{
    /// <summary>
    /// The torneTec node manager: gives the node configuration supporter, wizard and consistency checker.
    /// </summary>
    public interface IdSPACENodeManager
    {
        /// <summary>
        /// Gets the node configuration wizard.
        /// </summary>
        IdSPACENodeConfigurationWizard GetdSPACENodeConfigurationWizard();

        /// <summary>
        /// Gets the node consistency checker.
        /// </summary>
        IdSPACENodeConsistencyChecker GetdSPACENodeConsistencyChecker();

        /// <summary>
        /// Gets the node configuration supporter.
        /// </summary>
        IdSPACENodeConfigurationSupporter GetdSPACENodeConfigurationSupporter();
    }
}
