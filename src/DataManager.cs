/*
 * Holds the program's two data structures: one filled by the ECU network import, and one holding
 * the node configuration. It also owns the file reader that writes into the first structure and
 * the configuration manager that works on both. All of these objects share the same SendMessage
 * delegate. Whenever a structure is replaced (in the constructor, in ClearDataStructure or in the
 * DataObject setter), the new references have to be passed to the reader and the manager again, or
 * they would keep working on the discarded instances. The DataObject setter is the project-load
 * path: it installs deserialized node data, restores links between the structures, runs
 * consistency checks, migrates older projects and rechecks task WCETs. GetDeserializationType maps
 * serialized type names to the concrete types of this component.
 */
namespace torneTec.FlexRayMM.DataManager
{
    using System;
    using System.Reflection;

    using torneTec.FlexRayMM.DataManager.torneTecNodeManager;
    using torneTec.FlexRayMM.DataManager.ECUNetworkReader;
    using torneTec.FlexRayMM.DataManager.InternalData;
    using torneTec.FlexRayMM.DataManager.Interfaces;
    using torneTec.FlexRayMM.MessageManager.Interfaces;
    using torneTec.FlexRayMM.ProjectManager.Interfaces;

    using System.Globalization;

    /// <summary>
    /// Represents the Data Manager.
    /// </summary>
    public class DataManager : IDataManager, IProjectComponent
    {
        /// <summary>
        /// Represents the elements that are build by the ECU network import.
        /// </summary>
        private DataStructure m_ECUNetworkData;

        /// <summary>
        /// Represents the elements that are managed by the torneTecNodeManager.
        /// </summary>
        private DataStructure m_torneTecNodeData;

        /// <summary>
        /// Reader for ECU network ECU.
        /// </summary>
        private ECUNetworkFileReader m_ECUNetworkFileReader;

        /// <summary>
        /// Manager for the torneTec Node.
        /// </summary>
        private torneTecNodeConfigurationManager m_torneTecNodeManager;

        /// <summary>
        /// Delegate used to send a message.
        /// </summary>
        private SendMessage m_SendMessage;

        /// <summary>
        /// Initializes a new instance of the DataManager class.
        /// </summary>
        /// <param name="sendMessage">Delegate used to send a message.</param>        
        public DataManager(SendMessage sendMessage)
        {
            // The delegate is stored first because every object built below is given it.
            this.m_SendMessage = sendMessage;

            // Two separate instances are created. The ECU network one is filled only by imports,
            // and the node one is built on top of it by the configuration manager.
            this.m_ECUNetworkData
                = new DataStructure(EDataStructureType.ECUNetwork, m_SendMessage);
            this.m_torneTecNodeData
                = new DataStructure(EDataStructureType.torneTecNode, m_SendMessage);

            // The reader is given only the ECU network structure, because that is the one an
            // import writes into.
            this.m_ECUNetworkFileReader =
                new ECUNetworkFileReader(m_SendMessage);
            this.m_ECUNetworkFileReader.SetDataStructuresReferences(
                this.m_ECUNetworkData);

            this.m_torneTecNodeManager =
                new torneTecNodeConfigurationManager(m_SendMessage);
            // The manager needs both structures, passed ECU network first and node data second.
            // This same call is repeated wherever either field is replaced.
            this.m_torneTecNodeManager.SetDataStructuresReferences(
                this.m_ECUNetworkData,
                this.m_torneTecNodeData);
        }

        #region IDataManager Members

        #region GetECUNetworkData

        /// <summary>
        /// Returns the data structure that is created during the ECU network import.
        /// </summary>
        /// <returns>
        /// A reference to the data structure that is build during the ECU network
        /// import. 
        /// </returns>
        public IDataStructure GetECUNetworkData()
        {
            // Returns the field itself. A caller that kept this reference still holds the old
            // instance after ClearDataStructure or the DataObject setter assigns a new one.
            return this.m_ECUNetworkData;
        }

        #endregion

        #region GetdSPACENodeData

        /// <summary>
        /// Returns the data structure that is managed by the torneTecNodeManager.
        /// </summary>
        /// <returns>
        /// A reference to the data structure that is managed by the torneTec node
        /// manager.
        /// </returns>
        public IDataStructure GetdSPACENodeData()
        {
            // The same rule applies here: after the node structure is replaced, references
            // returned earlier point to the old object.
            return this.m_torneTecNodeData;
        }

        #endregion

        #region GetECUNetworkFileReader

