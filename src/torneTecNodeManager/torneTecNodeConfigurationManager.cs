using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.torneTecNodeManager
{
	/// <summary>
	/// This class manages the torneTec node configuration objects.
	/// </summary>
	class torneTecNodeConfigurationManager : IdSPACENodeManager
	{
		torneTecNodeConfigurationSupporter	m_torneTecNodeConfigurationSupporter;
		torneTecNodeConfigurationWizard		m_torneTecNodeConfigurationWizard;
		torneTecNodeConsistencyChecker		m_torneTecNodeConsistencyChecker;
        IDataStructureSuperUser				m_ECUNetworkData;
		IDataStructureSuperUser				m_torneTecNodeData;
		SendMessage							m_SendMessage;

		/// <summary>
		/// The three helpers share one consistency checker. The supporter and the wizard receive
		/// it, and the wizard also receives the supporter.
		/// </summary>
		public torneTecNodeConfigurationManager(SendMessage sendMessage)
		{
			m_SendMessage						= sendMessage;
			// The checker is created first because the next two constructors take it as an
			// argument.
			m_torneTecNodeConsistencyChecker		= new torneTecNodeConsistencyChecker(sendMessage);
			m_torneTecNodeConfigurationSupporter	= new torneTecNodeConfigurationSupporter(m_torneTecNodeConsistencyChecker, sendMessage);
			// The wizard is created last because it needs both the supporter and the checker.
			m_torneTecNodeConfigurationWizard		= new torneTecNodeConfigurationWizard(m_torneTecNodeConfigurationSupporter, m_torneTecNodeConsistencyChecker, m_SendMessage);
		}

        /// <summary>
        /// Reinitializes all torneTec node configuration objects after a new ECU network description is loaded.
        /// </summary>
        public void RefreshAfterECUNetworkRead()
		{
			// The supporter is refreshed first, then the wizard, then the checker.
			m_torneTecNodeConfigurationSupporter.RefreshAfterECUNetworkRead();
			m_torneTecNodeConfigurationWizard.RefreshAfterECUNetworkRead();
			m_torneTecNodeConsistencyChecker.RefreshAfterECUNetworkRead();
		}

        /// <summary>
        /// Sets references to the ECU network database and the torneTec node description database in all manager classes.
        /// </summary>
        /// <param name="ECUNetworkData"> The ECU network database. </param>
        /// <param name="torneTecNodeData"> The torneTec node database. </param>
        internal void SetDataStructuresReferences(IDataStructureSuperUser ECUNetworkData, IDataStructureSuperUser torneTecNodeData)
		{
			// Both fields stay null until this method runs.
			m_ECUNetworkData = ECUNetworkData;
			m_torneTecNodeData = torneTecNodeData;

			// All three helpers receive the same two references, so they work on the same data.
			m_torneTecNodeConsistencyChecker.SetDataStructuresReferences(m_ECUNetworkData, m_torneTecNodeData);
			m_torneTecNodeConfigurationSupporter.SetDataStructuresReferences(m_ECUNetworkData, m_torneTecNodeData);
			m_torneTecNodeConfigurationWizard.SetDataStructuresReferences(m_ECUNetworkData, m_torneTecNodeData);
		}

        /// <summary>
        /// The method returns the reference to the class instance that implements the IdSPACENodeConfigurationWizard interface.
        /// </summary>
        /// <returns>A reference to an object that implements the IdSPACENodeConfigurationWizard interface.</returns>
        public IdSPACENodeConfigurationWizard GetdSPACENodeConfigurationWizard()
        {
            // This returns the instance created in the constructor, not a new one.
            return m_torneTecNodeConfigurationWizard;
        }

        /// <summary>
        /// The method returns the reference to the class instance that implements the IdSPACENodeConsistencyChecker interface.
        /// </summary>
        /// <returns>A reference to an object that implements the IdSPACENodeConsistencyChecker interface.</returns>
        public IdSPACENodeConsistencyChecker GetdSPACENodeConsistencyChecker()
        {
            return m_torneTecNodeConsistencyChecker;
        }

        /// <summary>
        /// The method returns the reference to the class instance that implements the IdSPACENodeConfigurationSupporter interface.
        /// </summary>
        /// <returns>A reference to an object that implements the IdSPACENodeConfigurationSupporter interface.</returns>
        public IdSPACENodeConfigurationSupporter GetdSPACENodeConfigurationSupporter()
        {
            return m_torneTecNodeConfigurationSupporter;
        }
    }
}
