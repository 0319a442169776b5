/*
 * Carries out the task side of torneTec node configuration: removing a monitored frame from a
 * port, creating and removing tasks, recalculating a task's WCET and offset, and assigning signal
 * instances to tasks. Node-side elements live in m_torneTecNodeData and ECU elements in
 * m_ECUNetworkData, while m_torneTecNodeConsistencyChecker checks types, placement and timing and
 * TimingAnalyzer estimates WCETs and offsets. Most operations change the data first, then check
 * it, and undo the change when a check fails, by deleting the new task or restoring the saved WCET
 * and offset. After tasks are added or removed, RecalculateAndCheckTimingGSTWCET recomputes the
 * synchronization task. With silentMode set, the user messages sent through m_SendMessage are
 * suppressed.
 */
using System;
using System.Collections.Generic;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.torneTecNodeManager
{
    internal partial class torneTecNodeConfigurationSupporter : IdSPACENodeConfigurationSupporter
    {
        /// <summary>
        /// Node and frame ids must exist in the node data, but the port id is looked up in the ECU
        /// network data; a missing id throws ElementDoesNotExistException. The node must then
        /// reference an ECU, the frame a HILFrame, and the port an OutPort or InPort, otherwise
        /// IncorrectElementTypeException is thrown.
        /// </summary>
        internal void RemoveFrameFromMonitoring(string nodeId, string frameId, string portId, bool silentMode)
        {
            if (!m_torneTecNodeData.ContainsElement(nodeId))
            {
                throw new ElementDoesNotExistException(nodeId);
            }
            if (!m_torneTecNodeData.ContainsElement(frameId))
            {
                throw new ElementDoesNotExistException(frameId);
            }
            if (!m_ECUNetworkData.ContainsElement(portId))
            {
                throw new ElementDoesNotExistException(portId);
            }
            IElementSuperUser frameElem = m_torneTecNodeData.GetElement(frameId);
            // Check the type of the reference
            if (!m_torneTecNodeConsistencyChecker.IsReferencedECUElementOk(m_torneTecNodeData.GetElement(nodeId), EElementType.ECU))
            {
                throw new IncorrectElementTypeException(m_torneTecNodeData.GetElement(nodeId).Id, EElementType.ECU);
            }
            if (!m_torneTecNodeConsistencyChecker.IsReferencedECUElementOk(frameElem, EElementType.HILFrame))
            {
                throw new IncorrectElementTypeException(frameId, EElementType.HILFrame);
            }
            if (!m_torneTecNodeConsistencyChecker.IsReferencedECUElementOk(m_ECUNetworkData.GetElement(portId), EElementType.OutPort)
                && !m_torneTecNodeConsistencyChecker.IsReferencedECUElementOk(m_ECUNetworkData.GetElement(portId), EElementType.InPort))
            {
                throw new IncorrectElementTypeException(portId, EElementType.OutPort);
            }
            // Check if port is a virtual port
            IElementSuperUser hilPort = m_torneTecNodeConsistencyChecker.DetermineHILPort(frameElem, portId, false);
            // DetermineHILPort resolves the HIL port that belongs to this frame and ECU port; null
            // means the pair has no HIL port and is reported as an ArgumentException.
            if (hilPort == null)
            {
                throw new ArgumentException(portId);
            }
            // The cast expects IsMonitored to hold a bool. If monitoring is not set on the HIL
            // port, ArgumentException is thrown, so a frame that is only simulated cannot be
            // removed through this method.
            bool isMonitored = (bool)hilPort.GetParameter("IsMonitored").Value;

            // Check if monitored frame
            if (!isMonitored)
            {
                throw new ArgumentException("Incorrect frame".ToString(formatProvider));
            }
            // Remove frame from monitoring process
            RemoveFrameFromConfiguration(frameElem, hilPort);
        }
        /// <summary>
        /// Returns the new task, or null when a placement, timing or consistency check rejects it
        /// and the task has been deleted again. When taskChainMode is set, none of those checks run
        /// and the task is returned as created.
        /// </summary>
        internal IElement CreateTask(string nodeId, ETaskType taskType, ECommunciationTaskType comTaskType, string taskShortName, bool offsetCorrection, uint offset, 
                                    bool silentMode, bool taskChainMode)
        {
            IElementSuperUser taskElem = null;
            IElementSuperUser nodeElem;
            // The id is a fresh GUID, regenerated in the loop below until no element in the node
            // data already uses it.
            string taskId = Guid.NewGuid().ToString();
            if (!m_torneTecNodeData.ContainsElement(nodeId))
            {
                throw new ElementDoesNotExistException(nodeId);
            }
            nodeElem = m_torneTecNodeData.GetElement(nodeId);
            if (!m_torneTecNodeConsistencyChecker.IsReferencedECUElementOk(nodeElem, EElementType.ECU))
            {
                throw (new IncorrectElementTypeException(nodeId, EElementType.ECU));
            }
            while (m_torneTecNodeData.ContainsElement(taskId))
            {
                taskId = Guid.NewGuid().ToString();
            }
            // Only application and ground-state tasks are compared by short name; a match throws
            // ElementAlreadyExistsException before any element is created.
            foreach (IElementSuperUser m_torneTecNodeChild in m_torneTecNodeData.GetElements(EElementType.HILApplicationTask))
            {
                if ((m_torneTecNodeChild.GetParameter("ShortName").Value).ToString() == taskShortName)
                {
                    taskElem = m_torneTecNodeData.GetElement(m_torneTecNodeChild.Id);
                }
            }
            foreach (IElementSuperUser m_torneTecNodeChild in m_torneTecNodeData.GetElements(EElementType.HILGroundStateTask))
            {
                if ((m_torneTecNodeChild.GetParameter("ShortName").Value).ToString() == taskShortName)
                {
                    taskElem = m_torneTecNodeData.GetElement(m_torneTecNodeChild.Id);
                }
            }
            if (taskElem != null)
            {
                throw new ElementAlreadyExistsException(taskShortName);
            }
            // CODE creates an application task. COMMUNICATION and TaskAtHILPort both create a
            // communication task whose TaskType is comTaskType. STComTask creates the ground-state
            // task only if none exists yet, otherwise ArgumentException. Any other value also
            // throws ArgumentException.
            switch (taskType)
            {
                case ETaskType.CODE:
                    taskElem = m_torneTecNodeData.CreateElement(taskId, EElementType.HILApplicationTask);
                    break;
                case ETaskType.COMMUNICATION:
                    taskElem = m_torneTecNodeData.CreateElement(taskId, EElementType.HILCommunicationTask);
                    taskElem.GetParameter("TaskType").Value = comTaskType;
                    break;
                case ETaskType.TaskAtHILPort:
                    taskElem = m_torneTecNodeData.CreateElement(taskId, EElementType.HILCommunicationTask);
                    taskElem.GetParameter("TaskType").Value = comTaskType;
					break;
				case ETaskType.STComTask:
                    if (m_torneTecNodeData.GetElements(EElementType.HILGroundStateTask).Count > 0)
                        throw new ArgumentException();
                    taskElem = m_torneTecNodeData.CreateElement(taskId, EElementType.HILGroundStateTask);
                    break;
                default:
                    throw new ArgumentException();
            }
            // The name, the link to the node and the requested offset are set before
            // RecalculateWCET, because that method reads the node as the task's ECU parent and may
            // move the offset based on the new WCET.
            taskElem.GetParameter("ShortName").Value = taskShortName;
            m_torneTecNodeData.ConnectElements(nodeElem.Id, taskElem.Id);
            taskElem.GetParameter("Offset").Value = offset;
            RecalculateWCET(taskId, true);
            // Special Rules for communication tasks
            if (!taskChainMode)
            {
                // With offsetCorrection the requested offset is replaced: the task starts at the
                // free space after the static part, and that offset is then searched upward.
                if (offsetCorrection)
                {
                    bool wrongConflict = true;
                    // The count passed to the free-space calculation is the node's communication
                    // and application task children plus one.
                    uint taskCount = Convert.ToUInt32(nodeElem.GetChilds(EElementType.HILCommunicationTask).Count + nodeElem.GetChilds(EElementType.HILApplicationTask).Count + 1,formatProvider);
                    ESupportedBoardType boardType = (ESupportedBoardType)nodeElem.GetParameter("BoardType").Value;
                    // initial setting of conflict free space, that can be tasked over time.
                    taskElem.GetParameter("Offset").Value = Convert.ToUInt32(TimingAnalyzer.FreeSpaceAfterStaticPartStart(taskCount, boardType),formatProvider);
                    // Increase the offset while a preemption is present; stop if the task cannot be placed.
                    while (wrongConflict)
                    {
                        // Each pass moves the offset one step up if a preemption is found and
                        // repeats. For example, starting at 100 with preemptions at 100 and 101,
                        // the passes end with the offset at 102.
                        wrongConflict = false;
                        if (m_torneTecNodeConsistencyChecker.IsPreemptionPresent(taskElem))
                        {
                            taskElem.GetParameter("Offset").Value = (uint)taskElem.GetParameter("Offset").Value + 1;
                            wrongConflict = true;
                        }
                        // A placement failure in any pass deletes the task and leaves the loop. A
                        // null taskElem tells the following checks that the task was rejected.
                        if (!m_torneTecNodeConsistencyChecker.IsTaskPlacementCorrect(taskElem, silentMode))
                        {
                            m_torneTecNodeData.DeleteElement(taskElem.Id);
                            taskElem = null;
                            // Occurence is already Logged in IsTaskPlacementCorrect()
                            // Inform User about problem with communication task creation
                            if (!silentMode)
                                m_SendMessage(MessageIDList.TIMING_OPERATION_FAILED_MISSING_FREE_SPACE, MessagePriority.REQUIRED_USER_INFORMATION, this, taskShortName);
                            break;
                        }
                    }
                }
                else
                {
                    // Without offset correction, the requested offset must already be free of
                    // preemption and placed correctly, or the task is deleted at once.
                    if ((m_torneTecNodeConsistencyChecker.IsPreemptionPresent(taskElem)) ||
                        (!m_torneTecNodeConsistencyChecker.IsTaskPlacementCorrect(taskElem, silentMode)))
                    {
                        m_torneTecNodeData.DeleteElement(taskElem.Id);
                        taskElem = null;
                        // Occurence is already Logged in IsTaskPlacementCorrect()
                        // Inform User about problem with communication task creation
                        if (!silentMode)
                            m_SendMessage(MessageIDList.TIMING_OPERATION_FAILED_MISSING_FREE_SPACE, MessagePriority.REQUIRED_USER_INFORMATION, this, taskShortName);
                    }
                }
                // Check Timing after GST calc
                if (taskElem != null)
                {
                    // The synchronization task is recomputed with the new task present. If this
                    // fails, the task is deleted, and the second call recomputes the
                    // synchronization task without it.
                    if (!RecalculateAndCheckTimingGSTWCET(nodeElem))
                    {
                        m_torneTecNodeData.DeleteElement(taskElem.Id);
                        taskElem = null;
                        // Inform User about problem with communication task creation
                        if (!silentMode)
                            m_SendMessage(MessageIDList.TIMING_OPERATION_FAILED_MISSING_FREE_SPACE, MessagePriority.REQUIRED_USER_INFORMATION, this, "Synchronization task");
                        // Restore synchronization task
                        RecalculateAndCheckTimingGSTWCET(nodeElem);
                    }
                }
                // Check for Configuration consistency, e.g. Req. 187
                if (taskElem != null)
                {
                    // A final consistency check of the whole configuration can still reject the
                    // task. The synchronization task is then recomputed again after the deletion.
                    if (!m_torneTecNodeConsistencyChecker.CheckConfigurationConsistency(false, false))
                    {
                        m_torneTecNodeData.DeleteElement(taskElem.Id);
                        taskElem = null;
                        // Inform User about problem with communication task creation
                        if (!silentMode)
                            m_SendMessage(MessageIDList.TC_OPERATION_FAILED_SQ_TASK_PLACEMENT, MessagePriority.REQUIRED_USER_INFORMATION, this, taskShortName);
                        RecalculateAndCheckTimingGSTWCET(nodeElem);
                    }
                }
            }
            return taskElem;
        }
        
        /// <summary>
        /// The task's ECU is its first ECU parent, and the ECU's board, I/O board and CC type feed
        /// the WCET estimate. The old WCET and offset are kept so the offset can be shifted by the
        /// change in WCET.
        /// </summary>
        internal void RecalculateWCET(string taskId, bool silentMode)
        {
            if (!m_torneTecNodeData.ContainsElement(taskId))
            {
                throw new ElementDoesNotExistException(taskId);
            }
            IElement taskElem = m_torneTecNodeData.GetElement(taskId);
            IElement nodeElem = taskElem.GetParents(EElementType.ECU)[0];
            ESupportedBoardType boardType = (ESupportedBoardType)nodeElem.GetParameter("BoardType").Value;
            ESupportedIOBoardType iOardType = (ESupportedIOBoardType)nodeElem.GetParameter("IOBoardType").Value;
            ESupportedCCType cCType = (ESupportedCCType) nodeElem.GetParameter("CCType").Value;
            uint WCETOld = (uint)taskElem.GetParameter("WCET").Value;
            uint offsetOld = (uint)taskElem.GetParameter("Offset").Value;
            // Calculate and save WCET
            taskElem.GetParameter("WCET").Value = TimingAnalyzer.EstimateTaskWCET(taskElem, boardType, iOardType, cCType);
            // Check if Offset has to be adapted due to WCET (precede offsetted task)
            if (taskElem.Type == EElementType.HILCommunicationTask)
            {
                if (((ECommunciationTaskType)taskElem.GetParameter("TaskType").Value == ECommunciationTaskType.StaticDeliver) ||
                    ((ECommunciationTaskType)taskElem.GetParameter("TaskType").Value == ECommunciationTaskType.DynamicDeliver))
                {
                    // For static and dynamic deliver tasks the end time, offset plus WCET, stays
                    // fixed. For example, offset 500 and a WCET rising from 40 to 60 give 500 − 60
                    // + 40 = 480, still ending at 540. The comparison uses signed values, and it
                    // keeps the shifted offset at least 1. An old WCET of 0 leaves the offset
                    // unchanged.
                    if ((WCETOld > 0) && (offsetOld > Convert.ToInt32((uint)taskElem.GetParameter("WCET").Value, formatProvider) - Convert.ToInt32(WCETOld, formatProvider)))
                    {
                        taskElem.GetParameter("Offset").Value = offsetOld - (uint)taskElem.GetParameter("WCET").Value + WCETOld;
                    }
                }
            }
            // Special rules for the synchronization task, it ends at the end of the cycle
            if (taskElem.Type == EElementType.HILGroundStateTask)
            {
                // The ground-state task is placed so that it ends at the value computed from the
                // cluster's gdCycle and gdMacrotick. For example, 5000 with a WCET of 300 gives an
                // offset of 4700. A WCET larger than that value sets the offset to 0 rather than
                // letting it go below zero.
                IElement cluster = nodeElem.GetParents(EElementType.Cluster)[0];
                uint endOfCycle = TimingAnalyzer.CalculateInitialTaskOffset(EElementType.HILGroundStateTask, ECommunciationTaskType.NOT_APPLICABLE,
                                                       Convert.ToDouble(cluster.GetParameter("gdCycle").Value, formatProvider), 
                                                       Convert.ToDouble(cluster.GetParameter("gdMacrotick").Value, formatProvider), boardType);
                if (endOfCycle >= (uint)taskElem.GetParameter("WCET").Value)
                {
                    taskElem.GetParameter("Offset").Value = endOfCycle - (uint)taskElem.GetParameter("WCET").Value;
                }
                else
                {
                    taskElem.GetParameter("Offset").Value = 0u;
                }
            }

        }

        /// <summary>
        /// The node is read before deletion so that the synchronization task can still be
        /// recomputed afterwards.
        /// </summary>
        internal void RemoveTask(string taskId, bool silentMode)
        {
            if (!m_torneTecNodeData.ContainsElement(taskId))
            {
                throw new ElementDoesNotExistException(taskId);
            }
            IElement taskElem = m_torneTecNodeData.GetElement(taskId);
            IElement nodeElem = taskElem.GetParents(EElementType.ECU)[0];
            // Remove all child communication tasks of the sequence task
            if (taskElem.Type == EElementType.HILApplicationTask)
            {
                // The communication children of an application task are copied into an array
                // first, so the loop does not enumerate the child collection while DeleteElement
                // removes elements. Each child is checked for existence before it is deleted.
                IElement[] childs = new IElement[taskElem.GetChilds(EElementType.HILCommunicationTask).Count];
                taskElem.GetChilds(EElementType.HILCommunicationTask).CopyTo(childs, 0);
                foreach (IElement child in childs)
                {
                    if (m_torneTecNodeData.ContainsElement(child.Id))
                    {
                        m_torneTecNodeData.DeleteElement(child.Id);
                    }
                }
            }
            // Delete task element
            if (m_torneTecNodeData.ContainsElement(taskId))
            {
                m_torneTecNodeData.DeleteElement(taskId);
                RecalculateAndCheckTimingGSTWCET(nodeElem);
            }
        }      

        /// <summary>
        /// Returns false when the signal could not be placed on a task or timing rejected it, in
        /// which case the assignment is undone. automaticCall selects the wizard's timing check
        /// instead of the user-facing one.
        /// </summary>
        internal bool AssignSignalToTask(string taskId, string signalInstanceId, string portId, bool automaticCall, bool silentMode)
        {
            bool retVal = true;
            IElementSuperUser taskElem = m_torneTecNodeData.GetElement(taskId);
            IElementSuperUser taskElem2;
            IElementSuperUser portElem, frameElem;
            IElement nodeElem;
            bool taskAlreadyContainsFrame = false;
            nodeElem=taskElem.GetParents(EElementType.ECU)[0];
            ESupportedBoardType boardType = (ESupportedBoardType)nodeElem.GetParameter("BoardType").Value;
            ESupportedIOBoardType iOardType = (ESupportedIOBoardType)nodeElem.GetParameter("IOBoardType").Value;
            ESupportedCCType cCType = (ESupportedCCType)nodeElem.GetParameter("CCType").Value;
            try
            {
                // An incompatible signal instance, port or task ends the call with
                // ArgumentException before anything changes.
                if (!m_torneTecNodeConsistencyChecker.IsSignalWithTaskCompatible(signalInstanceId, taskId, portId, silentMode))
                { throw new ArgumentException("Incompatible signal"); }
            }
            catch { throw; }
            IElementSuperUser signalInstElem=m_torneTecNodeData.GetElement(signalInstanceId);
            if (!m_torneTecNodeData.ContainsElement(portId))
            {
                throw new ElementDoesNotExistException(portId);
            }
            portElem = m_torneTecNodeData.GetElement(portId);
            // The frame is the signal instance's first HILFrame parent.
            frameElem= (IElementSuperUser) signalInstElem.GetParents(EElementType.HILFrame)[0];

            // For an output port the frame goes to the task that GetCorrectTask returns for
            // "ExitCode"; for any other port it goes to the one for "EntryCode". Whether that task
            // already held the frame is recorded first, because coloring later applies only to
            // newly added frames.
            if (portElem.Type == EElementType.HILOutPort)
            {
                taskElem2 = GetCorrectTask("ExitCode",taskElem);
                if (taskElem2 != null)
                {
                    taskAlreadyContainsFrame = taskElem2.GetChilds(EElementType.HILFrame).Contains(frameElem);
                    AssignTxFrameToTask(taskElem2, frameElem); 
                }
            }
            else
            {
                taskElem2 = GetCorrectTask("EntryCode",taskElem);
                if (taskElem2 != null)
                {
                    taskAlreadyContainsFrame = taskElem2.GetChilds(EElementType.HILFrame).Contains(frameElem);
                    AssignRxFrameToTask(taskElem2, frameElem); 
                }
            }
            if (taskElem2 != null)
            {
                // Connect signal to the multiplexed pdu container or port config (single IO)
                uint wcet = (uint)taskElem.GetParameter("WCET").Value;
                uint offset = (uint)taskElem.GetParameter("Offset").Value;
                    
                // The chosen task is linked to the port, and the target task's WCET is estimated
                // again with the new signal.
                m_torneTecNodeData.ConnectElements(taskElem2.Id, portId);
                // SQ Task Changes
                taskElem.GetParameter("WCET").Value = TimingAnalyzer.EstimateTaskWCET(taskElem, boardType, iOardType, cCType);
                // When the frame went to a different task, that task's WCET is estimated again as
                // well.
                if (taskElem2 != taskElem)
                {
                    taskElem2.GetParameter("WCET").Value = TimingAnalyzer.EstimateTaskWCET(taskElem2, boardType, iOardType, cCType);
                }
                // Special Rules for communication tasks, Check if Offset has to be adapted due to WCET (precede offsetted task)
                else if ((((ECommunciationTaskType)taskElem.GetParameter("TaskType").Value == ECommunciationTaskType.StaticDeliver) ||
                     ((ECommunciationTaskType)taskElem.GetParameter("TaskType").Value == ECommunciationTaskType.DynamicDeliver)))
                {
                    // When the frame went to the target task itself and it is a deliver task, its
                    // offset is shifted by the WCET change as in RecalculateWCET, here without the
                    // check for a WCET of 0.
                    if (offset > Convert.ToInt32((uint)taskElem.GetParameter("WCET").Value, formatProvider) - Convert.ToInt32(wcet, formatProvider))
                    {
                        taskElem.GetParameter("Offset").Value = offset - (uint)taskElem.GetParameter("WCET").Value + wcet;
                    }
                }
                // Check timing
                if (automaticCall)
                {
                    // A wizard call checks the task with IsWizardTaskValid. On failure the signal
                    // is removed again and the saved WCET and offset are restored, without a
                    // message.
                    if (!m_torneTecNodeConsistencyChecker.IsWizardTaskValid(taskElem, true))
                    {
                        retVal = false;
                        // Remove previously added signal
                        RemoveSignalFromTask(taskId, signalInstanceId, portId, automaticCall, silentMode);
                        taskElem.GetParameter("WCET").Value = wcet;
                        taskElem.GetParameter("Offset").Value = offset;
                    }
                }
                else
                {
                    // A manual call checks task timing. On failure it undoes the change as the
                    // wizard path does, reports the signal and task names unless silent, and
                    // estimates the other task's WCET again.
                    if (m_torneTecNodeConsistencyChecker.IsTaskTimingValid(taskElem.Id, false, true) == false)
                    {
                        retVal = false;
                        RemoveSignalFromTask(taskId, signalInstanceId, portId, automaticCall, silentMode);
                        taskElem.GetParameter("WCET").Value = wcet;
                        taskElem.GetParameter("Offset").Value = offset;
                        if (!silentMode)
                            m_SendMessage(MessageIDList.TIMING_OPERATION_FAILED_SIGNAL_ASSIGNMENT, MessagePriority.USER_INFORMATION, this, signalInstElem.GetParents(EElementType.HILSignal)[0].ShortName, taskElem.ShortName);
                        if (taskElem2 != taskElem)
                        {
                            taskElem2.GetParameter("WCET").Value = TimingAnalyzer.EstimateTaskWCET(taskElem2, boardType, iOardType, cCType);
                        }
                    }
                }
            }
            else if (!automaticCall)
            {
                // With no task found, a manual call fails and reports it. An automatic call keeps
                // retVal true and continues to the payload and coloring steps.
                retVal = false;
                if (!silentMode)
                    m_SendMessage(MessageIDList.TIMING_OPERATION_FAILED_SIGNAL_ASSIGNMENT, MessagePriority.USER_INFORMATION, this, signalInstElem.GetParents(EElementType.HILSignal)[0].ShortName, taskElem.ShortName);
            }
            // Check for frame payload
            if (retVal == true)
            {
                // An oversized frame payload does not undo the assignment. It is only reported,
                // and wizard calls report it even in silent mode.
                if (!m_torneTecNodeConsistencyChecker.CheckCompatibilityOfFramePayloadLength(frameElem))
                {
                    if ((!silentMode)||(automaticCall))
                        m_torneTecNodeConsistencyChecker.ReportSignalInstanceOfTooBigPayloadFrame(signalInstElem);
                }
            }
            // Check for correct task type (Coloring)
            if (retVal)
            {
                // activate coloring. Only color if frame is an input
                if (!taskAlreadyContainsFrame)
                    if (IsFrameAnInputAndConnectedWithTask(frameElem))
                    {
                        // Every communication task whose HILFrameDirection map holds this frame in
                        // a direction other than TX gets its WCET recalculated.
                        foreach (IElement siblingTask in m_torneTecNodeData.GetElements(EElementType.HILCommunicationTask))
                        { 
                            if (((IDictionary<IElement, EFrameDirection>)siblingTask.GetParameter("HILFrameDirection").Value).ContainsKey(frameElem))
                            {
                                if (((IDictionary<IElement, EFrameDirection>)siblingTask.GetParameter("HILFrameDirection").Value)[frameElem] != EFrameDirection.TX)
                                {
                                    IElement parentTask = null;
                                    // recalculate all WCETs of rx tasks
                                    if (siblingTask.GetParents(EElementType.HILApplicationTask).Count > 0)
                                    {
                                        // The recalculation goes to the task's parent application
                                        // task when it has one, and to the communication task
                                        // itself otherwise.
                                        parentTask = (IElement)siblingTask.GetParents(EElementType.HILApplicationTask)[0];
                                    }
                                    if (parentTask != null)
                            	        RecalculateWCET(parentTask.Id);
                                    else
                                        RecalculateWCET(siblingTask.Id);
                                }
                            }
                        }
                    }
            }
            return retVal;
        }
		
      }
}