        /// <summary>
        /// Returns the reference to the ECU network file reader.
        /// </summary>
        /// <returns>A reference to the ECU network file reader.</returns>
        public IECUNetworkFileReader GetECUNetworkFileReader()
        {
            // The reader is exposed through its interface, so callers can start imports without
            // reaching the internal SetDataStructuresReferences.
            return this.m_ECUNetworkFileReader;
        }

        #endregion

        #region RefreshAfterECUNetworkRead

        /// <summary>
        /// Refreshes the internal data structures after the creation of the
        /// internal data structure related to the imported ECU network file.
        /// </summary>
        public void RefreshAfterECUNetworkRead()
        {
            // Only the node manager is told to refresh. The ECU network structure is read as it
            // already stands after the import.
            this.m_torneTecNodeManager.RefreshAfterECUNetworkRead();
        }

        #endregion

        #region GetdSPACENodeManager

        /// <summary>
        /// Returns the reference to the torneTecNodeManager.
        /// </summary>
        /// <returns>A reference to the torneTecNodeManager.</returns>
        public IdSPACENodeManager GetdSPACENodeManager()
        {
            // This is the same object held in m_torneTecNodeManager, returned as
            // IdSPACENodeManager.
            return this.m_torneTecNodeManager;
        }

        #endregion

        #region ClearDataStructure

        ///<summary>
        /// Clears the internal data structures of the data manager.
        /// </summary>
        public void ClearDataStructure()
        {
            // New instances are created instead of clearing the old ones. Anything still holding
            // the previous structures keeps its contents unchanged.
            this.m_torneTecNodeData = new DataStructure(EDataStructureType.torneTecNode, 
                m_SendMessage);

            this.m_ECUNetworkData
                = new DataStructure(EDataStructureType.ECUNetwork, m_SendMessage);

            // The references must be pushed again after both fields are replaced. Without this,
            // the manager and the reader would keep filling the discarded instances.
            this.m_torneTecNodeManager.SetDataStructuresReferences(
                this.m_ECUNetworkData,
                this.m_torneTecNodeData);
            this.m_ECUNetworkFileReader.SetDataStructuresReferences(m_ECUNetworkData);
        }
        #endregion

        #endregion

        #region IProjectComponent Members

        #region DataObject

