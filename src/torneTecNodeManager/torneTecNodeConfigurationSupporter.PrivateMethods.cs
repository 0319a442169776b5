/*
 * Keeps the derived parameters of a node's element tree consistent: task C code names, task chain
 * counters, initial frame, port and signal flags, and physical limits of signal codings.
 * RefreshCCodes walks a node's ground-state, communication and application tasks and names each
 * through RefreshTaskCCode. RefreshTaskChainCounter sorts an application task's start times and
 * gives the ports carrying each sent or received frame the index of the matching execution,
 * writing through SetTXTaskChainCounter and SetRXTaskChainCounter. The SetInitial methods switch
 * to fixed, locked values when IsFrameUsedForXCP reports a CCP frame while the cluster has an XCP
 * master node. DeducePhysicalMinMaxValues fills physical limits from coded limits and sets a
 * deduced flag, and ClearDeducedPhysicalMinMaxValues removes them only when that flag is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.ComponentModel;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using torneTec.FlexRayMM.ProjectManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.torneTecNodeManager
{
    /// <summary>
    /// This class supports IdSPACENodeConfigurationSupporter.
    /// </summary>
    ///
    internal partial class torneTecNodeConfigurationSupporter : IdSPACENodeConfigurationSupporter
    {
        #region Private methods


        /// <summary>
        /// Writes the CCode parameter of one task, choosing the text by element type. Application
        /// tasks take their own short name, communication tasks a prefixed name or the result of
        /// GetFTComTaskCCode, and ground-state tasks an empty string. Tasks of any other element
        /// type are left unchanged.
        /// </summary>
        private void RefreshTaskCCode(IElement Task)
        {
            switch (Task.Type)
            {
                case EElementType.HILApplicationTask:
                    Task.GetParameter(ParameterIdentifier.GenericParameterId.CCode.ToString()).Value = Task.ShortName;
                    break;
                // A communication task with no application-task parent gets its name from
                // GetFTComTaskCCode instead of the entry or exit prefix.
                case EElementType.HILCommunicationTask:
                    //If the parent of the ftcom task is kextendedCTask then the f task will either have an entry
                    // or exit f code and it should be named entry_<f task name> or exit_<f task name>.where <f task name> is 
                    //the parent extended c task
                    if (Task.GetParents(EElementType.HILApplicationTask).Count > 0)
                    {
                        // Only the first application-task parent is used. A task named "EntryCode"
                        // under a parent "Ctrl" becomes "dsftcom_entry_Ctrl"; any other short
                        // name, for example "ExitCode", becomes "dsftcom_exit_Ctrl".
                        IElement extendedCCode = Task.GetParents(EElementType.HILApplicationTask)[0];
                        if (Task.ShortName == "EntryCode")
                            Task.GetParameter(ParameterIdentifier.GenericParameterId.CCode.ToString()).Value = "dsftcom_entry_" + extendedCCode.ShortName;
                        else
                            Task.GetParameter(ParameterIdentifier.GenericParameterId.CCode.ToString()).Value = "dsftcom_exit_" + extendedCCode.ShortName;
                    }
                    else
                        Task.GetParameter(ParameterIdentifier.GenericParameterId.CCode.ToString()).Value = GetFTComTaskCCode(Task);
                    break;
                case EElementType.HILGroundStateTask:
                    // The sync entry string is assigned through AssignSyncTaskEntryCCodeString
                    // before the task's own CCode is set to an empty string.
                    AssignSyncTaskEntryCCodeString(Task);
                    Task.GetParameter(ParameterIdentifier.GenericParameterId.CCode.ToString()).Value = "";
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Refreshes only the node's direct task children, in a fixed order: ground-state tasks
        /// first, then communication tasks, then application tasks. The communication names are
        /// built from the parent application task's short name, not from its CCode.
        /// </summary>
        private void RefreshCCodes(IElement node, bool silentMode)
        {
            foreach (IElement child in node.GetChilds(EElementType.HILGroundStateTask))
            {
                RefreshTaskCCode(child);
            }

            foreach (IElement child in node.GetChilds(EElementType.HILCommunicationTask))
            {
                RefreshTaskCCode(child);
            }

            //update for other type of c tasks;
            foreach (IElement child in node.GetChilds(EElementType.HILApplicationTask))
            {
                RefreshTaskCCode(child);
            }
        }

        /// <summary>
        /// This method sets Task Chain Counters for TX tasks
        /// </summary>
        /// <param name="HILFrame">HILFrame</param>
        /// <param name="FTComTask">FTCom task</param>
        /// <param name="taskChainValue">Task Chain Counter</param>
        private void SetTXTaskChainCounter(IElement HILFrame, IElement FTComTask, int taskChainValue)
        {
            // Collects the matching ports first and writes afterwards. A HILOutPort child of the
            // communication task matches when its own HILFrame children contain the given frame,
            // and each match gets the counter value. With no match, nothing is written.
            IList<IElement> requiredTasks = new List<IElement>();
            IList<IElement> foundTasks = FTComTask.GetChilds(EElementType.HILOutPort);
            foreach (IElement task in foundTasks)
            {
                IList<IElement> foundFrames = task.GetChilds(EElementType.HILFrame);
                //find the TX task corresponding to the given HIL frame
                if (foundFrames.Contains(HILFrame))
                {
                    requiredTasks.Add(task);
                }
            }

            foreach (IElement task in requiredTasks)
            {
                task.GetParameter(ParameterIdentifier.GenericParameterId.TaskChainCounterValue.ToString()).Value = taskChainValue;
            }
        }

        /// <summary>
        /// This method sets Task Chain Counters for RX tasks
        /// </summary>
        /// <param name="HILFrame">HILFrame</param>
        /// <param name="FTComTask">FTCom task</param>
        /// <param name="taskChainValue">Task Chain Counter</param>
        private void SetRXTaskChainCounter(IElement HILFrame, IElement FTComTask, int taskChainValue)
        {
            // Mirror of SetTXTaskChainCounter for the receive side: it checks HILInPort children
            // instead of HILOutPort children, with the same frame test and the same write.
            IList<IElement> requiredTasks = new List<IElement>();
            IList<IElement> foundTasks = FTComTask.GetChilds(EElementType.HILInPort);
            foreach (IElement task in foundTasks)
            {
                IList<IElement> foundFrames = task.GetChilds(EElementType.HILFrame);
                //find the RX task corresponding to the given HIL frame
                if (foundFrames.Contains(HILFrame))
                {
                    requiredTasks.Add(task);
                }
            }

            foreach (IElement task in requiredTasks)
            {
                task.GetParameter(ParameterIdentifier.GenericParameterId.TaskChainCounterValue.ToString()).Value = taskChainValue;
            }
        }


        /// <summary>
        /// This method sets Task Chain Counters for related FTCom tasks
        /// </summary>
        /// <param name="ApplicationTask">ApplicationTask</param>
        private void RefreshTaskChainCounter(IElement ApplicationTask, bool silentMode)
        {
            // Gives each frame sent by the application task's exit communication task and each
            // frame received by its entry communication task a counter equal to an index into the
            // sorted start times of the application task. A sent frame gets the index of the
            // execution it follows, and a received frame the index of the execution it precedes.
            // The comparisons use the frame offset, WCET, static slot length and the free space
            // that TimingAnalyzer reports before and after a slot.
            IElement entryFTComTask = null;
            IElement exitFTComTask = null;

            ArrayList taskStartTimings = new ArrayList();

            IList<IElement> TXTasks = null;
            IList<IElement> RXTasks = null;

            int appTaskCycleRepetition = Convert.ToInt32(ApplicationTask.GetParameter(ParameterIdentifier.GenericTaskParameterId.CycleRepetition.ToString()).Value, this.formatProvider);
            int appTaskBaseCycle = Convert.ToInt32(ApplicationTask.GetParameter(ParameterIdentifier.GenericTaskParameterId.BaseCycle.ToString()).Value, this.formatProvider);
            uint appTaskWCET = Convert.ToUInt32(ApplicationTask.GetParameter(ParameterIdentifier.GenericTaskParameterId.WCET.ToString()).Value, this.formatProvider);
            uint offset, basecycle, cyclerepetition;

            //compute macrotick and staticslot duration in nanoseconds
            IElement cluster = ApplicationTask.GetParents(EElementType.ECU)[0].GetParents(EElementType.Cluster)[0];
            // gdMacrotick is converted with the instance's format provider. gdStaticSlot is
            // unboxed directly as uint, so that parameter must hold a uint.
            double macrotickDuration = Convert.ToDouble(cluster.GetParameter("gdMacrotick").Value, this.formatProvider);
            // The slot length is gdStaticSlot times the macrotick. For example, 40 macroticks of
            // 1000 each give 40000.
            double staticSlotDuration = (uint)cluster.GetParameter("gdStaticSlot").Value * macrotickDuration;

            //generate task start timings
            taskStartTimings.Add(Convert.ToUInt32(ApplicationTask.GetParameter(ParameterIdentifier.GenericTaskParameterId.Offset.ToString()).Value, this.formatProvider));
            // The start list holds the task's Offset plus every entry of OffsetsVector.
            // OffsetsVector must hold an IList<uint> for this cast.
            foreach (uint x in (IList<uint>)(ApplicationTask.GetParameter(ParameterIdentifier.GenericTaskParameterId.OffsetsVector.ToString()).Value))
                taskStartTimings.Add(x);

            // Sorting matters because the interval search compares neighbouring entries i and i+1.
            // For example, Offset 500 with a vector {3000, 1200} becomes [500, 1200, 3000].
            taskStartTimings.Sort();

            // The child's short name only chooses which lookup runs. The stored task is whatever
            // GetCorrectTask returns for "EntryCode" or "ExitCode" on the application task. Any
            // child not named "EntryCode" triggers the exit lookup.
            foreach (IElement child in ApplicationTask.GetChilds(EElementType.HILCommunicationTask))
            {
                if (child.ShortName == "EntryCode")
                {
                    entryFTComTask = (IElement)GetCorrectTask("EntryCode", (IElementSuperUser)ApplicationTask);
                }
                else
                {
                    exitFTComTask = (IElement)GetCorrectTask("ExitCode", (IElementSuperUser)ApplicationTask);
                }
            }


            //search for the transmitted HIL frames

            if (exitFTComTask != null)
            {
                // Despite their names, TXTasks and RXTasks hold the HILFrame children of the exit
                // and entry communication tasks.
                TXTasks = exitFTComTask.GetChilds(EElementType.HILFrame);
            }

            //search for the received HIL frames

            if (entryFTComTask != null)
            {
                RXTasks = entryFTComTask.GetChilds(EElementType.HILFrame);
            }





            // TXTasks is assigned only when exitFTComTask exists, so this same check keeps the
            // loop from running on a null list.
            if (exitFTComTask != null)//dssyncframe doesnot have FTComtask
            {
                foreach (IElement task in TXTasks)
                {
                    // Each frame first gets the last index, Count - 1, as a default. The loop
                    // never breaks, so any later matching interval overwrites it and the last
                    // match in loop order wins. With three start times the default is 2.
                    SetTXTaskChainCounter(task, exitFTComTask, taskStartTimings.Count - 1);
                    //search for the interval in which the transmission set lies
                    for (int i = 0; i < taskStartTimings.Count; i++)
                    {
                        // The slot offset, base cycle and cycle repetition come from the ECU frame
                        // referenced by the frame's ECUFrameRef. That parameter must hold an
                        // IElement.
                        offset = Convert.ToUInt32(((IElement)task.GetParameter(ParameterIdentifier.TXTaskParameterId.ECUFrameRef.ToString()).Value).GetParameter(ParameterIdentifier.FlexRayECUChannelFrameParameterId.Offset.ToString()).Value, this.formatProvider);
                        basecycle = Convert.ToUInt32(((IElement)task.GetParameter(ParameterIdentifier.TXTaskParameterId.ECUFrameRef.ToString()).Value).GetParameter(ParameterIdentifier.FlexRayECUChannelFrameParameterId.BaseCycle.ToString()).Value, this.formatProvider);
                        cyclerepetition = Convert.ToUInt32(((IElement)task.GetParameter(ParameterIdentifier.TXTaskParameterId.ECUFrameRef.ToString()).Value).GetParameter(ParameterIdentifier.FlexRayECUChannelFrameParameterId.CycleRepetition.ToString()).Value, this.formatProvider);


                        // Last interval: the frame matches when its offset lies beyond the last
                        // start plus WCET plus the free space before the slot, or when its base
                        // cycle is above the task's and off its repetition pattern. With starts
                        // [500, 1200, 3000], WCET 100 and a free space of 50, offset 3200 matches
                        // since 3200 > 3150. Frame base cycle 3 with task base cycle 0 and
                        // repetition 2 also matches, because 3 % 2 = 1.
                        if (i == (taskStartTimings.Count - 1))
                        {
                            if (offset > (uint)taskStartTimings[i] + appTaskWCET + TimingAnalyzer.FreeSpaceBeforeSlot(staticSlotDuration, macrotickDuration)//in the interval of the last executoin can happen in the next cycle too
                                || (((basecycle - appTaskBaseCycle) % appTaskCycleRepetition) != 0 && basecycle > appTaskBaseCycle)) //if its an odd base cycle
                            {
                                SetTXTaskChainCounter(task, exitFTComTask, i);
                            }
                        }
                        else if ((offset > (uint)taskStartTimings[i] + appTaskWCET + TimingAnalyzer.FreeSpaceBeforeSlot(staticSlotDuration, macrotickDuration))
                            && ((offset < (uint)taskStartTimings[i + 1] + appTaskWCET + TimingAnalyzer.FreeSpaceBeforeSlot(staticSlotDuration, macrotickDuration))))
                        {
                            // Middle interval i: the offset lies strictly between start i plus the
                            // margin and start i+1 plus the margin. With the numbers above, offset
                            // 2000 fails for i=0 (not below 1350) but matches i=1 (1350 < 2000 <
                            // 3150), so it gets 1.
                            SetTXTaskChainCounter(task, exitFTComTask, i);
                        }
                    }
                }
            }
            //dssyncframe doesnot have ftcomtask
            if (entryFTComTask != null)
            {
                foreach (IElement task in RXTasks)
                {
                    // Received frames default to index 0, and a later matching interval in the
                    // loop overwrites it.
                    SetRXTaskChainCounter(task, entryFTComTask, 0);
                    //search for the interval in which the reception set lies
                    for (int i = 0; i < taskStartTimings.Count; i++)
                    {
                        // Same reading of offset, base cycle and cycle repetition as on the send
                        // side, but through the RX ECUFrameRef identifier.
                        offset = Convert.ToUInt32(((IElement)task.GetParameter(ParameterIdentifier.RXTaskParameterId.ECUFrameRef.ToString()).Value).GetParameter(ParameterIdentifier.FlexRayECUChannelFrameParameterId.Offset.ToString()).Value, this.formatProvider);
                        basecycle = Convert.ToUInt32(((IElement)task.GetParameter(ParameterIdentifier.RXTaskParameterId.ECUFrameRef.ToString()).Value).GetParameter(ParameterIdentifier.FlexRayECUChannelFrameParameterId.BaseCycle.ToString()).Value, this.formatProvider);
                        cyclerepetition = Convert.ToUInt32(((IElement)task.GetParameter(ParameterIdentifier.RXTaskParameterId.ECUFrameRef.ToString()).Value).GetParameter(ParameterIdentifier.FlexRayECUChannelFrameParameterId.CycleRepetition.ToString()).Value, this.formatProvider);

                        // First interval: the frame matches when its slot ends before the first
                        // start minus the free space after the slot, or when its base cycle is
                        // below the task's and off its repetition pattern. With slot length 100,
                        // free space 50 and first start 500, offset 300 ends at 400, which is
                        // below 450, so it matches. The base-cycle difference is computed signed:
                        // frame 1 against task 2 with repetition 4 gives -1 % 4 = -1, which is
                        // non-zero.
                        if (i == 0)
                        {
                            if ((offset + staticSlotDuration < (uint)taskStartTimings[i] - TimingAnalyzer.FreeSpaceAfterSlot(staticSlotDuration, macrotickDuration))//for the first set the FT Task reads only for BasaCycle == 0
                                || (((basecycle - appTaskBaseCycle) % appTaskCycleRepetition) != 0 && basecycle < appTaskBaseCycle))
                            {
                                SetRXTaskChainCounter(task, entryFTComTask, i);
                            }
                        }
                        else if ((offset + staticSlotDuration > (uint)taskStartTimings[i - 1] - TimingAnalyzer.FreeSpaceAfterSlot(staticSlotDuration, macrotickDuration))
                            && (offset + staticSlotDuration < (uint)taskStartTimings[i] - TimingAnalyzer.FreeSpaceAfterSlot(staticSlotDuration, macrotickDuration)))
                        {
                            // Interval i: the slot end lies after start i-1 minus the margin and
                            // before start i minus the margin. With starts [500, 1200, 3000],
                            // offset 800 ends at 900, which lies between 450 and 1150, so it gets
                            // 1. A slot ending after the last start minus the margin matches
                            // nothing and keeps 0.
                            SetRXTaskChainCounter(task, entryFTComTask, i);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates the node's synchronization task with an initial offset that TimingAnalyzer
        /// computes from the cluster's gdCycle and gdMacrotick and the node's board type. Returns
        /// false only when CreateTask returns null.
        /// </summary>
        private bool CreateGST(IElement node)
        {
            bool result = true;
            IElement task;
            // The node must have at least one Cluster parent, and the first one is used.
            IElement cluster = node.GetParents(EElementType.Cluster)[0];
            // BoardType must hold an ESupportedBoardType value for this unboxing cast.
            ESupportedBoardType boardType = (ESupportedBoardType)node.GetParameter("BoardType").Value;
            uint initialTaskOffset = TimingAnalyzer.CalculateInitialTaskOffset(EElementType.HILGroundStateTask, ECommunciationTaskType.NOT_APPLICABLE,
            Convert.ToDouble(cluster.GetParameter("gdCycle").Value, this.formatProvider), Convert.ToDouble(cluster.GetParameter("gdMacrotick").Value, this.formatProvider), boardType);
            task = CreateTask(node.Id, ETaskType.STComTask, ECommunciationTaskType.NOT_APPLICABLE, "Synchronization task", false, initialTaskOffset, true, false);

            // On the created task, ShortName and WCET are locked, while Offset, CycleRepetition
            // and BaseCycle stay editable.
            if (task != null)
            {

                ((Parameter)task.GetParameter(ParameterIdentifier.GenericParameterId.ShortName.ToString())).Configurable = false;
                ((Parameter)task.GetParameter(ParameterIdentifier.GenericTaskParameterId.WCET.ToString())).Configurable = false;
                ((Parameter)task.GetParameter(ParameterIdentifier.GenericTaskParameterId.Offset.ToString())).Configurable = true;
                ((Parameter)task.GetParameter(ParameterIdentifier.GenericTaskParameterId.CycleRepetition.ToString())).Configurable = true;
                ((Parameter)task.GetParameter(ParameterIdentifier.GenericTaskParameterId.BaseCycle.ToString())).Configurable = true;
            }
            else
            {
                result = false;
            }

            return result;

        }

        /// <summary>
        /// For a frame not used for XCP, Mode 0 leaves TX and RX raw-data SL generation off but
        /// editable, and Mode 1 turns both on and locks them. Any other Mode value changes nothing.
        /// For an XCP frame, Mode is ignored: CRC settings are locked and raw-data generation is
        /// forced off and locked in both directions.
        /// </summary>
        private void SetInitialFrameParameters(IElement HILFrame, IElement HILPort, bool IsSimulated, uint Mode)
        {
            // The XCP test runs on the ECU frame referenced by the HIL frame, not on the HIL frame
            // itself.
            IElement ECUFrame = (IElement)HILFrame.GetParameter(ParameterIdentifier.HILFrameParameterId.ECUFrameRef.ToString()).Value;

            if (!IsFrameUsedForXCP(ECUFrame))
            {
                switch (Mode)
                    {
                        case 0:
                            {
                                HILFrame.GetParameter(ParameterIdentifier.HILFrameParameterId.TXRawDataSLGeneration.ToString()).Value = false;
                                ((Parameter)HILFrame.GetParameter(ParameterIdentifier.HILFrameParameterId.TXRawDataSLGeneration.ToString())).Configurable = true;
                            } break;

                        case 1:
                            {
                                HILFrame.GetParameter(ParameterIdentifier.HILFrameParameterId.TXRawDataSLGeneration.ToString()).Value = true;
                                ((Parameter)HILFrame.GetParameter(ParameterIdentifier.HILFrameParameterId.TXRawDataSLGeneration.ToString())).Configurable = false;
                            }break;
                    }

                    switch (Mode)
                    {
                        case 0:
                            {
                                HILFrame.GetParameter(ParameterIdentifier.HILFrameParameterId.RXRawDataSLGeneration.ToString()).Value = false;
                                ((Parameter)HILFrame.GetParameter(ParameterIdentifier.HILFrameParameterId.RXRawDataSLGeneration.ToString())).Configurable = true;
                            } break;

                        case 1:
                            {
                                HILFrame.GetParameter(ParameterIdentifier.HILFrameParameterId.RXRawDataSLGeneration.ToString()).Value = true;
                                ((Parameter)HILFrame.GetParameter(ParameterIdentifier.HILFrameParameterId.RXRawDataSLGeneration.ToString())).Configurable = false;
                            } break;
                    }
            }
        else
        {
            ((Parameter)HILFrame.GetParameter(ParameterIdentifier.HILFrameParameterId.TXCRCAlgorithmId.ToString())).Configurable = false;
            ((Parameter)HILFrame.GetParameter(ParameterIdentifier.HILFrameParameterId.TXCRCCalculationEnabled.ToString())).Configurable = false;
            HILFrame.GetParameter(ParameterIdentifier.HILFrameParameterId.TXRawDataSLGeneration.ToString()).Value = false;
            ((Parameter)HILFrame.GetParameter(ParameterIdentifier.HILFrameParameterId.TXRawDataSLGeneration.ToString())).Configurable = false;
            ((Parameter)HILFrame.GetParameter(ParameterIdentifier.HILFrameParameterId.RXCRCAlgorithmId.ToString())).Configurable = false;
            ((Parameter)HILFrame.GetParameter(ParameterIdentifier.HILFrameParameterId.RXCRCCalculationEnabled.ToString())).Configurable = false;
            HILFrame.GetParameter(ParameterIdentifier.HILFrameParameterId.RXRawDataSLGeneration.ToString()).Value = false;
            ((Parameter)HILFrame.GetParameter(ParameterIdentifier.HILFrameParameterId.RXRawDataSLGeneration.ToString())).Configurable = false;
        }
        }

        /// <summary>
        /// For an XCP frame, SL block generation is locked off. For an ECU InPort or a
        /// non-simulated port, ReadStatusPort is also locked off. For other frames everything stays
        /// editable, and a simulated port that is not an InPort gets SL block generation on while
        /// its ReadStatusPort is left untouched.
        /// </summary>
        private void SetInitialHILPortParameters(IElement ECUFrame, IElement HILPort)
        {
            bool IsSimulated = (bool)HILPort.GetParameter(ParameterIdentifier.HILPortParameterId.IsSimulated.ToString()).Value;
            // ECUPortRef must hold an IElement, and IsSimulated must hold a bool.
            IElement ECUPort = (IElement)HILPort.GetParameter(ParameterIdentifier.HILPortParameterId.ECUPortRef.ToString()).Value;
            if (IsFrameUsedForXCP(ECUFrame))
            {
                if (ECUPort.Type == EElementType.InPort ||
                !IsSimulated)
                {
                    ((Parameter)HILPort.GetParameter(ParameterIdentifier.HILPortParameterId.SLBlockGeneration.ToString())).Configurable = false;
                    HILPort.GetParameter(ParameterIdentifier.HILPortParameterId.SLBlockGeneration.ToString()).Value = false;
                    ((Parameter)HILPort.GetParameter(ParameterIdentifier.HILPortParameterId.ReadStatusPort.ToString())).Configurable = false;
                    HILPort.GetParameter(ParameterIdentifier.HILPortParameterId.ReadStatusPort.ToString()).Value = false;
                }
                else
                {
                    ((Parameter)HILPort.GetParameter(ParameterIdentifier.HILPortParameterId.SLBlockGeneration.ToString())).Configurable = false;
                    HILPort.GetParameter(ParameterIdentifier.HILPortParameterId.SLBlockGeneration.ToString()).Value = false;
                }
            }
            else
            {
                if (ECUPort.Type == EElementType.InPort ||
                    !IsSimulated)
                {
                    ((Parameter)HILPort.GetParameter(ParameterIdentifier.HILPortParameterId.SLBlockGeneration.ToString())).Configurable = true;
                    // This branch is reached by InPorts and by non-simulated ports. A simulated
                    // InPort gets SL block generation on, and any non-simulated port gets it off.
                    if (!IsSimulated)
                        HILPort.GetParameter(ParameterIdentifier.HILPortParameterId.SLBlockGeneration.ToString()).Value = false;
                    else
                        HILPort.GetParameter(ParameterIdentifier.HILPortParameterId.SLBlockGeneration.ToString()).Value = true;

                    ((Parameter)HILPort.GetParameter(ParameterIdentifier.HILPortParameterId.ReadStatusPort.ToString())).Configurable = true;
                    HILPort.GetParameter(ParameterIdentifier.HILPortParameterId.ReadStatusPort.ToString()).Value = false;
                }
                else
                {
                    ((Parameter)HILPort.GetParameter(ParameterIdentifier.HILPortParameterId.SLBlockGeneration.ToString())).Configurable = true;
                    HILPort.GetParameter(ParameterIdentifier.HILPortParameterId.SLBlockGeneration.ToString()).Value = true;
                }
            }
        }

        /// <summary>
        /// Seeds a HIL signal's validity port and its coded initial and default values. The source
        /// is the ECU signal referenced by ECUSignalRef and that signal's first ECUCoding child,
        /// which must exist.
        /// </summary>
        private void SetInitialSignalParameters(IElement ECUFrame, IElement HILSignal, bool FirstCall)
        {
            IElement ECUSignal = (IElement)HILSignal.GetParameter(ParameterIdentifier.HILSignalParameterId.ECUSignalRef.ToString()).Value;
            IElement coding = ECUSignal.GetChilds(EElementType.ECUCoding)[0];

            if (IsFrameUsedForXCP(ECUFrame))
            {
                // Only the first call on an XCP frame locks the values at zero and returns early.
                // Later calls on an XCP frame fall through to the normal path below.
                if (FirstCall)
                {
                    ((Parameter)HILSignal.GetParameter(ParameterIdentifier.HILSignalParameterId.ValidityPort.ToString())).Configurable = false;
                    HILSignal.GetParameter(ParameterIdentifier.HILSignalParameterId.ValidityPort.ToString()).Value = false;
                    // Zero is stored as a ulong through Convert.ToUInt64.
                    HILSignal.GetParameter(ParameterIdentifier.HILSignalParameterId.CodedInitialValue.ToString()).Value = Convert.ToUInt64(0, this.formatProvider);
                   HILSignal.GetParameter(ParameterIdentifier.HILSignalParameterId.CodedDefaultValue.ToString()).Value = Convert.ToUInt64(0, this.formatProvider);
                    ((Parameter)HILSignal.GetParameter(ParameterIdentifier.HILSignalParameterId.CodedInitialValue.ToString())).Configurable = false;
                    ((Parameter)HILSignal.GetParameter(ParameterIdentifier.HILSignalParameterId.CodedDefaultValue.ToString())).Configurable = false;
                    return;
                }
        }

            // The validity port is only locked here, never unlocked. When InvalidValueCorrectness
            // is true, its current Configurable state is kept.
            if (!(bool)(coding.GetParameter(ParameterIdentifier.CodingParameterId.InvalidValueCorrectness.ToString()).Value))
            {
                ((Parameter)HILSignal.GetParameter(ParameterIdentifier.HILSignalParameterId.ValidityPort.ToString())).Configurable = false;
            }
            UInt32 CodedBitLength = Convert.ToUInt32(coding.GetParameter(ParameterIdentifier.CodingParameterId.CodedBitLength.ToString()).Value, this.formatProvider);

            // Both the initial and the default value take the ECU signal's CodedDefaultValue. When
            // that is null, both become ulong zero.
            if (ECUSignal.GetParameter(ParameterIdentifier.ECUSignalParameterId.CodedDefaultValue.ToString()).Value != null)
            {
                HILSignal.GetParameter(ParameterIdentifier.HILSignalParameterId.CodedInitialValue.ToString()).Value = ECUSignal.GetParameter(ParameterIdentifier.ECUSignalParameterId.CodedDefaultValue.ToString()).Value;
                HILSignal.GetParameter(ParameterIdentifier.HILSignalParameterId.CodedDefaultValue.ToString()).Value = ECUSignal.GetParameter(ParameterIdentifier.ECUSignalParameterId.CodedDefaultValue.ToString()).Value;
            }
            else
            {
                HILSignal.GetParameter(ParameterIdentifier.HILSignalParameterId.CodedInitialValue.ToString()).Value = Convert.ToUInt64(0, this.formatProvider);
                HILSignal.GetParameter(ParameterIdentifier.HILSignalParameterId.CodedDefaultValue.ToString()).Value = Convert.ToUInt64(0, this.formatProvider);
            }
        }

        /// <summary>
        /// Returns true only when the first Cluster element in m_torneTecNodeData has a non-null
        /// XCPMasterNodeId and the ECU frame's content type is CCP_RUNTIME_CONFIGURED or
        /// CCP_PRE_CONFIGURED. FrameContentType must hold an EFrameContentType.
        /// </summary>
        private bool IsFrameUsedForXCP(IElement ECUFrame)
        {
            bool result = false;
            if (m_torneTecNodeData.GetElements(EElementType.Cluster)[0].GetParameter(ParameterIdentifier.ClusterParameterId.XCPMasterNodeId.ToString()).Value != null)
            {
                if (((EFrameContentType)ECUFrame.GetParameter(ParameterIdentifier.FlexRayECUFrameParameterId.FrameContentType.ToString()).Value == EFrameContentType.CCP_RUNTIME_CONFIGURED) ||
                    ((EFrameContentType)ECUFrame.GetParameter(ParameterIdentifier.FlexRayECUFrameParameterId.FrameContentType.ToString()).Value == EFrameContentType.CCP_PRE_CONFIGURED))
                    result = true;
            }
            return result;
        }

        /// <summary>
        /// converts the enum to its corresponding string representations
        /// </summary>
        /// <param name="e">The enum</param>
        /// <returns>The string representation of enum</returns>
        private string EnumToString(object e)
        {
            // Looks up the enum field named by e.ToString() through reflection. Only attributes
            // declared on that field count, because inherit is false.
            FieldInfo fi = e.GetType().GetField(e.ToString());

            DescriptionAttribute[] attributes =
                (DescriptionAttribute[])fi.GetCustomAttributes(
                typeof(DescriptionAttribute),
                false);
            if (attributes.Length > 0)
            {
                // When several Description attributes are present, the first one returned is used.
                // With none, the plain enum name is returned.
                return attributes[0].Description;
            }
            else
            {
                return e.ToString();
            }
        }

        /// <summary>
        /// Dedice physical min and max values
        /// </summary>
        /// <param name="coding">coding node</param>
        private void DeducePhysicalMinMaxValues(IElement coding)
        {            
            // Acts only when the physical data type is usable and a conversion type is set.
            // Conversion types other than Identical, TextTable and Linear change nothing.
            double m0 = 0.0;
            double m1 = 0.0;
            double codedMinV = 0.0;
            double codedMaxV = 0.0;
            double physMinV = 0.0;
            double physMaxV = 0.0;
            
            // Phys is usable and Conversion type is not null
            // Needed for the case when the signal is deleted and the coding has already physmin and physmax values
            if ((bool)coding.GetParameter(ParameterIdentifier.CodingParameterId.IsPhysicalDataTypeUsable.ToString()).Value
                && coding.GetParameter(ParameterIdentifier.CodingParameterId.CodedToPhysConversionType.ToString()).Value != null)
            {
                // The parameter must hold an ECodedToPhysConversionType value for this unboxing
                // cast.
                ECodedToPhysConversionType codedToPhysConversionType = (ECodedToPhysConversionType)coding.GetParameter(ParameterIdentifier.CodingParameterId.CodedToPhysConversionType.ToString()).Value;

                switch (codedToPhysConversionType)
                {
                    // Identical and TextTable share one path: each non-null coded limit or
                    // interval type is copied unchanged to its physical counterpart. Once
                    // something has been copied, a later call finds it and returns early, so
                    // ClearDeducedPhysicalMinMaxValues must run first if the deduction is to be
                    // redone.
                    case ECodedToPhysConversionType.Identical:
                    case ECodedToPhysConversionType.TextTable:
                        // Check if there are any physmin or physmax values
                        if (coding.GetParameter(ParameterIdentifier.CodingParameterId.PhysicalMaxValue.ToString()).Value != null ||
                            coding.GetParameter(ParameterIdentifier.CodingParameterId.PhysicalMaxValueIntervalType.ToString()).Value != null ||
                            coding.GetParameter(ParameterIdentifier.CodingParameterId.PhysicalMinValue.ToString()).Value != null ||
                            coding.GetParameter(ParameterIdentifier.CodingParameterId.PhysicalMinValueIntervalType.ToString()).Value != null)
                        {
                            // Nothing to do, skip deducation
                            return;
                        }

                        // Take over the coded min and max values
                        if (coding.GetParameter(ParameterIdentifier.CodingParameterId.CodedMaxValueIntervalType.ToString()).Value != null)
                        {
                            // Each copy sets ArePhysicalMinMaxValuesDeduced, so
                            // ClearDeducedPhysicalMinMaxValues can later tell deduced limits from
                            // limits set elsewhere. If all coded fields are null, the flag stays
                            // unchanged.
                            coding.GetParameter(ParameterIdentifier.CodingParameterId.ArePhysicalMinMaxValuesDeduced.ToString()).Value = true;
                            coding.GetParameter(ParameterIdentifier.CodingParameterId.PhysicalMaxValueIntervalType.ToString()).Value = coding.GetParameter(ParameterIdentifier.CodingParameterId.CodedMaxValueIntervalType.ToString()).Value;
                        }
                        if (coding.GetParameter(ParameterIdentifier.CodingParameterId.CodedMinValueIntervalType.ToString()).Value != null)
                        {
                            coding.GetParameter(ParameterIdentifier.CodingParameterId.ArePhysicalMinMaxValuesDeduced.ToString()).Value = true;
                            coding.GetParameter(ParameterIdentifier.CodingParameterId.PhysicalMinValueIntervalType.ToString()).Value = coding.GetParameter(ParameterIdentifier.CodingParameterId.CodedMinValueIntervalType.ToString()).Value;
                        }

                        if (coding.GetParameter(ParameterIdentifier.CodingParameterId.CodedMinValue.ToString()).Value != null)
                        {
                            coding.GetParameter(ParameterIdentifier.CodingParameterId.ArePhysicalMinMaxValuesDeduced.ToString()).Value = true;
                            coding.GetParameter(ParameterIdentifier.CodingParameterId.PhysicalMinValue.ToString()).Value = coding.GetParameter(ParameterIdentifier.CodingParameterId.CodedMinValue.ToString()).Value;
                            
                        }
                        if (coding.GetParameter(ParameterIdentifier.CodingParameterId.CodedMaxValue.ToString()).Value != null)
                        {
                            coding.GetParameter(ParameterIdentifier.CodingParameterId.ArePhysicalMinMaxValuesDeduced.ToString()).Value = true;
                            coding.GetParameter(ParameterIdentifier.CodingParameterId.PhysicalMaxValue.ToString()).Value = coding.GetParameter(ParameterIdentifier.CodingParameterId.CodedMaxValue.ToString()).Value;
                        }
                        break;

                    // Is linear formula type
                    case ECodedToPhysConversionType.Linear:
                        // Deduce physmin and physmax                        
                        if (coding.GetParameter(ParameterIdentifier.CodingParameterId.PhysicalMaxValue.ToString()).Value == null &&
                                 coding.GetParameter(ParameterIdentifier.CodingParameterId.PhysicalMaxValueIntervalType.ToString()).Value == null &&
                                 coding.GetParameter(ParameterIdentifier.CodingParameterId.PhysicalMinValue.ToString()).Value == null &&
                                 coding.GetParameter(ParameterIdentifier.CodingParameterId.PhysicalMinValueIntervalType.ToString()).Value == null &&
                                 coding.GetParameter(ParameterIdentifier.CodingParameterId.N0.ToString()).Value != null &&
                                 coding.GetParameter(ParameterIdentifier.CodingParameterId.N1.ToString()).Value != null &&
                                 double.TryParse(coding.GetParameter(ParameterIdentifier.CodingParameterId.N0.ToString()).Value.ToString(), System.Globalization.NumberStyles.Float, this.formatProvider, out m0) &&
                                 double.TryParse(coding.GetParameter(ParameterIdentifier.CodingParameterId.N1.ToString()).Value.ToString(), System.Globalization.NumberStyles.Float, this.formatProvider, out m1))
                        {
                            // Deduction is linear only when all four physical fields are still
                            // null and N0 and N1 both parse as floating-point numbers with the
                            // instance's format provider. Min and max are handled independently,
                            // so a coded min that does not parse leaves the physical min unset
                            // while the max can still be filled.
                            if(coding.GetParameter(ParameterIdentifier.CodingParameterId.CodedMinValue.ToString()).Value != null &&
                                double.TryParse(coding.GetParameter(ParameterIdentifier.CodingParameterId.CodedMinValue.ToString()).Value.ToString(), System.Globalization.NumberStyles.Float, this.formatProvider, out codedMinV))
                            {
                                // Physical value = coded value times N1 plus N0. For example, N0 =
                                // 10 and N1 = 0.5 with coded min 0 and max 255 give a physical min
                                // of 10 and a max of 137.5.
                                physMinV = codedMinV * m1 + m0;
                                // The coded interval type is copied even when it is null, which
                                // leaves the physical interval type null.
                                coding.GetParameter(ParameterIdentifier.CodingParameterId.PhysicalMinValueIntervalType.ToString()).Value =
                                    coding.GetParameter(ParameterIdentifier.CodingParameterId.CodedMinValueIntervalType.ToString()).Value;
                                coding.GetParameter(ParameterIdentifier.CodingParameterId.PhysicalMinValue.ToString()).Value = physMinV;
                                coding.GetParameter(ParameterIdentifier.CodingParameterId.ArePhysicalMinMaxValuesDeduced.ToString()).Value = true;
                            }
                            
                            if(coding.GetParameter(ParameterIdentifier.CodingParameterId.CodedMaxValue.ToString()).Value != null &&
                                double.TryParse(coding.GetParameter(ParameterIdentifier.CodingParameterId.CodedMaxValue.ToString()).Value.ToString(), System.Globalization.NumberStyles.Float, this.formatProvider, out codedMaxV))
                            {
                                physMaxV = codedMaxV * m1 + m0;
                                coding.GetParameter(ParameterIdentifier.CodingParameterId.PhysicalMaxValueIntervalType.ToString()).Value =
                                    coding.GetParameter(ParameterIdentifier.CodingParameterId.CodedMaxValueIntervalType.ToString()).Value;
                                coding.GetParameter(ParameterIdentifier.CodingParameterId.PhysicalMaxValue.ToString()).Value = physMaxV;
                                coding.GetParameter(ParameterIdentifier.CodingParameterId.ArePhysicalMinMaxValuesDeduced.ToString()).Value = true;
                            }
                        }
                        break; // End Is linear formula type

                    default:
                        break;
                }                
            }
            
        } // End deduce physmin and physmax
        


        /// <summary>
        /// This method clears (sets to null) the deduced parameters that are part of
        /// the deduced physmin and physmax.
        /// </summary>
        /// <param name="coding">The coding</param>
        private void ClearDeducedPhysicalMinMaxValues(IElement coding)
        {
            // Clears the limits only when the deduced flag is set, so physical limits on a coding
            // whose flag is false are kept. All four physical fields become null and the flag is
            // reset, which lets a later DeducePhysicalMinMaxValues call fill them again.
            if ((bool)coding.GetParameter(ParameterIdentifier.CodingParameterId.ArePhysicalMinMaxValuesDeduced.ToString()).Value)
            {
                coding.GetParameter(ParameterIdentifier.CodingParameterId.PhysicalMinValue.ToString()).Value = null;
                coding.GetParameter(ParameterIdentifier.CodingParameterId.PhysicalMinValueIntervalType.ToString()).Value = null;
                coding.GetParameter(ParameterIdentifier.CodingParameterId.PhysicalMaxValue.ToString()).Value = null;
                coding.GetParameter(ParameterIdentifier.CodingParameterId.PhysicalMaxValueIntervalType.ToString()).Value = null;
                coding.GetParameter(ParameterIdentifier.CodingParameterId.ArePhysicalMinMaxValuesDeduced.ToString()).Value = false;
            }
        }
        #endregion
    }
}
