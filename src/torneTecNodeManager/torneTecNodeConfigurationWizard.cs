using System;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.torneTecNodeManager
{
   /// <summary>
   /// torneTecNodeConfigurationWizard provides methods to semiautomatically configure torneTec nodes.
   /// </summary>
   internal class torneTecNodeConfigurationWizard : IdSPACENodeConfigurationWizard
   {
      /// <summary>
      /// Reference to the configuration supporter used by the configuration wizard.
      /// </summary>
      private torneTecNodeConfigurationSupporter m_torneTecNodeConfigurationSupporter;

      /// <summary>
      /// Reference to the consistency checker used by the configuration wizard.
      /// </summary>
      private torneTecNodeConsistencyChecker m_torneTecNodeConsistencyChecker;

      /// <summary>
      /// Reference to the HW assignment engine used by the configuration wizard.
      /// </summary>
      private AutomaticFramesToBuffersAssignmentEngine m_HWAssignmentEngine;

      /// <summary>
      /// Reference to the ECU network data structure.
      /// </summary>
      private IDataStructureSuperUser m_ECUNetworkData;

      /// <summary>
      /// Reference to the HIL nodes data structure.
      /// </summary>
      private IDataStructureSuperUser m_torneTecNodeData;

      /// <summary>
      /// Reference to the automatically created FTCOM task for static deliver.
      /// </summary>
      private IElement m_FTComTaskStaticDeliver;

      /// <summary>
      /// Reference to the automatically created FTCOM task for static fetch.
      /// </summary>
      private IElement m_FTComTaskStaticFetch;

      /// <summary>
      /// Reference to the automatically created FTCOM task for dynamic deliver.
      /// </summary>
      private IElement m_FTComTaskDynamicDeliver;

      /// <summary>
      /// Reference to the automatically created FTCOM task for dynamic fetch.
      /// </summary>
      private IElement m_FTComTaskDynamicFetch;

      /// <summary>
      /// Indicates if the dynamic fetch task is successfully assigned.
      /// </summary>
      private bool DynamicFetchSuccessfulAssigmnent;

      /// <summary>
      /// Indicates if the dynamic deliver task is successfully assigned.
      /// </summary>
      private bool DynamicDeliverSuccessfulAssigmnent;

      /// <summary>
      /// Indicates if the static fetch task is successfully assigned.
      /// </summary>
      private bool StaticFetchSuccessfulAssigmnent;

      /// <summary>
      /// Indicates if the static deliver task is successfully assigned.
      /// </summary>
      private bool StaticDeliverSuccessfulAssigmnent;

      /// <summary>
      /// Reference to the send message delegate.
      /// </summary>
      private SendMessage m_SendMessage;

      /// <summary>
      /// Returns a format provider, which provides number formatting information. Used for converting to and from string.
      /// </summary>
      private IFormatProvider formatProvider;

      /// <summary>
      /// Constructor of the class. Initializes all members of the class.
      /// </summary>
      /// <param name="torneTecNodeConfigurationSupporter">Refers the configuration supporter used by the configuration wizard.</param>
      /// <param name="torneTecNodeConsistencyChecker">Refers the consistency checker used by the configuration wizard.</param>
      /// <param name="sendMessage">Provides a callback into MessageBar or logfile.</param>
      public torneTecNodeConfigurationWizard(IdSPACENodeConfigurationSupporter torneTecNodeConfigurationSupporter,
                                                         IdSPACENodeConsistencyChecker torneTecNodeConsistencyChecker,
                                                         SendMessage sendMessage)
      {
         m_SendMessage = sendMessage;

         m_torneTecNodeConfigurationSupporter = (torneTecNodeConfigurationSupporter) torneTecNodeConfigurationSupporter;
         m_torneTecNodeConsistencyChecker = (torneTecNodeConsistencyChecker) torneTecNodeConsistencyChecker;
         m_HWAssignmentEngine = new AutomaticFramesToBuffersAssignmentEngine(m_ECUNetworkData, m_torneTecNodeData, sendMessage);

         // All failure flags start as true, meaning no assignment has failed yet.
         DynamicFetchSuccessfulAssigmnent = true;
         DynamicDeliverSuccessfulAssigmnent = true;
         StaticFetchSuccessfulAssigmnent = true;
         StaticDeliverSuccessfulAssigmnent = true;

         // A fixed en-US culture makes numeric parameter conversions independent of the machine's
         // regional settings.
         formatProvider = System.Globalization.CultureInfo.GetCultureInfo( "en-US" );
      }

      /// <summary>
      /// Refreshes the internal state of the configurationWizard.
      /// </summary>
      public void RefreshAfterECUNetworkRead()
      {
      }

      /// <summary>
      /// Sets the references to the internal data structures of the ECU network and the torneTec nodes.
      /// </summary>
      /// <remarks>
      /// The ConfigurationWizard does not store the references to the data structures. The reason is that sometimes the data 
      /// structures are reloaded. Instead the ConfigurationWizard will update its references each time a user operation is
      /// started.
      /// </remarks>
      /// <param name="ECUNetworkData">References to the ECU network data.</param>
      /// <param name="torneTecNodeData">References to the torneTec node data.</param>
      internal void SetDataStructuresReferences(IDataStructureSuperUser ECUNetworkData, IDataStructureSuperUser torneTecNodeData)
      {
         // The references are refreshed at the start of each user operation, because the data
         // structures may be reloaded in between.
         m_ECUNetworkData = ECUNetworkData;
         m_torneTecNodeData = torneTecNodeData;

         // Reset the pointers on the task objects
         m_FTComTaskStaticDeliver = null;
         // These cached tasks may belong to the previous structures, so the getters must look them
         // up again.
         m_FTComTaskDynamicFetch = null;
         m_FTComTaskStaticFetch = null;
         m_FTComTaskDynamicDeliver = null;

         // The HW assignment engine must work on the same structures as the wizard.
         m_HWAssignmentEngine.SetDataStructuresReferences(ECUNetworkData, torneTecNodeData);
      }

      /// <summary>
      /// Method to automatically assigns a configured communication between a torneTec node's receiving point of a 
      /// HIL signal instance (Describing point) and an ECU signal copy (Referrenced point).
      /// </summary>
      /// <param name="nodeId">Refers the element ID of the torneTec node owning the communication frame.</param>
      /// <param name="signalInstanceId">Refers the element ID containing all needed information about torneTec node's signal instance.</param>
      /// <param name="portId">Refers the element ID containing all needed information about torneTec node's FlexRay port.</param>
      /// <exception cref="ElementDoesNotExistException">Thrown when some with the specified IDs does not exist in the torneTec nodes data structure.</exception>
      public void AutomaticallyAssignSignalToTask(string nodeId, string signalInstanceId, string portId)
      {
         // All three IDs must exist in the torneTec node data before any element is read.
         if (!m_torneTecNodeData.ContainsElement(nodeId))
         {
            throw new ElementDoesNotExistException(nodeId);
         }
         if (!m_torneTecNodeData.ContainsElement(signalInstanceId))
         {
            throw new ElementDoesNotExistException(signalInstanceId);
         }
         if (!m_torneTecNodeData.ContainsElement(portId))
         {
			 throw new ElementDoesNotExistException( portId );
		 }
		 
		 IElement ECUHILNode = (IElement) m_torneTecNodeData.GetElement( nodeId );
         ESupportedBoardType boardType = (ESupportedBoardType) ECUHILNode.GetParameter( "BoardType" ).Value;
         IElement ECUHILSignalInstance = (IElement) m_torneTecNodeData.GetElement( signalInstanceId );
         IElement ECUHILPort = (IElement) m_torneTecNodeData.GetElement( portId );
         // The frame type is taken from the ECU frame referenced by the first HILFrame parent of
         // the signal instance. A signal instance with no HILFrame parent throws here.
         IElement ECUHILFrame = (IElement) ECUHILSignalInstance.GetParents( EElementType.HILFrame )[0].GetParameter( "ECUFrameRef" ).Value;
         // An output port needs a deliver task, and any other port type needs a fetch task. The
         // frame triggering type then picks the static or the dynamic variant.
         if ( ECUHILPort.Type == EElementType.HILOutPort )
         {
            if ( (EFrameTriggeringType) ECUHILFrame.GetParameter( "FrameTriggeringType" ).Value != EFrameTriggeringType.Static)
            {
               FTComTaskDynamicDeliver( nodeId );
            }
            else
            {
               FTComTaskStaticDeliver( nodeId );
            }
         }
         else
         {
            if ( (EFrameTriggeringType) ECUHILFrame.GetParameter( "FrameTriggeringType" ).Value != EFrameTriggeringType.Static)
            {
               FTComTaskDynamicFetch( nodeId );
            }
            else
            {
               FTComTaskStaticFetch( nodeId );
            }
         }
         // Timing must be calibrated before assigning. Calibration may delete an invalid task, and
         // assignment to a missing task is skipped.
         CalibrateTasksTiming(boardType);

         AssignSignalToWizardTask( ECUHILNode, ECUHILSignalInstance, ECUHILPort);
      }

      /// <summary>
      /// Method to automatically create and configure all needed tasks for all existing communications in a torneTec node.
      /// </summary>
      /// <param name="nodeId">Refers the element ID of the torneTec node owning the communication frame.</param>
      /// <exception cref="ElementDoesNotExistException">Thrown when element with the specified ID does not exist in the torneTec nodes data structure.</exception>
      /// <exception cref="IncorrectElementTypeException">Thrown when element with the specified ID is not of correct type.</exception>
      public void AutomaticallyCreateAndConfigureTasks(string nodeId)
      {
         if (!m_torneTecNodeData.ContainsElement(nodeId))
         {
            throw new ElementDoesNotExistException(nodeId);
         }

         IElement ECUHILNode = (IElement) m_torneTecNodeData.GetElement( nodeId );
         if (ECUHILNode.Type != EElementType.ECU)
         {
            throw new IncorrectElementTypeException(nodeId, ECUHILNode.Type);
         }

         ESupportedBoardType boardType = (ESupportedBoardType) ECUHILNode.GetParameter( "BoardType" ).Value;
         // The failure flags are reset at the start of every run. AutomaticallyAssignSignalToTask
         // does not reset them, so its failures stay set until the next run of this method.
         DynamicFetchSuccessfulAssigmnent = true;
         DynamicDeliverSuccessfulAssigmnent = true;
         StaticFetchSuccessfulAssigmnent = true;
         StaticDeliverSuccessfulAssigmnent = true;

         IElement ECUHILFrame;

         #region Automatically configure and assigns communication tasks
         // These flags make sure each deliver task getter is called at most once per run, however
         // many frames need that task.
         bool fDynamicDeliver = false;
         bool fStaticDeliver = false;
         // Automatically creating COM TX tasks
         foreach (IElement ECUHILPORT in m_torneTecNodeData.GetElements(EElementType.HILOutPort))
         {
            foreach (IElement ECUHILFrameInstance in ECUHILPORT.GetChilds(EElementType.HILFrame))
            {
               ECUHILFrame = (IElement) ECUHILFrameInstance.GetParameter( "ECUFrameRef" ).Value;
               if ( (EFrameTriggeringType) ECUHILFrame.GetParameter( "FrameTriggeringType" ).Value != EFrameTriggeringType.Static)
               {
                  if (fDynamicDeliver == false)
                  {
                     fDynamicDeliver = true;
                     FTComTaskDynamicDeliver(nodeId); // creates COM-tasks if they are not configured yet
                  }
               }
               else
               {
                  if (fStaticDeliver == false)
                  {
                     fStaticDeliver = true;
                     FTComTaskStaticDeliver(nodeId); // creates COM-tasks if they are not configured yet
                  }
               }
               // Once both deliver tasks have been requested, no further frames need to be
               // inspected.
               if ((fDynamicDeliver == true) && (fStaticDeliver == true))
               {
                  break;
               }
            }

            // Leaves the outer port loop as well, once both tasks are handled.
            if ((fDynamicDeliver == true) && (fStaticDeliver == true))
            {
               break;
            }
         }

         // Automatically creating COM RX tasks
         bool fDynamicFetch = false;
         // The same pattern as for TX, for the fetch tasks on input ports.
         bool fStaticFetch = false;
         foreach (IElement ECUHILPORT in m_torneTecNodeData.GetElements(EElementType.HILInPort))
         {
            foreach (IElement ECUHILFrameInstance in ECUHILPORT.GetChilds(EElementType.HILFrame))
            {
               ECUHILFrame = (IElement) ECUHILFrameInstance.GetParameter( "ECUFrameRef" ).Value;
               if ( (EFrameTriggeringType) ECUHILFrame.GetParameter( "FrameTriggeringType" ).Value != EFrameTriggeringType.Static)
               {
                  if (fDynamicFetch == false)
                  {
                     fDynamicFetch = true;
                     FTComTaskDynamicFetch(nodeId); // creates COM-tasks if they are not configured yet
                  }
               }
               else
               {
                  if (fStaticFetch == false)
                  {
                     fStaticFetch = true;
                     FTComTaskStaticFetch(nodeId); // creates COM-tasks if they are not configured yet
                  }
               }
               if ((fDynamicFetch == true) && (fStaticFetch == true))
               {
                  break;
               }
            }

            if ((fDynamicFetch == true) && (fStaticFetch == true))
            {
               break;
            }
         }
         // Runs once after all needed tasks exist, so every offset is calculated with the final
         // task count.
         CalibrateTasksTiming(boardType);

         // Automatically assigns signals to Com Tasks
         foreach (IElement HILSignalInstance in m_torneTecNodeData.GetElements(EElementType.HILSignalInstance))
         {
            // Signals on output ports are assigned first, then frames, then the same for input
            // ports.
            foreach (IElement HILPort in HILSignalInstance.GetParents(EElementType.HILOutPort))
            {
                AssignSignalToWizardTask( ECUHILNode, HILSignalInstance, HILPort );
            }
         }

         // Automatically assigns frames to Com Tasks
         foreach (IElement HILFrame in m_torneTecNodeData.GetElements(EElementType.HILFrame))
         {
            // A frame is assigned as a whole only when it holds no signal instances. Frames with
            // signals are handled through their signals above.
            if( HILFrame.GetChilds(EElementType.HILSignalInstance).Count == 0)
            {
               foreach (IElement HILPort in HILFrame.GetParents(EElementType.HILOutPort))
               {
                  AssignFrameToWizardTask (ECUHILNode, HILFrame, HILPort);
               }
            }
         }

         // Automatically assigns received signals to Com Tasks
         foreach (IElement HILSignalInstance in m_torneTecNodeData.GetElements(EElementType.HILSignalInstance))
         {
            foreach (IElement HILPort in HILSignalInstance.GetParents(EElementType.HILInPort))
            {
                AssignSignalToWizardTask( ECUHILNode, HILSignalInstance, HILPort );
            }
         }

         // Automatically assigns received frames to Com Tasks
         foreach (IElement HILFrame in m_torneTecNodeData.GetElements(EElementType.HILFrame))
         {
            if( HILFrame.GetChilds(EElementType.HILSignalInstance).Count == 0)
            {
               foreach (IElement HILPort in HILFrame.GetParents(EElementType.HILInPort))
               {
                  AssignFrameToWizardTask (ECUHILNode, HILFrame, HILPort);
               }
            }
         }
         #endregion

         #region Handle errors
         // Failures were recorded during assignment. Here they are reported once per task type
         // instead of once per signal or frame.
         if(DynamicFetchSuccessfulAssigmnent == false)
         {
            m_SendMessage(MessageIDList.HILNODE_WIZARD_ASSIGNFAILED,
						   MessagePriority.Debug,
						   this, m_FTComTaskDynamicFetch.ShortName);
         }

         if(DynamicDeliverSuccessfulAssigmnent == false)
         {
            m_SendMessage(MessageIDList.HILNODE_WIZARD_ASSIGNFAILED,
						   MessagePriority.Debug,
						   this, m_FTComTaskDynamicDeliver.ShortName);
         }

         if(StaticFetchSuccessfulAssigmnent == false)
         {
            m_SendMessage(MessageIDList.HILNODE_WIZARD_ASSIGNFAILED,
						   MessagePriority.Debug,
						   this, m_FTComTaskStaticFetch.ShortName);
         }

         if(StaticDeliverSuccessfulAssigmnent == false)
         {
            m_SendMessage(MessageIDList.HILNODE_WIZARD_ASSIGNFAILED,
						   MessagePriority.Debug,
						   this, m_FTComTaskStaticDeliver.ShortName);
         }

         // Remove empty tasks
         if ((m_FTComTaskDynamicDeliver != null) && 
            (m_FTComTaskDynamicDeliver.GetChilds(EElementType.HILInPort).Count == 0) &&
            (m_FTComTaskDynamicDeliver.GetChilds(EElementType.HILOutPort).Count == 0))
         {
            // A task that ended up with no input or output port children is deleted. Its reference
            // is cleared so the next run creates it again if needed.
            m_torneTecNodeConfigurationSupporter.RemoveTask(m_FTComTaskDynamicDeliver.Id);
            m_FTComTaskDynamicDeliver = null;
         }
         if ((m_FTComTaskDynamicFetch != null) && 
            (m_FTComTaskDynamicFetch.GetChilds(EElementType.HILInPort).Count == 0) &&
            (m_FTComTaskDynamicFetch.GetChilds(EElementType.HILOutPort).Count == 0))
         {
            m_torneTecNodeConfigurationSupporter.RemoveTask(m_FTComTaskDynamicFetch.Id);
            m_FTComTaskDynamicFetch = null;
         }
         if ((m_FTComTaskStaticFetch != null) && 
            (m_FTComTaskStaticFetch.GetChilds(EElementType.HILInPort).Count == 0) &&
            (m_FTComTaskStaticFetch.GetChilds(EElementType.HILOutPort).Count == 0))
         {
            m_torneTecNodeConfigurationSupporter.RemoveTask(m_FTComTaskStaticFetch.Id);
            m_FTComTaskStaticFetch = null;
         }
         if ((m_FTComTaskStaticDeliver != null) && 
            (m_FTComTaskStaticDeliver.GetChilds(EElementType.HILInPort).Count == 0) &&
            (m_FTComTaskStaticDeliver.GetChilds(EElementType.HILOutPort).Count == 0))
         {
            m_torneTecNodeConfigurationSupporter.RemoveTask(m_FTComTaskStaticDeliver.Id);
            m_FTComTaskStaticDeliver = null;
         }
         #endregion
      }
      
      /// <summary>
      /// Method to automatically assigns FlexRay frames to communication controllers and buffers.
      /// </summary>
      /// <param name="nodeId">Refers the element ID of the torneTec node owning the FlexRay frames.</param>
      public void AutomaticallyAssignFramesToCCsAndBuffers(string nodeId)
      {
         // Buffer and CC assignment is left entirely to the HW assignment engine.
         m_HWAssignmentEngine.AutomaticallyAssignFramesToCCsAndBuffers(nodeId);
      }

      /// <summary>
      /// Sets transmission mode of all static TX buffers of all CCs of the specified torneTec node
      /// </summary>
      /// <param name="nodeId">Refers the element ID of the torneTec node owning the FlexRay buffers.</param>
      /// <param name="transmissionMode">Used transmission mode for static buffers.</param>
      public void SetStaticTXBuffersTransmissionMode(string nodeId, EBufferTransmissionMode transmissionMode)
      {
         // The mode is stored on the engine before it is applied, so
         // GetStaticTXBuffersTransmissionMode returns it afterwards.
         m_HWAssignmentEngine.BufferTransmissionMode = transmissionMode;
         m_HWAssignmentEngine.SetStaticTXBuffersTransmissionMode(nodeId, transmissionMode);
      }

      /// <summary>
      /// Retrieves the transmission mode at the moment.
      /// </summary>
      /// <param name="nodeId">Refers the element ID of the torneTec node owning the FlexRay buffers.</param>
      /// <returns>Retrieves the used transmission mode at the moment.</returns>
      public EBufferTransmissionMode GetStaticTXBuffersTransmissionMode(string nodeId)
      {
         // Returns the engine's current mode whatever nodeId is passed.
         return m_HWAssignmentEngine.BufferTransmissionMode;
      }

      /// <summary>
      /// Assign signal instance of HILNode to corresponding  wizard task.
      /// </summary>
      /// <param name="HILNode">Refers a HIL Node Element.</param>
      /// <param name="HILSignalInstance">Refers a HIL Signal.</param>
      /// <param name="HILPort">Refers a HIL Port.</param>
      private void AssignSignalToWizardTask(IElement HILNode, IElement HILSignalInstance, IElement HILPort)
      {
         // The static or dynamic choice follows the triggering type of the ECU frame referenced by
         // the signal's first HILFrame parent.
         IElement HILFrame = (IElement) HILSignalInstance.GetParents( EElementType.HILFrame )[0].GetParameter( "ECUFrameRef" ).Value;
         if (HILPort.Type == EElementType.HILOutPort)
         {
            if ( (EFrameTriggeringType) HILFrame.GetParameter( "FrameTriggeringType" ).Value != EFrameTriggeringType.Static)
            {
               // Assignment is only attempted when the task exists and the checker reports the
               // signal as compatible. A missing task or an incompatible signal is skipped without
               // setting a failure flag. Only a failed AssignSignalToTask clears the flag.
               if ((m_FTComTaskDynamicDeliver != null) && 
                  (m_torneTecNodeConsistencyChecker.IsSignalWithTaskCompatible(HILSignalInstance.Id, m_FTComTaskDynamicDeliver.Id, HILPort.Id, true)) &&
                  (m_torneTecNodeConfigurationSupporter.AssignSignalToTask(m_FTComTaskDynamicDeliver.Id, HILSignalInstance.Id, HILPort.Id, true, true) == false))
               {
                  DynamicDeliverSuccessfulAssigmnent = false;
               }
            }
            else
            {
               if ((m_FTComTaskStaticDeliver != null) && 
                  (m_torneTecNodeConsistencyChecker.IsSignalWithTaskCompatible(HILSignalInstance.Id, m_FTComTaskStaticDeliver.Id, HILPort.Id, true)) &&
                  (m_torneTecNodeConfigurationSupporter.AssignSignalToTask(m_FTComTaskStaticDeliver.Id, HILSignalInstance.Id, HILPort.Id, true, true) == false))
               {
                  StaticDeliverSuccessfulAssigmnent = false;
               }
            }
         }
         else
         {
            if ( (EFrameTriggeringType) HILFrame.GetParameter( "FrameTriggeringType" ).Value != EFrameTriggeringType.Static)
            {
               if ((m_FTComTaskDynamicFetch != null) && 
                  (m_torneTecNodeConsistencyChecker.IsSignalWithTaskCompatible(HILSignalInstance.Id, m_FTComTaskDynamicFetch.Id, HILPort.Id, true)) &&
                  (m_torneTecNodeConfigurationSupporter.AssignSignalToTask(m_FTComTaskDynamicFetch.Id, HILSignalInstance.Id, HILPort.Id, true, true) == false))
               {
                  DynamicFetchSuccessfulAssigmnent = false;
               }
            }
            else
            {
               if ((m_FTComTaskStaticFetch != null) && 
                  (m_torneTecNodeConsistencyChecker.IsSignalWithTaskCompatible(HILSignalInstance.Id, m_FTComTaskStaticFetch.Id, HILPort.Id, true)) &&
                  (m_torneTecNodeConfigurationSupporter.AssignSignalToTask(m_FTComTaskStaticFetch.Id, HILSignalInstance.Id, HILPort.Id, true, true) == false))
               {
                  StaticFetchSuccessfulAssigmnent = false;
               }
            }
         }
      }

      /// <summary>
      /// Assign frame of HILNode to corresponding  wizard task.
      /// </summary>
      /// <param name="HILNode">Refers a HIL Node Element.</param>
      /// <param name="HILFrame">Refers a HIL Frame.</param>
      /// <param name="HILPort">Refers a HIL Port.</param>
      private void AssignFrameToWizardTask(IElement HILNode, IElement HILFrame, IElement HILPort)
      {
         // Unlike signals, the HIL frame itself carries the ECUFrameRef that decides between a
         // static and a dynamic task.
         IElement ECUHILFrame = (IElement) HILFrame.GetParameter( "ECUFrameRef" ).Value;
         if (HILPort.Type == EElementType.HILOutPort)
         {
            if ( (EFrameTriggeringType) ECUHILFrame.GetParameter( "FrameTriggeringType" ).Value != EFrameTriggeringType.Static)
            {
               // Same rule as for signals: a missing task or an incompatible frame is skipped, and
               // only a failed AssignFrameToTask sets the failure flag.
               if ((m_FTComTaskDynamicDeliver != null) && 
                  (m_torneTecNodeConsistencyChecker.IsFrameWithTaskCompatible(HILFrame.Id, m_FTComTaskDynamicDeliver.Id, HILPort.Id, true)) &&
                  (m_torneTecNodeConfigurationSupporter.AssignFrameToTask(m_FTComTaskDynamicDeliver.Id, HILFrame.Id, HILPort.Id, true, true) == false))
               {
                  DynamicDeliverSuccessfulAssigmnent = false;
               }
            }
            else
            {
               if ((m_FTComTaskStaticDeliver != null) && 
                  (m_torneTecNodeConsistencyChecker.IsFrameWithTaskCompatible(HILFrame.Id, m_FTComTaskStaticDeliver.Id, HILPort.Id, true)) &&
                  (m_torneTecNodeConfigurationSupporter.AssignFrameToTask(m_FTComTaskStaticDeliver.Id, HILFrame.Id, HILPort.Id, true, true) == false))
               {
                  StaticDeliverSuccessfulAssigmnent = false;
               }
            }
         }
         else
         {
            if ( (EFrameTriggeringType) ECUHILFrame.GetParameter( "FrameTriggeringType" ).Value != EFrameTriggeringType.Static)
            {
               if ((m_FTComTaskDynamicFetch != null) && 
                  (m_torneTecNodeConsistencyChecker.IsFrameWithTaskCompatible(HILFrame.Id, m_FTComTaskDynamicFetch.Id, HILPort.Id, true)) &&
                  (m_torneTecNodeConfigurationSupporter.AssignFrameToTask(m_FTComTaskDynamicFetch.Id, HILFrame.Id, HILPort.Id, true, true) == false))
               {
                  DynamicFetchSuccessfulAssigmnent = false;
               }
            }
            else
            {
               if ((m_FTComTaskStaticFetch != null) && 
                  (m_torneTecNodeConsistencyChecker.IsFrameWithTaskCompatible(HILFrame.Id, m_FTComTaskStaticFetch.Id, HILPort.Id, true)) && 
                  (m_torneTecNodeConfigurationSupporter.AssignFrameToTask(m_FTComTaskStaticFetch.Id, HILFrame.Id, HILPort.Id, true, true) == false))
               {
                  StaticFetchSuccessfulAssigmnent = false;
               }
            }
         }
      }

      /// <summary>
      /// Checks if the specified task short name conforms to all restrictions introduced 
      /// by event controlled tasks related  to other tasks e.g SO898 11.3.5.
      /// </summary>
      /// <param name="nodeId">Refers a HIL node, that the task is related to.</param>
      /// <param name="shortName">Refers a name that should be checked for uniqness in the Node specified context.</param>
      private bool IsTaskShortNameUnique(string nodeId, string shortName)
      {
         bool ret = true;
         IElement HILNode = (IElement) m_torneTecNodeData.GetElement( nodeId );

         // A name must be unique across the node's application, communication and ground state
         // tasks together. The comparison is case-sensitive and ordinal, and later task kinds are
         // only searched while no match has been found.
         foreach(IElement element in HILNode.GetChilds(EElementType.HILApplicationTask))
         {
            if (element.ShortName == shortName)
            {
               ret = false;
            }
         }
         if (ret == true)
         {
            foreach(IElement element in HILNode.GetChilds(EElementType.HILCommunicationTask))
            {
               if(element.ShortName == shortName)
               {
                  ret = false;
               }
            }
         }
         if(ret == true)
         {
            foreach(IElement element in HILNode.GetChilds(EElementType.HILGroundStateTask))
            {
               if(element.ShortName == shortName)
               {
                  ret = false;
               }
            }
         }
         return ret;
      }

      /// <summary>
      /// Calculates the correct Offset of a task based on available gap of static and the estimated WCET
      /// of the Global Sync Task.
      /// </summary>
      /// <param name="TaskWCET">Task WCET - basis value to start calculations</param>
      /// <param name="taskCount">Number of all tasks</param>
      /// <param name="boardType">The concerning boardtype.</param>
      /// <returns>Corrected offset value.</returns>
      private int GetCorrectTimeBeforeGST(int TaskWCET, uint taskCount, ESupportedBoardType boardType)
      {
         // Returns -1 when the node data holds no ground state task. Callers treat any value of
         // zero or less as "no correction".
         int time = -1;
         if ( m_torneTecNodeData.GetElements( EElementType.HILGroundStateTask ).Count > 0)
         {
            int offset, wcet;
            int estimatedWCET;
            IElement GST;
            // Only the first ground state task found in the torneTec node data is used for the
            // calculation.
            GST = (IElement) m_torneTecNodeData.GetElements(EElementType.HILGroundStateTask)[0];

            wcet = Convert.ToInt32(GST.GetParameter("WCET").Value, formatProvider);
            offset = Convert.ToInt32(GST.GetParameter("Offset").Value, formatProvider);

            // The estimate uses the task count passed in, so the count must already include any
            // task that is about to be created.
            estimatedWCET = Convert.ToInt32(TimingAnalyzer.EstimateGSTWCETInAdvance(GST, taskCount, boardType), formatProvider);
            // If the GST is expected to grow with the task count, the growth is also taken off the
            // offset. This keeps the task clear of the enlarged GST. For example, with a GST
            // offset of 5000, a free space of 100, a task WCET of 150, an estimated WCET of 300
            // and a stored WCET of 250: 5000 - 100 - 150 - 50 = 4700.
            if (estimatedWCET > wcet)
            {
               time = offset - TimingAnalyzer.FreeSpaceBeforeGST - TaskWCET - (estimatedWCET - wcet);
            }
            else
            {
               time = offset - TimingAnalyzer.FreeSpaceBeforeGST - TaskWCET;
            }
         }
         return time;
      }

      /// <summary>
      /// Calibrates current un-initted Off-Before-GST offset of a task to a valid value
      /// </summary>
      /// <param name="Task">The concerning task.</param>
      /// <param name="boardType">The concerning boardtype.</param>
      private void CalibrateTaskOffsetAgainstGST(IElement Task, ESupportedBoardType boardType)
      {
         if ( Task != null )
         {
            int correctedOffset, currentOffset;
            IElement HILNode = Task.GetParents( EElementType.ECU )[0];

            int taskWCET = Convert.ToInt32( Task.GetParameter( "WCET" ).Value, formatProvider );
            // Counts the node's communication and application tasks, plus one, for the GST
            // estimate. This count is taken after task creation, so it includes the wizard tasks
            // that exist by now.
            uint tasks = Convert.ToUInt32( HILNode.GetChilds( EElementType.HILCommunicationTask ).Count +
                                           HILNode.GetChilds( EElementType.HILApplicationTask ).Count + 1 );
            correctedOffset = GetCorrectTimeBeforeGST( taskWCET, tasks, boardType );
            currentOffset = Convert.ToInt32( Task.GetParameter( "Offset" ).Value, formatProvider );

            // The stored offset is only lowered, never raised. The check correctedOffset > 0 also
            // keeps the value from going negative before it is converted to uint.
            if ( currentOffset > correctedOffset && correctedOffset > 0 )
            {
               currentOffset = correctedOffset;
               Task.GetParameter( "Offset" ).Value = Convert.ToUInt32( currentOffset, formatProvider );
            }
         }
      }

      /// <summary>
      /// Protects Taska Attributes for manually changes.
      /// </summary>
      /// <param name="Task">The Task itself.</param>
      private void ConfigureTaskParameters(IElement Task)
      {
         // The parameters locked here become read-only for the user. Calibrate the offset before
         // this call, since the calibration writes Offset.
         if ( Task != null )
         {
            ((Parameter)Task.GetParameter("ShortName")).Configurable  = false;
            ((Parameter)Task.GetParameter("Offset")).Configurable     = false;
            ((Parameter)Task.GetParameter("BaseCycle")).Configurable  = false;
            ((Parameter)Task.GetParameter("CycleRepetition")).Configurable = false;
            ((Parameter)Task.GetParameter("WCET")).Configurable  = false;
         }
      }

      /// <summary>
      /// Calibrates the timing of each task.
      /// </summary>
      /// <param name="boardType">The concerning boardtype.</param>
      private void CalibrateTasksTiming(ESupportedBoardType boardType)
      {
         // Calculatio of Offset.
         if (m_FTComTaskDynamicFetch != null)
         {
            // A task removed from the data since it was cached is forgotten here and is not
            // calibrated.
            if (!m_torneTecNodeData.ContainsElement(m_FTComTaskDynamicFetch.Id))
            {
               m_FTComTaskDynamicFetch  = null;
            }
            else
            {
               // The offset is calibrated before validation, so that the validity check sees the
               // offset corrected against the GST.
               CalibrateTaskOffsetAgainstGST(m_FTComTaskDynamicFetch, boardType);
               if(m_torneTecNodeConsistencyChecker.IsWizardTaskValid(m_FTComTaskDynamicFetch, true))
               {
                  ConfigureTaskParameters(m_FTComTaskDynamicFetch);
               }
               else
               {
                  // An invalid wizard task is deleted from the data, and its reference is cleared
                  // so later steps skip it. The message uses a fixed label because the element is
                  // gone.
                  m_torneTecNodeConfigurationSupporter.RemoveTask(m_FTComTaskDynamicFetch.Id);
                  m_FTComTaskDynamicFetch = null;
                  m_SendMessage(MessageIDList.HILNODE_WIZARD_ASSIGNFAILED,
							   MessagePriority.Debug,
							   this, "FTComTaskDynamicFetch");
               }
            }
         }
         if (m_FTComTaskDynamicDeliver != null)
         {
            if (!m_torneTecNodeData.ContainsElement(m_FTComTaskDynamicDeliver.Id))
            {
               m_FTComTaskDynamicDeliver = null;
            }
            else
            {
               CalibrateTaskOffsetAgainstGST(m_FTComTaskDynamicDeliver, boardType);
               if(m_torneTecNodeConsistencyChecker.IsWizardTaskValid(m_FTComTaskDynamicDeliver, true))
               {
                  ConfigureTaskParameters(m_FTComTaskDynamicDeliver);
               }
               else
               {
                  m_torneTecNodeConfigurationSupporter.RemoveTask(m_FTComTaskDynamicDeliver.Id);
                  m_FTComTaskDynamicDeliver = null;
                  m_SendMessage(MessageIDList.HILNODE_WIZARD_ASSIGNFAILED,
							   MessagePriority.Debug,
							   this, "FTComTaskDynamicDeliver");
               }
            }
         }
         if (m_FTComTaskStaticFetch != null)
         {
            if (!m_torneTecNodeData.ContainsElement(m_FTComTaskStaticFetch.Id))
            {
               m_FTComTaskStaticFetch = null;
            }
            else
            {
               CalibrateTaskOffsetAgainstGST(m_FTComTaskStaticFetch, boardType);
               if(m_torneTecNodeConsistencyChecker.IsWizardTaskValid(m_FTComTaskStaticFetch, true))
               {
                  ConfigureTaskParameters(m_FTComTaskStaticFetch);
               }
               else
               {
                  m_torneTecNodeConfigurationSupporter.RemoveTask(m_FTComTaskStaticFetch.Id);
                  m_FTComTaskStaticFetch = null;
                  m_SendMessage(MessageIDList.HILNODE_WIZARD_ASSIGNFAILED,
							   MessagePriority.Debug,
							   this, "FTComTaskStaticFetch");
               }
            }
         }
         if (m_FTComTaskStaticDeliver != null)
         {
            if (!m_torneTecNodeData.ContainsElement(m_FTComTaskStaticDeliver.Id))
            {
               m_FTComTaskStaticDeliver = null;
            }
            else
            {
               CalibrateTaskOffsetAgainstGST(m_FTComTaskStaticDeliver, boardType);
               if(m_torneTecNodeConsistencyChecker.IsWizardTaskValid(m_FTComTaskStaticDeliver, true))
               {
                  ConfigureTaskParameters(m_FTComTaskStaticDeliver);
               }
               else
               {
                  m_torneTecNodeConfigurationSupporter.RemoveTask(m_FTComTaskStaticDeliver.Id);
                  m_FTComTaskStaticDeliver = null;
                  m_SendMessage(MessageIDList.HILNODE_WIZARD_ASSIGNFAILED,
							   MessagePriority.Debug,
							   this, "FTComTaskStaticDeliver");
               }
            }
         }
      }

      /// <summary>
      /// Finds a unique name for STATIC or DYNAMIC or TASKS ONLY.
      /// </summary>
      /// <param name="nodeId">Refers a HIL node, that the task is related to.</param>
      /// <param name="shortName">Refers a name that should be checked for uniqness in the Node-specified context.</param>
      /// <returns>Function return the modified name.</returns>
      private string FindUniqueTaskShortName(string nodeId, string shortName)
      {
         uint counter = 1;
         string newShortName = shortName;
         
         // The loop ends at the first name no task of the node uses.
         while(IsTaskShortNameUnique(nodeId, newShortName) == false)
         {
            // The counter is appended to the original base name, not to the previous attempt. This
            // gives "ComTaskStaticDeliver", then "ComTaskStaticDeliver1", then
            // "ComTaskStaticDeliver2", and so on.
            newShortName = shortName + counter.ToString();
            counter++;
         }
         return newShortName;
      }

      /// <summary>
      /// Gets current static part deliver instance or creates the task if this one doesn't exist.
      /// </summary>
      /// <param name="nodeId">Refers a HIL node, that the task is related to.</param>
      /// <returns>Current static part deliver instance.</returns>
      private IElement FTComTaskStaticDeliver(string nodeId)
      {
         // The cached reference may point to a task that was removed or that belongs to a reloaded
         // data structure. It is dropped so that the task is looked up again.
         if ( ( m_FTComTaskStaticDeliver != null ) &&
              ( m_torneTecNodeData.ContainsElement( m_FTComTaskStaticDeliver.Id ) == false ) )
         {
            m_FTComTaskStaticDeliver = null;
         }

         if ( m_FTComTaskStaticDeliver == null )
         {
            // Reuses an existing communication task of the same type instead of creating a second
            // one. If several match, the last one found wins.
            foreach ( IElement HILTaskInstance in m_torneTecNodeData.GetElements( EElementType.HILCommunicationTask ) )
            {
               if ( (ECommunciationTaskType) HILTaskInstance.GetParameter( "TaskType" ).Value == ECommunciationTaskType.StaticDeliver)
               {
                  m_FTComTaskStaticDeliver = HILTaskInstance;
               }
            }

            if ( m_FTComTaskStaticDeliver == null)
            {
               // Timing parameters are read from the first cluster under the root element.
               IElementSuperUser FibexElement = (IElementSuperUser) m_torneTecNodeData.GetRootElement().GetChilds( EElementType.Cluster )[0];
               IElement ECUHILNode = (IElement) m_torneTecNodeData.GetElement( nodeId );
               ESupportedBoardType boardType = (ESupportedBoardType) ECUHILNode.GetParameter( "BoardType" ).Value;
               double StaticPartLength = Convert.ToDouble(FibexElement.GetParameter("StaticPartLength").Value, formatProvider);
               double DynamicPartLength = Convert.ToDouble(FibexElement.GetParameter("DynamicPartLength").Value, formatProvider);
               double gdMacrotick = Convert.ToDouble(FibexElement.GetParameter("gdMacrotick").Value, formatProvider);
               // gdStaticSlot is given in macroticks and is converted here to the same time unit
               // as gdMacrotick. For example, 50 × 1.375 = 68.75. The unboxing cast requires the
               // value to be stored as a uint, and any other boxed type throws
               // InvalidCastException.
               double gdStaticSlot = ((uint) FibexElement.GetParameter("gdStaticSlot").Value) * gdMacrotick;

               // Counts the tasks the node will hold: its communication and application tasks,
               // plus one. For example, 2 communication tasks and 3 application tasks give 6.
               uint taskCount = Convert.ToUInt32(ECUHILNode.GetChilds(EElementType.HILCommunicationTask).Count + 
                  ECUHILNode.GetChilds(EElementType.HILApplicationTask).Count + 1);

               // Each of the other three wizard tasks that does not exist yet is counted as well,
               // because it may still be created in this run. For example, 6 + 3 = 9 when none of
               // them exists.
               if (m_FTComTaskDynamicFetch == null)
               {
                  taskCount = taskCount + 1;
               }
               else
               {
                  if (m_torneTecNodeData.ContainsElement(m_FTComTaskDynamicFetch.Id) == false)
                  {
                     taskCount = taskCount + 1;
                  }
               }
               if (m_FTComTaskDynamicDeliver == null)
               {
                  taskCount = taskCount + 1;
               }
               else
               {
                  if (m_torneTecNodeData.ContainsElement(m_FTComTaskDynamicDeliver.Id) == false)
                  {
                     taskCount = taskCount + 1;
                  }
               }
               if (m_FTComTaskStaticFetch == null)
               {
                  taskCount = taskCount + 1;
               }
               else
               {
                  if (m_torneTecNodeData.ContainsElement(m_FTComTaskStaticFetch.Id) == false)
                  {
                     taskCount = taskCount + 1;
                  }
               }

               // A static deliver task is only created when the dynamic part is long enough for
               // both required free spaces. Otherwise a message is sent and the reference stays
               // null.
               if (DynamicPartLength < (TimingAnalyzer.FreeSpaceAfterDynamicPartStart(gdStaticSlot, gdMacrotick) + 
                  TimingAnalyzer.FreeSpaceBeforeDynamicPartEnd))
               {
                  m_SendMessage(MessageIDList.HILNODE_WIZARD_NOTASKCREATION,
							   MessagePriority.Debug,
							   this, "Automatic StaticDeliver");
               }
               else
               {
                  // The static deliver task is placed so that it ends before the dynamic part
                  // does. The sum of the static and dynamic part lengths is rounded up, then the
                  // free space before the dynamic part end and the initial WCET are subtracted.
                  // For example, with 3000.4 + 1999.2 = 4999.6, ceil gives 5000; with a free space
                  // of 100 and a WCET of 150 the offset is 4750.
                  int offset = Convert.ToInt32(Math.Ceiling(StaticPartLength + DynamicPartLength), formatProvider) - 
                     TimingAnalyzer.FreeSpaceBeforeDynamicPartEnd - TimingAnalyzer.InitialWCET(boardType);

                  // The extra one counts the task being created here. In the example above, 10
                  // tasks are passed to the GST estimate.
                  int correctedOffset = GetCorrectTimeBeforeGST(TimingAnalyzer.InitialWCET(boardType), (taskCount + 1), boardType);
                  // The GST correction only ever lowers the offset. A corrected value of zero or
                  // less, including the -1 returned when there is no ground state task, leaves the
                  // computed offset as it is.
                  if (offset > correctedOffset && correctedOffset > 0)
                  {
                     offset = correctedOffset;
                  }

                  m_FTComTaskStaticDeliver = m_torneTecNodeConfigurationSupporter.CreateTask(nodeId,
                                                                           ETaskType.COMMUNICATION,
                                                                           ECommunciationTaskType.StaticDeliver,
                                                                           FindUniqueTaskShortName(nodeId, "ComTaskStaticDeliver"),
                                                                           false,
                                                                           Convert.ToUInt32(offset, formatProvider),
                                                                           true,
                                                                           false);

                  // CreateTask may return null. Callers must cope with a null task, and the
                  // assignment methods skip it.
                  if (m_FTComTaskStaticDeliver == null)
                  {
                     m_SendMessage(MessageIDList.HILNODE_WIZARD_ASSIGNFAILED,
							   MessagePriority.Debug,
							   this, "ComTaskStaticDeliver");
                  }
               }
            }
         }
         return m_FTComTaskStaticDeliver;
      }

      /// <summary>
      /// Gets current static part fetch instance or creates the task if this one doesn't exist.
      /// </summary>
      /// <param name="nodeId">Refers a HIL node, that the task is related to.</param>
      /// <returns>Current static part fetch instance.</returns>
      private IElement FTComTaskStaticFetch(string nodeId)
      {
         if ( ( m_FTComTaskStaticFetch != null ) &&
              ( m_torneTecNodeData.ContainsElement( m_FTComTaskStaticFetch.Id ) == false ) )
         {
            m_FTComTaskStaticFetch = null;
         }

         if ( m_FTComTaskStaticFetch == null )
         {
            foreach ( IElement HILTaskInstance in m_torneTecNodeData.GetElements( EElementType.HILCommunicationTask ) )
            {
               if ( (ECommunciationTaskType) HILTaskInstance.GetParameter( "TaskType" ).Value == ECommunciationTaskType.StaticFetch)
               {
                  m_FTComTaskStaticFetch = HILTaskInstance;
               }
            }

            if ( m_FTComTaskStaticFetch == null)
            {
               IElementSuperUser FibexElement = (IElementSuperUser) m_torneTecNodeData.GetRootElement().GetChilds( EElementType.Cluster )[0];
               IElement ECUHILNode = (IElement) m_torneTecNodeData.GetElement( nodeId );
               ESupportedBoardType boardType = (ESupportedBoardType) ECUHILNode.GetParameter( "BoardType" ).Value;
               double StaticPartLength = Convert.ToDouble(FibexElement.GetParameter("StaticPartLength").Value, formatProvider);
               double DynamicPartLength = Convert.ToDouble(FibexElement.GetParameter("DynamicPartLength").Value, formatProvider);
               double gdMacrotick = Convert.ToDouble(FibexElement.GetParameter("gdMacrotick").Value, formatProvider);
               double gdStaticSlot = ((uint) FibexElement.GetParameter("gdStaticSlot").Value) * gdMacrotick;

               uint taskCount = Convert.ToUInt32(ECUHILNode.GetChilds(EElementType.HILCommunicationTask).Count + 
                  ECUHILNode.GetChilds(EElementType.HILApplicationTask).Count + 1);

               if (m_FTComTaskDynamicFetch == null)
               {
                  taskCount = taskCount + 1;
               }
               else
               {
                  if (m_torneTecNodeData.ContainsElement(m_FTComTaskDynamicFetch.Id) == false)
                  {
                     taskCount = taskCount + 1;
                  }
               }
               if (m_FTComTaskDynamicDeliver == null)
               {
                  taskCount = taskCount + 1;
               }
               else
               {
                  if (m_torneTecNodeData.ContainsElement(m_FTComTaskDynamicDeliver.Id) == false)
                  {
                     taskCount = taskCount + 1;
                  }
               }
               if (m_FTComTaskStaticDeliver == null)
               {
                  taskCount = taskCount + 1;
               }
               else
               {
                  if (m_torneTecNodeData.ContainsElement(m_FTComTaskStaticDeliver.Id) == false)
                  {
                     taskCount = taskCount + 1;
                  }
               }

               // Same feasibility rule as for the static deliver task: the dynamic part must hold
               // both free spaces, or no static fetch task is created.
               if (DynamicPartLength < (TimingAnalyzer.FreeSpaceBeforeDynamicPartEnd +
                  TimingAnalyzer.FreeSpaceAfterDynamicPartStart(gdStaticSlot, gdMacrotick)))
               {
                  m_SendMessage(MessageIDList.HILNODE_WIZARD_NOTASKCREATION,
							   MessagePriority.Debug,
							   this, "Automatic StaticFetch");
               }
               else
               {
                  // The static fetch task starts inside the dynamic part, after the space that
                  // must stay free following the dynamic part start. For example, with a static
                  // part of 3000.4 and a free space of 68.75, ceil(3069.15) gives an offset of
                  // 3070.
                  int offset = Convert.ToInt32(Math.Ceiling(StaticPartLength + 
                     TimingAnalyzer.FreeSpaceAfterDynamicPartStart(gdStaticSlot, gdMacrotick)), formatProvider);

                  int correctedOffset = GetCorrectTimeBeforeGST(TimingAnalyzer.InitialWCET(boardType), (taskCount + 1), boardType);
                  if (offset > correctedOffset && correctedOffset > 0)
                  {
                     offset = correctedOffset;
                  }

                  m_FTComTaskStaticFetch = m_torneTecNodeConfigurationSupporter.CreateTask(nodeId,
                                                                           ETaskType.COMMUNICATION,
                                                                           ECommunciationTaskType.StaticFetch,
                                                                           FindUniqueTaskShortName(nodeId, "ComTaskStaticFetch"),
                                                                           false,
                                                                           Convert.ToUInt32(offset, formatProvider),
                                                                           true,
                                                                           false);

                  if (m_FTComTaskStaticFetch == null)
                  {
                     m_SendMessage(MessageIDList.HILNODE_WIZARD_ASSIGNFAILED,
							   MessagePriority.Debug,
							   this, "ComTaskStaticFetch");
                  }
               }
            }
         }
         return m_FTComTaskStaticFetch;
      }

      /// <summary>
      /// Gets current dynamic part deliver instance or creates the task if this one doesn't exist.
      /// </summary>
      /// <param name="nodeId">Refers a HIL node, that the task is related to.</param>
      /// <returns>Current dynamic part deliver instance.</returns>
      private IElement FTComTaskDynamicDeliver(string nodeId)
      {
         if ( ( m_FTComTaskDynamicDeliver != null ) &&
              ( m_torneTecNodeData.ContainsElement( m_FTComTaskDynamicDeliver.Id ) == false ) )
         {
            m_FTComTaskDynamicDeliver = null;
         }

         if ( m_FTComTaskDynamicDeliver == null )
         {
            foreach ( IElement HILTaskInstance in m_torneTecNodeData.GetElements( EElementType.HILCommunicationTask ) )
            {
               if ( (ECommunciationTaskType) HILTaskInstance.GetParameter( "TaskType" ).Value == ECommunciationTaskType.DynamicDeliver)
               {
                  m_FTComTaskDynamicDeliver = HILTaskInstance;
               }
            }

            if ( m_FTComTaskDynamicDeliver == null)
            {
               IElementSuperUser FibexElement = (IElementSuperUser) m_torneTecNodeData.GetRootElement().GetChilds( EElementType.Cluster )[0];
               IElement ECUHILNode = (IElement) m_torneTecNodeData.GetElement( nodeId );
               ESupportedBoardType boardType = (ESupportedBoardType) ECUHILNode.GetParameter( "BoardType" ).Value;
               double StaticPartLength = Convert.ToDouble(FibexElement.GetParameter("StaticPartLength").Value, formatProvider);
               double gdMacrotick = Convert.ToDouble(FibexElement.GetParameter("gdMacrotick").Value, formatProvider);
               double gdStaticSlot = ((uint) FibexElement.GetParameter("gdStaticSlot").Value) * gdMacrotick;
               uint taskCount = Convert.ToUInt32(ECUHILNode.GetChilds(EElementType.HILCommunicationTask).Count + 
                  ECUHILNode.GetChilds(EElementType.HILApplicationTask).Count + 1);

               if (m_FTComTaskStaticFetch == null)
               {
                  taskCount = taskCount + 1;
               }
               else
               {
                  if (m_torneTecNodeData.ContainsElement(m_FTComTaskStaticFetch.Id) == false)
                  {
                     taskCount = taskCount + 1;
                  }
               }
               if (m_FTComTaskStaticDeliver == null)
               {
                  taskCount = taskCount + 1;
               }
               else
               {
                  if (m_torneTecNodeData.ContainsElement(m_FTComTaskStaticDeliver.Id) == false)
                  {
                     taskCount = taskCount + 1;
                  }
               }

               if (m_FTComTaskDynamicFetch == null)
               {
                  taskCount = taskCount + 1;
               }
               else
               {
                  if (m_torneTecNodeData.ContainsElement(m_FTComTaskDynamicFetch.Id) == false)
                  {
                     taskCount = taskCount + 1;
                  }
               }

               // The dynamic tasks need the static part to hold both free spaces. The space after
               // the static part start grows with the task count, which includes this new task.
               if (StaticPartLength < (TimingAnalyzer.FreeSpaceAfterStaticPartStart(taskCount + 1, boardType) + 
                  TimingAnalyzer.FreeSpaceBeforeStaticPartEnd(gdStaticSlot, gdMacrotick)))
               {
                  m_SendMessage(MessageIDList.HILNODE_WIZARD_NOTASKCREATION,
							   MessagePriority.Debug,
						       this, "Automatic DynamicDeliver");
               }
               else
               {
                  // The dynamic deliver task is placed so that it ends before the static part
                  // does. Its offset is the static part length minus the free space kept before
                  // the static part end, minus the initial WCET, rounded down. For example, with
                  // StaticPartLength 3000.6, a free space of 200 and a WCET of 150: floor(2650.6)
                  // gives an offset of 2650.
                  int offset = Convert.ToInt32(Math.Floor(StaticPartLength - 
                     TimingAnalyzer.FreeSpaceBeforeStaticPartEnd(gdStaticSlot, gdMacrotick) - 
                                                 TimingAnalyzer.InitialWCET(boardType)), formatProvider);

                  int correctedOffset = GetCorrectTimeBeforeGST(TimingAnalyzer.InitialWCET(boardType), (taskCount + 1), boardType);
                  // The 10 µs floor is applied before the GST correction. The correction can
                  // therefore still lower the offset below 10.
                  if (offset < 10)
                  {
                     offset = 10; // we want 10us free time at least...
                  }
                  if (offset > correctedOffset && correctedOffset > 0)
                  {
                     offset = correctedOffset;
                  }

                  m_FTComTaskDynamicDeliver = m_torneTecNodeConfigurationSupporter.CreateTask(nodeId,
                                                                           ETaskType.COMMUNICATION,
                                                                           ECommunciationTaskType.DynamicDeliver,
                                                                           FindUniqueTaskShortName(nodeId, "ComTaskDynamicDeliver"),
                                                                           false,
                                                                           Convert.ToUInt32(offset, formatProvider),
                                                                           true,
                                                                           false);

                  if (m_FTComTaskDynamicDeliver == null)
                  {
                     m_SendMessage(MessageIDList.HILNODE_WIZARD_ASSIGNFAILED,
						      MessagePriority.Debug,
							   this, "ComTaskDynamicDeliver");
                  }
               }
            }
         }
         return m_FTComTaskDynamicDeliver;
      }

      /// <summary>
      /// Gets current dynamic part fetch instance or creates the task if this one doesn't exist.
      /// </summary>
      /// <param name="nodeId">Refers a HIL node, that the task is related to.</param>
      /// <returns>Current dynamic part fetch instance.</returns>
      private IElement FTComTaskDynamicFetch(string nodeId)
      {
         if ( ( m_FTComTaskDynamicFetch != null ) &&
              ( m_torneTecNodeData.ContainsElement( m_FTComTaskDynamicFetch.Id ) == false ) )
         {
            m_FTComTaskDynamicFetch = null;
         }

         if ( m_FTComTaskDynamicFetch == null )
         {
            foreach ( IElement HILTaskInstance in m_torneTecNodeData.GetElements( EElementType.HILCommunicationTask ) )
            {
               if ( (ECommunciationTaskType) HILTaskInstance.GetParameter( "TaskType" ).Value == ECommunciationTaskType.DynamicFetch)
               {
                  m_FTComTaskDynamicFetch = HILTaskInstance;
               }
            }

            if ( m_FTComTaskDynamicFetch == null)
            {
               IElementSuperUser FibexElement = (IElementSuperUser) m_torneTecNodeData.GetRootElement().GetChilds( EElementType.Cluster )[0];
               IElement ECUHILNode = (IElement) m_torneTecNodeData.GetElement( nodeId );
               ESupportedBoardType boardType = (ESupportedBoardType) ECUHILNode.GetParameter( "BoardType" ).Value;
               double StaticPartLength = Convert.ToDouble(FibexElement.GetParameter("StaticPartLength").Value, formatProvider);
               double gdMacrotick = Convert.ToDouble(FibexElement.GetParameter("gdMacrotick").Value, formatProvider);
               double gdStaticSlot = ((uint) FibexElement.GetParameter("gdStaticSlot").Value) * gdMacrotick;

               uint taskCount = Convert.ToUInt32(ECUHILNode.GetChilds(EElementType.HILCommunicationTask).Count + 
                  ECUHILNode.GetChilds(EElementType.HILApplicationTask).Count + 1);
               if (m_FTComTaskStaticDeliver == null)
               {
                  taskCount = taskCount + 1;
               }
               else
               {
                  if (m_torneTecNodeData.ContainsElement(m_FTComTaskStaticDeliver.Id) == false)
                  {
                     taskCount = taskCount + 1;
                  }
               }
               if (m_FTComTaskDynamicDeliver == null)
               {
                  taskCount = taskCount + 1;
               }
               else
               {
                  if (m_torneTecNodeData.ContainsElement(m_FTComTaskDynamicDeliver.Id) == false)
                  {
                     taskCount = taskCount + 1;
                  }
               }
               if (m_FTComTaskStaticFetch == null)
               {
                  taskCount = taskCount + 1;
               }
               else
               {
                  if (m_torneTecNodeData.ContainsElement(m_FTComTaskStaticFetch.Id) == false)
                  {
                     taskCount = taskCount + 1;
                  }
               }

               if (StaticPartLength < (TimingAnalyzer.FreeSpaceBeforeStaticPartEnd(gdStaticSlot, gdMacrotick) + 
                  TimingAnalyzer.FreeSpaceAfterStaticPartStart(taskCount + 1, boardType)))
               {
                  m_SendMessage(MessageIDList.HILNODE_WIZARD_NOTASKCREATION,
							   MessagePriority.Debug,
                               this, "Automatic DynamicFetch");
               }
               else if (m_FTComTaskDynamicFetch == null)
               {
                  // The dynamic fetch task starts inside the static part, after the space that
                  // must stay free following the static part start. That space depends on the task
                  // count and the board type.
                  int offset = TimingAnalyzer.FreeSpaceAfterStaticPartStart(taskCount + 1, boardType);
                  if (offset < 10)
                  {
                     // As with the dynamic deliver task, the 10 µs floor comes before the GST
                     // correction, so the final offset may still be below 10.
                     offset = 10; // we want 10us free time at least...
                  }

                  int correctedOffset = GetCorrectTimeBeforeGST(TimingAnalyzer.InitialWCET(boardType), (taskCount + 1), boardType);
                  if (offset > correctedOffset && correctedOffset > 0)
                  {
                     offset = correctedOffset;
                  }

                  m_FTComTaskDynamicFetch = m_torneTecNodeConfigurationSupporter.CreateTask(nodeId,
                                                                           ETaskType.COMMUNICATION,
                                                                           ECommunciationTaskType.DynamicFetch,
                                                                           FindUniqueTaskShortName(nodeId, "ComTaskDynamicFetch"),
                                                                           false,
                                                                           Convert.ToUInt32(offset, formatProvider),
                                                                           true,
                                                                           false);

                  if (m_FTComTaskDynamicFetch == null)
                  {
                     m_SendMessage(MessageIDList.HILNODE_WIZARD_ASSIGNFAILED,
							   MessagePriority.Debug,
							   this, "ComTaskDynamicFetch");
                  }
               }
            }
         }
         return m_FTComTaskDynamicFetch;
      }
   }
}