        /// <summary>
        /// Gets or sets the IProjectComponents data.
        /// </summary>
        public object DataObject
        {
            get
            {
                // Only the node configuration is saved through this property. The imported network
                // is persisted separately by ECUNetworkFileReader.DataObject as file information
                // and re-read from the file.
                return this.m_torneTecNodeData;
            }
            set
            {                
                // A null value is rejected before any field changes. A value that is not a
                // DataStructure fails on the cast below, also before any assignment.
                if (value == null)
                {
                    throw new ArgumentException("Value is null");
                }

                this.m_torneTecNodeData = (DataStructure)(value);
                // The deserialized structure is rebuilt using this instance's delegate. This
                // happens before the manager receives it, so the manager sees the rebuilt
                // structure.
                this.m_torneTecNodeData.RebuildStructureAndUpdate(this.m_SendMessage);
                // The loaded node data is paired with the current ECU network structure. That
                // structure is not part of the saved object.
                this.m_torneTecNodeManager.SetDataStructuresReferences(this.m_ECUNetworkData, 
                    this.m_torneTecNodeData);
                // The reader gets the same ECU network instance again, so both collaborators refer
                // to the same structure.
                this.m_ECUNetworkFileReader.SetDataStructuresReferences(this.m_ECUNetworkData);
                
                // restore references between data structures
                
                try
                {   
                    ((torneTecNodeConfigurationSupporter)m_torneTecNodeManager.GetdSPACENodeConfigurationSupporter()).RestoreReferencesBetweenDataStructures(
                        false);
                }
                catch
                {
                    // Any exception from restoring references is replaced by this
                    // ArgumentException. The field already holds the loaded structure, and the
                    // previous structure is not put back.
                    throw new ArgumentException(
                        "Project load failed");
                }
                // check data base consistency
                
                if (! m_torneTecNodeManager.GetdSPACENodeConsistencyChecker().CheckProjectDataConsistency())
                {                    
                    // The load is rejected if the project data is inconsistent. As above, the new
                    // node structure stays assigned when this throws.
                    throw new ArgumentException(
                        "Project load failed");
                }
                // check configuration consistency
                if (! m_torneTecNodeManager.GetdSPACENodeConsistencyChecker().CheckConfigurationConsistency(true))
                {
                    // The configuration consistency check is called with true. A false result ends
                    // the load the same way as the data check.
                    throw new ArgumentException(
                        "Project load failed");
                }

                // The code assumes at least one Root element exists. Index 0 throws if the list is
                // empty.
                IElement dSPACENODEElement = this.m_torneTecNodeData.GetElements(EElementType.Root)[0];

                // A null DataManagerAssemblyVersion marks a project saved without a version stamp.
                // Such projects get LPDUs created, port parameters updated and payload length
                // manipulation updated, in that order, and are then stamped with the running
                // assembly's version.
                if (dSPACENODEElement.GetParameter("DataManagerAssemblyVersion").Value == null)
                {
                    // create LPDU's, update port parameters and payload length manipulation
                    ((torneTecNodeConfigurationSupporter)m_torneTecNodeManager.GetdSPACENodeConfigurationSupporter()).CreateLPDUsAfterOldProjecLoad(false);
                    ((torneTecNodeConfigurationSupporter)m_torneTecNodeManager.GetdSPACENodeConfigurationSupporter()).UpdatePortParametersAfterOldProjecLoad(false);
                    ((torneTecNodeConfigurationSupporter)m_torneTecNodeManager.GetdSPACENodeConfigurationSupporter()).UpdateFramePayloadLengthManipulationProperty(false);
                    // After this stamp, the check below compares the running assembly's version
                    // rather than a missing value.
                    dSPACENODEElement.GetParameter("DataManagerAssemblyVersion").Value = Assembly.GetExecutingAssembly().GetName().Version;
                }

                Version version1_9_0_1 = new Version(1,9,0,1);

                if ((Version)dSPACENODEElement.GetParameter("DataManagerAssemblyVersion").Value < version1_9_0_1)
                {
                    // update payload length manipulation
                    ((torneTecNodeConfigurationSupporter)m_torneTecNodeManager.GetdSPACENodeConfigurationSupporter()).UpdateFramePayloadLengthManipulationProperty(false);
                    dSPACENODEElement.GetParameter("DataManagerAssemblyVersion").Value = Assembly.GetExecutingAssembly().GetName().Version;
                }

                //WCET rounding check
                IElement hilApplicationTaskContainer =
                this.m_torneTecNodeData.GetElements(EElementType.Root)[0].
                            GetChilds(EElementType.Cluster)[0].
                            GetChilds(EElementType.ECU)[0];

                // The task container is the first ECU of the first cluster of the first root. Each
                // [0] throws if its level is empty. The array is sized to the current number of
                // ground state tasks so the old WCETs can be saved before the refresh.
                uint[] WCETValues = new uint[hilApplicationTaskContainer.GetChilds(
                                                  EElementType.HILGroundStateTask).Count];
                // The index pairs each task with its array slot in both loops.
                int index = 0;
                bool WCETRoundingDeviationFlag = false;

                foreach (IElement task in
                hilApplicationTaskContainer.GetChilds(
                              EElementType.HILGroundStateTask))
                {
                    // The conversion uses en-US formatting. A null value converts to 0, while text
                    // that is not numeric or is out of range for uint throws and ends the load.
                    WCETValues[index] = Convert.ToUInt32(task.GetParameter("WCET").Value, CultureInfo.GetCultureInfo("en-US"));
                    index++;
                }

                ((torneTecNodeConfigurationSupporter)
                m_torneTecNodeManager.GetdSPACENodeConfigurationSupporter()).
                RefreshAllTasksWCETs(hilApplicationTaskContainer); 

                // The second pass relies on GetChilds returning the same tasks in the same order
                // after RefreshAllTasksWCETs. Otherwise, values would be compared with the wrong
                // task or the index would run past the array.
                index = 0;
                foreach (IElement task in
                hilApplicationTaskContainer.GetChilds(
                EElementType.HILGroundStateTask))
                {

                    // A task counts as changed when its refreshed WCET differs from the saved one.
                    // For example, saved values [100, 250] refreshed to [100, 251] set the flag
                    // because of the second task.
                    if (WCETValues[index] != Convert.ToUInt32(task.GetParameter("WCET").Value, CultureInfo.GetCultureInfo("en-US")))
                    {
                        WCETRoundingDeviationFlag = true;
                    }
                    index++;
                }

                // Only one message is sent, however many tasks changed, with this as sender and no
                // payload.
                if (WCETRoundingDeviationFlag)
                {
                    this.m_SendMessage(MessageIDList.EIDWCETRoundingDeviation,
                                                              MessagePriority.VeryImportant,
                                                              this,
                                                              null);
                }
            }
        }
        #endregion

