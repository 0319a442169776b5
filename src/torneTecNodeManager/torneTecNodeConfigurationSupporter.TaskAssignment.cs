using System;
using System.Collections.Generic;
using torneTec.FlexRayMM.DataManager.Interfaces;
using Inter = torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using __MessageIDListType__ = torneTec.FlexRayMM.MessageManager.Interfaces.MessageIDList;

namespace torneTec.FlexRayMM.DataManager.torneTecNodeManager
{
    /// <summary>
    /// this class helps to configure the torneTec node, i. e. tasks, frames and signals
    /// </summary>
    internal partial class torneTecNodeConfigurationSupporter : IdSPACENodeConfigurationSupporter
    {
        /// <summary>
        /// Assigns a specified frame to a specified task. The frame is connected to the task using the specified output
        /// or input port.
        /// </summary>
        /// <param name="taskId">the identifier of the task to which the frame is to be connected to</param>
        /// <param name="frameId">the identifier of the frame, which is to be connected to the specified task</param>
        /// <param name="portId">the identifier of the port, which is to be used for the connection between
        /// the frame and the task</param>
        /// <param name="automaticCall">must be true, if this method is automatically invoked</param>
        /// <param name="silentMode">if set to true, no messages are shown to the user</param>
        /// <exception cref="ElementDoesNotExistException">thrown, if specified task, frame, or port does not exists</exception>
        /// <exception cref="System.ArgumentException">thrown, if specified task is not part of the torneTec node, or if
        /// specified frame or port has already a parent that is not a task, for example</exception>
        internal bool AssignFrameToTask(string taskId, string frameId, string portId, bool automaticCall,
            bool silentMode)
        {
            // Stays true unless a validation fails or a manual call finds no code section.
            bool ret = true;
            
            Inter.IElementSuperUser task = this.m_torneTecNodeData.GetElement(taskId);            
            Inter.IElementSuperUser codeSection, port;
            Inter.IElementSuperUser frame;
            
            // The task must have an ECU parent. Its board, IO board and CC types feed every WCET
            // estimate below.
            IElement board = task.GetParents(EElementType.ECU)[0];
            ESupportedBoardType boardType = (ESupportedBoardType)board.GetParameter("BoardType").Value;
            ESupportedIOBoardType ioBoardType = (ESupportedIOBoardType)board.GetParameter("IOBoardType").Value;
            ESupportedCCType ccType = (ESupportedCCType)board.GetParameter("CCType").Value;

            // An incompatible frame throws before anything in the configuration is changed.
            if (!this.m_torneTecNodeConsistencyChecker.IsFrameWithTaskCompatible(frameId, taskId, portId, silentMode))
            {
                throw new System.ArgumentException("Incompatible frame");
            }

            bool taskTypeChanged = false;
            frame = this.m_torneTecNodeData.GetElement(frameId);

            // Only frames without signal instances are handled here. For any other frame nothing
            // is changed and true is returned.
            if (frame.GetChilds(EElementType.HILSignalInstance).Count == 0)
            {
                if (!this.m_torneTecNodeData.ContainsElement(portId))
                {
                    throw new ElementDoesNotExistException(portId);
                }
                port = this.m_torneTecNodeData.GetElement(portId);
                if (port.Type == EElementType.HILOutPort)
                {
                    // Frame will be assigned to an exit code section
                    codeSection = GetCorrectTask("ExitCode", task);

                    if (codeSection != null)
                    {
                        // Read before the frame is assigned, so it is true only when this code
                        // section already held the frame. In that case the readers of the frame
                        // are not re-timed further down.
                        taskTypeChanged = codeSection.GetChilds(EElementType.HILFrame).Contains(frame);
                        this.AssignTxFrameToTask(codeSection, frame);
                    }
                }
                else
                {
                    // Frame will be assigned to an entry code section
                    codeSection = GetCorrectTask("EntryCode", task);

                    if (codeSection != null)
                    {
                        taskTypeChanged = codeSection.GetChilds(EElementType.HILFrame).Contains(frame);
                        this.AssignRxFrameToTask(codeSection, frame);
                    }
                }               

                if (codeSection != null)
                {
                    //save WCET for relative comparison
                    uint wcetMemory = (uint)task.GetParameter("WCET").Value;
                    //save Offset for checking if it's executed in Exit
                    uint offsetMemory = (uint)task.GetParameter("Offset").Value;

                    this.m_torneTecNodeData.ConnectElements(codeSection.Id, port.Id);

                    // Calculate needed WCET
                    task.GetParameter("WCET").Value = TimingAnalyzer.EstimateTaskWCET(task, boardType, ioBoardType, ccType);
                    // When the code section is a separate task, its own WCET is estimated as well
                    // and the parent task's offset is left alone.
                    if (codeSection != task)
                    {
                        codeSection.GetParameter("WCET").Value = TimingAnalyzer.EstimateTaskWCET(codeSection, boardType, ioBoardType, ccType);
                    }
                    else
                    {
                        // Only deliver tasks have their offset shifted. Other task types keep
                        // their offset when the WCET changes.
                        if ((ECommunciationTaskType)task.GetParameter("TaskType").Value == ECommunciationTaskType.StaticDeliver ||
                            (ECommunciationTaskType)task.GetParameter("TaskType").Value == ECommunciationTaskType.DynamicDeliver)
                        {
                            // For deliver tasks the start moves earlier by the amount the WCET
                            // grew, so Offset plus WCET, the finishing point, stays where it was.
                            // For example, offset 500 with WCET 100 raised to 140 gives offset
                            // 460, still ending at 600. The shift is applied only while the saved
                            // offset exceeds the growth, which keeps the new offset above zero. A
                            // shrinking WCET gives a negative difference and always moves the
                            // offset later. Convert.ToInt32 throws OverflowException for a uint
                            // above int.MaxValue.
                            if (offsetMemory > (System.Convert.ToInt32((uint)task.GetParameter("WCET").Value, formatProvider) - System.Convert.ToInt32(wcetMemory, formatProvider)))
                            {
                                task.GetParameter("Offset").Value = offsetMemory - (uint)task.GetParameter("WCET").Value + wcetMemory;
                            }
                        }
                    }
                    // Automatic calls are validated with the wizard rules and manual calls with
                    // the task timing check. Either failure undoes the assignment and returns
                    // false.
                    if (automaticCall == true)
                    {
                        if (this.m_torneTecNodeConsistencyChecker.IsWizardTaskValid(task, true) == false)
                        {
                            ret = false;
                            // The frame is removed before WCET and Offset are restored because
                            // RemoveFrameFromTask estimates both again. Restoring first would let
                            // that estimate overwrite the saved values.
                            this.RemoveFrameFromTask(taskId, frameId, portId, automaticCall, silentMode);
                            task.GetParameter("WCET").Value = wcetMemory;
                            task.GetParameter("Offset").Value = offsetMemory;
                        }
                    }
                    else
                    {
                        if (this.m_torneTecNodeConsistencyChecker.IsTaskTimingValid(task.Id, false, true) == false)
                        {
                            ret = false;
                            this.RemoveFrameFromTask(taskId, frameId, portId, automaticCall, silentMode);
                            task.GetParameter("WCET").Value = wcetMemory;
                            task.GetParameter("Offset").Value = offsetMemory;
                            if( silentMode == false )
                                this.m_SendMessage(__MessageIDListType__.torneTecNodeFrameCannotBeAssigned, MessageManager.Interfaces.MessagePriority.Error, this,
                                    ((IElement)frame).ShortName, ((IElement)task).ShortName);

                            // After a manual rollback the separate code section is estimated
                            // again, since the removal changed its contents. The automatic path
                            // does not repeat this.
                            if (codeSection != task)
                            {
                                codeSection.GetParameter("WCET").Value = TimingAnalyzer.EstimateTaskWCET(codeSection, boardType, ioBoardType, ccType);
                            }
                        }
                    }
                }
                else
                {
                    // No matching code section was found. A manual call fails with a message,
                    // while an automatic call returns true without connecting anything.
                    if (!automaticCall)
                    {
                        ret = false;
                        if (silentMode == false)
                            this.m_SendMessage(__MessageIDListType__.torneTecNodeFrameCannotBeAssigned, MessageManager.Interfaces.MessagePriority.Error, this,
                                ((IElement)frame).ShortName, ((IElement)task).ShortName);
                    }
                }

                if (ret)
                {
                    if (!m_torneTecNodeConsistencyChecker.CheckCompatibilityOfFramePayloadLength(frame))
                    {
                        // Automatic calls report oversized payloads even in silent mode. The
                        // report does not make the assignment fail.
                        if (!silentMode || automaticCall)
                        {
                            m_torneTecNodeConsistencyChecker.ReportSignalsOfTooBigPayloadFrame(frame);
                        }
                    }

                    // A frame newly placed in this code section changes the load of every task
                    // that receives it. Each communication task whose direction entry for the
                    // frame is not TX has its WCET recalculated, on its parent application task
                    // when it has one.
                    if (!taskTypeChanged && IsFrameAnInputAndConnectedWithTask(frame))
                    {
                        foreach (IElement curNode in this.m_torneTecNodeData.GetElements(EElementType.HILCommunicationTask))
                        {
                            // ContainsKey is checked first because the dictionary indexer throws
                            // for a missing key.
                            if (((IDictionary<IElement, EFrameDirection>)curNode.GetParameter("HILFrameDirection").Value).ContainsKey(frame) &&
                                ((IDictionary<IElement, EFrameDirection>)curNode.GetParameter("HILFrameDirection").Value)[frame] != EFrameDirection.TX)
                            {
                                IElement curCodeSection = null;
                                if (curNode.GetParents(EElementType.HILApplicationTask).Count > 0)
                                {
                                    curCodeSection = curNode.GetParents(EElementType.HILApplicationTask)[0];
                                }

                                if (curCodeSection != null)
                                {
                                    RecalculateWCET(curCodeSection.Id);
                                }
                                else
                                {
                                    RecalculateWCET(curNode.Id);
                                }
                            }
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Removes the signal instance with the specified identfier from the task with the specified identifier.
        /// The connection between the signal instance and the task will be removed.
        /// </summary>
        /// <param name="taskId">the identifier of the task, from which the signal instance is to be removed</param>
        /// <param name="signalInstanceId">the identifier of the signal instance, which is to be removed</param>
        /// <param name="portId">the identifier of the port connected to the signal instance, which is to be removed</param>
        /// <param name="automaticCall">must be true in order to perform internal calls</param>
        /// <param name="silentMode">if set to true, no messages are shown to the user</param>
        /// <exception cref="ElementDoesNotExistException">thrown, if specified task, signal instance, or port does not exists</exception>
        /// <exception cref="System.ArgumentException">thrown, if specified task does not contain the specified signal
        /// instance or port or if port and signal instance are not connected with each other</exception>
        internal void RemoveSignalFromTask(string taskId, string signalInstanceId, string portId,
            bool automaticCall, bool silentMode)
        {
            if (!this.m_torneTecNodeData.ContainsElement(signalInstanceId))
            {
                throw new ElementDoesNotExistException(signalInstanceId);
            }

            if (!this.m_torneTecNodeData.ContainsElement(taskId))
            {
                throw new ElementDoesNotExistException(taskId);
            }
            
            Inter.IElementSuperUser signalInstance = this.m_torneTecNodeData.GetElement(signalInstanceId);
            Inter.IElementSuperUser port;
            Inter.IElementSuperUser task = this.m_torneTecNodeData.GetElement(taskId);
            Inter.IElementSuperUser codeSection;
            // The signal instance must have a frame parent, and the first one is used.
            Inter.IElementSuperUser frame = (Inter.IElementSuperUser)signalInstance.GetParents(EElementType.HILFrame)[0];
            IElement board = task.GetParents(EElementType.ECU)[0];
            bool taskTypeChanged;

            ESupportedBoardType boardType = (ESupportedBoardType)board.GetParameter("BoardType").Value;
            ESupportedIOBoardType ioBoardType = (ESupportedIOBoardType)board.GetParameter("IOBoardType").Value;
            ESupportedCCType ccType = (ESupportedCCType)board.GetParameter("CCType").Value;

            if (!this.m_torneTecNodeData.ContainsElement(portId))
            {
                throw new ElementDoesNotExistException(portId);
            }
            // Get port of HILSignalInstance
            port = this.m_torneTecNodeData.GetElement(portId);
            if (port.Type == EElementType.HILOutPort)
            {
                // SignalInstance is an output signal
                codeSection = GetCorrectTask("ExitCode", task);
            }
            else
            {
                // SignalInstance is an input signal
                codeSection = GetCorrectTask("EntryCode", task);
            }

            // Check connections            
            if (!port.GetChilds(EElementType.HILSignalInstance).Contains(signalInstance))
            {
                throw new System.ArgumentException("Port is not connected with signal instance");
            }
            // Both connection checks run before anything is changed, so a throw leaves the
            // configuration as it was.
            if (!port.GetParents(EElementType.HILCommunicationTask).Contains(codeSection))
            {
                throw new System.ArgumentException("Port is not connected with task");
            }

            //save WCET for relative comparison
            uint wcetMemory = (uint)task.GetParameter("WCET").Value;
            //save Offset for checking if it's executed in Exit
            uint offsetMemory = (uint)task.GetParameter("Offset").Value;

            // Do deconnection
            codeSection.UnregisterChild(port);            
            CheckAndRemoveFrameFromTask(codeSection, frame);

            // If WCET is not corresponding with task, recalculate the wcet
            if (codeSection != task)
            {
                // A separate code section left without any in or out port is removed; otherwise
                // its WCET is estimated again. The task's WCET is estimated in both cases.
                if (codeSection.GetChilds(EElementType.HILInPort).Count == 0 &&
                    codeSection.GetChilds(EElementType.HILOutPort).Count == 0)
                {
                    RemoveTask(codeSection.Id, true);
                }
                else
                {
                    codeSection.GetParameter("WCET").Value = TimingAnalyzer.EstimateTaskWCET(codeSection, boardType, ioBoardType, ccType);
                }
                task.GetParameter("WCET").Value = TimingAnalyzer.EstimateTaskWCET(task, boardType, ioBoardType, ccType);
            }
            else
            {
                task.GetParameter("WCET").Value = TimingAnalyzer.EstimateTaskWCET(task, boardType, ioBoardType, ccType);
                if ((ECommunciationTaskType)task.GetParameter("TaskType").Value == ECommunciationTaskType.StaticDeliver ||
                    (ECommunciationTaskType)task.GetParameter("TaskType").Value == ECommunciationTaskType.DynamicDeliver)
                {
                    // Keeps Offset plus WCET constant when the WCET changes. For example, offset
                    // 460 with WCET 140 falling to 100 gives offset 500, still ending at 600.
                    task.GetParameter("Offset").Value = offsetMemory - (uint)task.GetParameter("WCET").Value + wcetMemory;
                }
            }

            // Read after the disconnection. It is true when the frame is still a child of the code
            // section, and then the readers of the frame are left as they are.
            taskTypeChanged = codeSection.GetChilds(EElementType.HILFrame).Contains(frame);
            
            if (!taskTypeChanged && IsFrameAnInputAndConnectedWithTask(frame))
            {
                foreach (IElement curNode in this.m_torneTecNodeData.GetElements(EElementType.HILCommunicationTask))
                {
                    if (((IDictionary<IElement, EFrameDirection>)curNode.GetParameter("HILFrameDirection").Value).ContainsKey(frame) &&
                                ((IDictionary<IElement, EFrameDirection>)curNode.GetParameter("HILFrameDirection").Value)[frame] != EFrameDirection.TX)
                    {
                        // memorize old values
                        IElement curCodeSection = null;
                        if (curNode.GetParents(EElementType.HILApplicationTask).Count > 0)
                        {
                            curCodeSection = curNode.GetParents(EElementType.HILApplicationTask)[0];
                        }

                        if (curCodeSection != null)
                        {
                            // The task's saved WCET and Offset are no longer needed at this point,
                            // so both variables are reused to hold this reader's values. A
                            // rollback then affects only this reader.
                            offsetMemory = (uint)curCodeSection.GetParameter("Offset").Value;
                            wcetMemory = (uint)curCodeSection.GetParameter("WCET").Value;

                            // recalculate
                            RecalculateWCET(curCodeSection.Id);
                        }
                        else
                        {
                            offsetMemory = (uint)curNode.GetParameter("Offset").Value;
                            wcetMemory = (uint)curNode.GetParameter("WCET").Value;

                            RecalculateWCET(curNode.Id);
                        }

                        // The whole configuration is checked after each reader is re-timed. On
                        // failure only that reader is reset, the signal is assigned again, and the
                        // loop goes on with the remaining readers.
                        if (!m_torneTecNodeConsistencyChecker.CheckConfigurationConsistency(true, false))
                        {
                            // Reset to old values
                            if (curCodeSection != null)
                            {
                                curCodeSection.GetParameter("WCET").Value = wcetMemory;
                                curCodeSection.GetParameter("Offset").Value = offsetMemory;
                            }
                            else
                            {
                                curNode.GetParameter("WCET").Value = wcetMemory;
                                curNode.GetParameter("Offset").Value = offsetMemory;
                            }

                            // Reconnects the signal removed above, after the reader's values have
                            // been restored.
                            AssignSignalToTask(taskId, signalInstanceId, portId);
                            if (!silentMode)
                                this.m_SendMessage(__MessageIDListType__.torneTecNodeTimingGapInvalid01, MessageManager.Interfaces.MessagePriority.Error, this,
                                    signalInstance.GetParents(EElementType.HILSignal)[0].ShortName, task.ShortName);
                        }
                    }                    
                }
            }
        }

        /// <summary>
        /// Removes the frame with the specified identifier from the task with the specified identifier. The connection
        /// between the frame and the task will be removed.
        /// </summary>
        /// <param name="taskId">the identifier of the task, from which the frame is to be removed</param>
        /// <param name="frameId">the identifier of the frame, which is to be removed</param>
        /// <param name="portId">the identifier of the port, which is to be connected to the frame, which is to be removed</param>
        /// <param name="automaticCall">must be true in order to perform internal calls</param>
        /// <param name="silentMode">if set to true, no messages are shown to the user</param>
        /// <exception cref="ElementDoesNotExistException">thrown, if specified task, frame, or port does not exists</exception>
        /// <exception cref="System.ArgumentException">thrown, if specified task does not contain specified frame or port</exception>
        internal void RemoveFrameFromTask(string taskId, string frameId, string portId,
            bool automaticCall, bool silentMode)
        {
            if (!this.m_torneTecNodeData.ContainsElement(frameId))
            {
                throw new ElementDoesNotExistException(frameId);
            }

            if (!this.m_torneTecNodeData.ContainsElement(taskId))
            {
                throw new ElementDoesNotExistException(taskId);
            }

            Inter.IElementSuperUser frame = this.m_torneTecNodeData.GetElement(frameId);
            Inter.IElementSuperUser port;
            Inter.IElementSuperUser task = this.m_torneTecNodeData.GetElement(taskId);
            Inter.IElementSuperUser codeSection;
            IElement board = task.GetParents(EElementType.ECU)[0];

            ESupportedBoardType boardType = (ESupportedBoardType)board.GetParameter("BoardType").Value;
            ESupportedIOBoardType ioBoardType = (ESupportedIOBoardType)board.GetParameter("IOBoardType").Value;
            ESupportedCCType ccType = (ESupportedCCType)board.GetParameter("CCType").Value;

            // A frame that carries signal instances is left untouched, and the call returns
            // without checking the port.
            if (frame.GetChilds(EElementType.HILSignalInstance).Count == 0)
            {
                if (!this.m_torneTecNodeData.ContainsElement(portId))
                {
                    throw new ElementDoesNotExistException(portId);
                }
                port = this.m_torneTecNodeData.GetElement(portId);
                if (port.Type == EElementType.HILOutPort)
                {
                    // Frame is an output frame
                    codeSection = GetCorrectTask("ExitCode", task);
                }
                else
                {
                    // Frame is an input frame
                    codeSection = GetCorrectTask("EntryCode", task);
                }

                // Check connections
                if (!port.GetChilds(EElementType.HILFrame).Contains(frame))
                {
                    throw new System.ArgumentException("Port is not connected with frame");
                }
                // Both connection checks run before anything is changed, so a throw leaves the
                // configuration as it was.
                if (!port.GetParents(EElementType.HILCommunicationTask).Contains(codeSection))
                {
                    throw new System.ArgumentException("Port is not connected with task");
                }

                //save WCET for relative comparison
                uint wcetMemory = (uint)task.GetParameter("WCET").Value;
                //save Offset for checking if it's executed in Exit
                uint offsetMemory = (uint)task.GetParameter("Offset").Value;

                // Do deconnection
                codeSection.UnregisterChild(port);
                CheckAndRemoveFrameFromTask(codeSection, frame);

                // If WCET is not corresponding with task, recalculate the wcet
                if (codeSection != task)
                {
                    // A separate code section left without any in or out port is removed;
                    // otherwise its WCET is estimated again. The task's WCET is estimated in both
                    // cases.
                    if (codeSection.GetChilds(EElementType.HILInPort).Count == 0 &&
                        codeSection.GetChilds(EElementType.HILOutPort).Count == 0)
                    {
                        RemoveTask(codeSection.Id, true);
                    }
                    else
                    {
                        codeSection.GetParameter("WCET").Value = TimingAnalyzer.EstimateTaskWCET(codeSection, boardType, ioBoardType, ccType);
                    }
                    task.GetParameter("WCET").Value = TimingAnalyzer.EstimateTaskWCET(task, boardType, ioBoardType, ccType);
                }
                else
                {
                    task.GetParameter("WCET").Value = TimingAnalyzer.EstimateTaskWCET(task, boardType, ioBoardType, ccType);
                    if ((ECommunciationTaskType)task.GetParameter("TaskType").Value == ECommunciationTaskType.StaticDeliver ||
                        (ECommunciationTaskType)task.GetParameter("TaskType").Value == ECommunciationTaskType.DynamicDeliver)
                    {
                        // Same finishing-point rule as for signals: the new offset is the old
                        // offset minus the new WCET plus the old WCET.
                        task.GetParameter("Offset").Value = offsetMemory - (uint)task.GetParameter("WCET").Value + wcetMemory;
                    }
                }

                // Readers are re-timed here whether or not the code section still holds the frame.
                if (IsFrameAnInputAndConnectedWithTask(frame))
                {
                    foreach (IElement curNode in this.m_torneTecNodeData.GetElements(EElementType.HILCommunicationTask))
                    {
                        if (((IDictionary<IElement, EFrameDirection>)curNode.GetParameter("HILFrameDirection").Value).ContainsKey(frame) &&
                                ((IDictionary<IElement, EFrameDirection>)curNode.GetParameter("HILFrameDirection").Value)[frame] != EFrameDirection.TX)
                        {
                            // memorize old values
                            IElement curCodeSection = null;
                            if (curNode.GetParents(EElementType.HILApplicationTask).Count > 0)
                            {
                                curCodeSection = curNode.GetParents(EElementType.HILApplicationTask)[0];
                            }

                            if (curCodeSection != null)
                            {
                                offsetMemory = (uint)curCodeSection.GetParameter("Offset").Value;
                                wcetMemory = (uint)curCodeSection.GetParameter("WCET").Value;

                                // recalculate
                                RecalculateWCET(curCodeSection.Id);
                            }
                            else
                            {
                                offsetMemory = (uint)curNode.GetParameter("Offset").Value;
                                wcetMemory = (uint)curNode.GetParameter("WCET").Value;

                                RecalculateWCET(curNode.Id);
                            }

                            // On failure only this reader is reset and the frame is assigned
                            // again. The loop goes on with the remaining readers.
                            if (!m_torneTecNodeConsistencyChecker.CheckConfigurationConsistency(true, false))
                            {
                                // Reset to old values
                                if (curCodeSection != null)
                                {
                                    curCodeSection.GetParameter("WCET").Value = wcetMemory;
                                    curCodeSection.GetParameter("Offset").Value = offsetMemory;
                                }
                                else
                                {
                                    curNode.GetParameter("WCET").Value = wcetMemory;
                                    curNode.GetParameter("Offset").Value = offsetMemory;
                                }

                                AssignFrameToTask(taskId, frameId, portId);
                                if (!silentMode)
                                    this.m_SendMessage(__MessageIDListType__.torneTecNodeTimingGapInvalid02, MessageManager.Interfaces.MessagePriority.Error, this,
                                        frame.ShortName, task.ShortName);
                            }
                        }                       
                    }
                }
            }
        }

        /// <summary>
        /// Makes a node ready for code generation. C codes are refreshed, communication tasks
        /// without ports are removed, and the remaining tasks take BaseCycle and CycleRepetition
        /// from their application task. The task chain counter is then refreshed per application
        /// task. An unknown node throws ElementDoesNotExistException.
        /// </summary>
        internal void PrepareForCodeGeneration(string nodeId, bool silentMode)
        {
            if (!m_torneTecNodeData.ContainsElement(nodeId))
            {
                throw new ElementDoesNotExistException(nodeId);
            }

            IElement node = (IElement)this.m_torneTecNodeData.GetElement(nodeId);

            RefreshCCodes(node, silentMode);

            IElement[] taskArray;

            foreach (IElement cycleStep in node.GetChilds(EElementType.HILApplicationTask))
            {
                // The children are copied first because RemoveTask below can drop entries from the
                // collection being walked.
                taskArray = new IElement[cycleStep.GetChilds(EElementType.HILCommunicationTask).Count];
                cycleStep.GetChilds(EElementType.HILCommunicationTask).CopyTo(taskArray, 0);

                foreach (IElement curTask in taskArray)
                {
                    // A communication task with no in or out port is removed. Every other task
                    // inherits the cycle settings of its application task.
                    if (curTask.GetChilds(EElementType.HILInPort).Count == 0 &&
                        curTask.GetChilds(EElementType.HILOutPort).Count == 0)
                    {
                        RemoveTask(curTask.Id, true);
                    }
                    else
                    {
                        curTask.GetParameter("BaseCycle").Value = cycleStep.GetParameter("BaseCycle").Value;
                        curTask.GetParameter("CycleRepetition").Value = cycleStep.GetParameter("CycleRepetition").Value;
                    }
                }

                // Runs after the empty tasks of this cycle step have been removed.
                RefreshTaskChainCounter(cycleStep, silentMode);
            }
        }
    }
}