        #region GetDeserializationType

        /// <summary>
        /// Returns the deserialization type and an assembly
        /// name to an objectType.
        /// </summary>
        /// <param name="assemblyName">
        /// Informs about the assembly that is responsible for the type.
        /// </param>
        /// <param name="typeName">
        /// The type that will be deserialized next.
        /// </param>
        /// <returns>
        /// The type that is used for deserialization.
        /// </returns>
        public Type GetDeserializationType(AssemblyName assemblyName, string typeName)
        {
            // Null is the result for any assembly or type name that is not listed.
            System.Type returnType = null;
            
            // The comparison is exact and case-sensitive. Either assembly name selects the first
            // table, so InternalData and ECUNetworkFileInfo names are resolved even when they are
            // reported under the Interfaces assembly.
            if ((String.Compare(
                "torneTec.FlexRayMM.DataManager",
                assemblyName.Name) == 0) ||
                (String.Compare(
                "torneTec.FlexRayMM.DataManager.Interfaces",
                assemblyName.Name) == 0))
            {
                // Only full type names match. A short name or a different namespace falls to the
                // default branch and yields null.
                switch (typeName)
                {
                    case "torneTec.FlexRayMM.DataManager.InternalData.DataStructure":
                        returnType = typeof(torneTec.FlexRayMM.DataManager.InternalData.DataStructure);
                        break;

                    case "torneTec.FlexRayMM.DataManager.InternalData.Channel":
                        returnType = typeof(torneTec.FlexRayMM.DataManager.InternalData.Channel);
                        break;

                    case "torneTec.FlexRayMM.DataManager.InternalData.Cluster":
                        returnType = typeof(torneTec.FlexRayMM.DataManager.InternalData.Cluster);
                        break;

                    case "torneTec.FlexRayMM.DataManager.InternalData.CommunicationController":
                        returnType = typeof(torneTec.FlexRayMM.DataManager.InternalData.CommunicationController);
                        break;

                    case "torneTec.FlexRayMM.DataManager.InternalData.ECU":
                        returnType = typeof(torneTec.FlexRayMM.DataManager.InternalData.ECU);
                        break;

                    case "torneTec.FlexRayMM.DataManager.InternalData.HILApplicationTask":
                        returnType = typeof(torneTec.FlexRayMM.DataManager.InternalData.HILApplicationTask);
                        break;

                    case "torneTec.FlexRayMM.DataManager.InternalData.HILCCBuffer":
                        returnType = typeof(torneTec.FlexRayMM.DataManager.InternalData.HILCCBuffer);
                        break;

                    case "torneTec.FlexRayMM.DataManager.InternalData.HILCommunicationTask":
                        returnType = typeof(torneTec.FlexRayMM.DataManager.InternalData.HILCommunicationTask);
                        break;

                    case "torneTec.FlexRayMM.DataManager.InternalData.HILFrame":
                        returnType = typeof(torneTec.FlexRayMM.DataManager.InternalData.HILFrame);
                        break;

                    case "torneTec.FlexRayMM.DataManager.InternalData.HILGroundStateTask":
                        returnType = typeof(torneTec.FlexRayMM.DataManager.InternalData.HILGroundStateTask);
                        break;

                    case "torneTec.FlexRayMM.DataManager.InternalData.HILInPort":
                        returnType = typeof(torneTec.FlexRayMM.DataManager.InternalData.HILInPort);
                        break;

                    case "torneTec.FlexRayMM.DataManager.InternalData.HILOutPort":
                        returnType = typeof(torneTec.FlexRayMM.DataManager.InternalData.HILOutPort);
                        break;

                    case "torneTec.FlexRayMM.DataManager.InternalData.HILSignal":
                        returnType = typeof(torneTec.FlexRayMM.DataManager.InternalData.HILSignal);
                        break;

                    case "torneTec.FlexRayMM.DataManager.InternalData.HILSignalInstance":
                        returnType = typeof(torneTec.FlexRayMM.DataManager.InternalData.HILSignalInstance);
                        break;

                    case "torneTec.FlexRayMM.DataManager.InternalData.Root":
                        returnType = typeof(torneTec.FlexRayMM.DataManager.InternalData.Root);
                        break;

                    case "torneTec.FlexRayMM.DataManager.InternalData.EDataStructureType":
                        returnType = typeof(torneTec.FlexRayMM.DataManager.InternalData.EDataStructureType);
                        break;

                    // This is the type that ECUNetworkFileReader.DataObject returns. The reader's
                    // own GetDeserializationType returns null, so this table is what resolves it.
                    case "torneTec.FlexRayMM.DataManager.ECUNetworkReader.ECUNetworkFileInfo":
                        returnType = typeof(torneTec.FlexRayMM.DataManager.ECUNetworkReader.ECUNetworkFileInfo);
                        break;

                    case "torneTec.FlexRayMM.DataManager.InternalData.HILLPDU":
                        returnType = typeof(torneTec.FlexRayMM.DataManager.InternalData.HILLPDU);
                        break;

                    default:
                        returnType = null;
                        break;
                }
            }
            // The second table is used only when the first found nothing and the assembly is the
            // Interfaces one. Interfaces type names under the main assembly name therefore return
            // null.
            if ((returnType == null) &&
                (String.Compare(
                "torneTec.FlexRayMM.DataManager.Interfaces",
                assemblyName.Name) == 0))
            {
                switch (typeName)
                {
                    case "torneTec.FlexRayMM.DataManager.Interfaces.EElementType":
                        returnType = typeof(torneTec.FlexRayMM.DataManager.Interfaces.EElementType);
                        break;

                    case "torneTec.FlexRayMM.DataManager.Interfaces.EStartupSyncMode":
                        returnType = typeof(torneTec.FlexRayMM.DataManager.Interfaces.EStartupSyncMode);
                        break;

                    case "torneTec.FlexRayMM.DataManager.Interfaces.ETransmissionMode":
                        returnType = typeof(torneTec.FlexRayMM.DataManager.Interfaces.ETransmissionMode);
                        break;

                    case "torneTec.FlexRayMM.DataManager.Interfaces.ECommunciationTaskType":
                        returnType = typeof(torneTec.FlexRayMM.DataManager.Interfaces.ECommunciationTaskType);
                        break;

                    case "torneTec.FlexRayMM.DataManager.Interfaces.EBufferDirection":
                        returnType = typeof(torneTec.FlexRayMM.DataManager.Interfaces.EBufferDirection);
                        break;

                    case "torneTec.FlexRayMM.DataManager.Interfaces.EFrameTriggeringType":
                        returnType = typeof(torneTec.FlexRayMM.DataManager.Interfaces.EFrameTriggeringType);
                        break;                    
                    
                    case "torneTec.FlexRayMM.DataManager.Interfaces.EBufferingType":
                        returnType = typeof(torneTec.FlexRayMM.DataManager.Interfaces.EBufferingType);
                        break;

                    case "torneTec.FlexRayMM.DataManager.Interfaces.EFrameContentType":
                        returnType = typeof(torneTec.FlexRayMM.DataManager.Interfaces.EFrameContentType);
                        break;

                    case "torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType":
                        returnType = typeof(torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType);
                        break;

                    // An interface type is returned here, not a concrete class.
                    case "torneTec.FlexRayMM.DataManager.Interfaces.IElement":
                        returnType = typeof(torneTec.FlexRayMM.DataManager.Interfaces.IElement);
                        break;

                    case "torneTec.FlexRayMM.DataManager.Interfaces.EFrameDirection":
                        returnType = typeof(torneTec.FlexRayMM.DataManager.Interfaces.EFrameDirection);
                        break;

                    case "torneTec.FlexRayMM.DataManager.Interfaces.ESupportedBoardType":
                        returnType = typeof(torneTec.FlexRayMM.DataManager.Interfaces.ESupportedBoardType);
                        break;

                    case "torneTec.FlexRayMM.DataManager.Interfaces.ESupportedIOBoardType":
                        returnType = typeof(torneTec.FlexRayMM.DataManager.Interfaces.ESupportedIOBoardType);
                        break;

                    case "torneTec.FlexRayMM.DataManager.Interfaces.EBufferTransmissionMode":
                        returnType = typeof(torneTec.FlexRayMM.DataManager.Interfaces.EBufferTransmissionMode);
                        break;

                    case "torneTec.FlexRayMM.DataManager.Interfaces.EBitCountingPolicyType":
                        returnType = typeof(torneTec.FlexRayMM.DataManager.Interfaces.EBitCountingPolicyType);
                        break;

                    case "torneTec.FlexRayMM.DataManager.Interfaces.EFlexRayKeySlotType":
                        returnType = typeof(torneTec.FlexRayMM.DataManager.Interfaces.EFlexRayKeySlotType);
                        break;

                    default:
                        returnType = null;
                        break;
                }
            }
            // The result is one of the listed types or null. It never throws for unknown input.
            return returnType;
        }
        #endregion
        #endregion
    }
}
