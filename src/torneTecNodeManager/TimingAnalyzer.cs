/*
 * Estimates timing figures for the tasks of a configured network: worst-case execution times of
 * application, communication and ground-state tasks, margins around the static and dynamic parts
 * of a cycle, and the start offset of a ground-state task. Every board-dependent constant is
 * picked by a switch over ESupportedBoardType from DS1005Timing, DS1006Timing or DS1401Timing, and
 * any other board uses the DS1005Timing values. EstimateTaskWCET dispatches on the task type. An
 * application task's estimate includes its child communication tasks' estimates, and a
 * communication task's estimate comes from per-frame receive and transmit access costs summed into
 * a 64-cycle table, whose worst cycle or worst window is taken. The only state is a fixed en-US
 * format provider and two public margin fields.
 */
using System;
using System.Collections.Generic;

using torneTec.FlexRayMM.DataManager.Interfaces;
using System.Diagnostics;
using System.Globalization;

namespace torneTec.FlexRayMM.DataManager.torneTecNodeManager
{
    /// <summary>
    /// All methods are static and read no mutable state besides the two public fields at the end,
    /// so they can be called in any order.
    /// </summary>
    internal static class TimingAnalyzer
    {
        /// <summary>
        /// Fixed en-US culture handed to every Convert call. String parameter values therefore
        /// parse with '.' as decimal separator whatever the machine culture; for values that are
        /// already numeric it changes nothing.
        /// </summary>
        private static IFormatProvider formatProvider = CultureInfo.GetCultureInfo("en-US");

        #region calculate timing values of configured network

        #region public functions

        /// <summary>
        /// Returns TaskCount times the board's FreeSpaceAfterCycleStartFactor, rounded to nearest
        /// (ties to even), minus the board's FreeSpaceBeforeCycleEnd, clamped at zero. With a
        /// hypothetical factor of 2.5 and cycle-end space of 8, TaskCount 4 gives 10 - 8 = 2, while
        /// TaskCount 3 gives 7.5, rounded to 8, so 8 - 8 = 0.
        /// </summary>
        public static int FreeSpaceAfterStaticPartStart(uint TaskCount, ESupportedBoardType boardType)
        {
            int tempValue;
            Double factor;

            ESupportedBoardType tempBoradType = boardType;

            // As in every board switch of this class, an unknown board type falls back to the
            // DS1005Timing value.
            switch (tempBoradType)
            {
                case ESupportedBoardType.DS1005:
                    factor = DS1005Timing.FreeSpaceAfterCycleStartFactor;
                    break;
                case ESupportedBoardType.DS1006:
                    factor = DS1006Timing.FreeSpaceAfterCycleStartFactor;
                    break;
                case ESupportedBoardType.DS1401:
                    factor = DS1401Timing.FreeSpaceAfterCycleStartFactor;
                    break;
                default:
                    factor = DS1005Timing.FreeSpaceAfterCycleStartFactor;
                    break;
            }

            // The uint times double product is a double, so it is rounded only once, by
            // Convert.ToInt32; a product beyond int range throws OverflowException.
            tempValue = System.Convert.ToInt32(TaskCount * factor) - FreeSpaceBeforeCycleEnd(boardType);
            // A zero or negative difference means the cycle-end reserve exceeds the scaled task
            // space, and zero is returned instead.
            if (tempValue <= 0)
            {
                tempValue = 0;
            }

            return tempValue;
        }

        /// <summary>
        /// Board-specific fixed baseline that ComTaskWCETEstimation and AppTaskWCETEstimation add
        /// to their sums before applying a task's WCETAdjustmentFactor.
        /// </summary>
        public static int InitialWCET(ESupportedBoardType boardType)
        {
            int tempValue;

            ESupportedBoardType tempBoardType = boardType;

            switch (tempBoardType)
            {
                case ESupportedBoardType.DS1005:
                    tempValue = DS1005Timing.InitialCOMWCET;
                    break;
                case ESupportedBoardType.DS1006:
                    tempValue = DS1006Timing.InitialCOMWCET;
                    break;
                case ESupportedBoardType.DS1401:
                    tempValue = DS1401Timing.InitialCOMWCET;
                    break;
                default:
                    tempValue = DS1005Timing.InitialCOMWCET;
                    break;
            }

            return tempValue;
        }

        /// <summary>
        /// Returns the larger of 10 and FreeSpaceBeforeSlot. With gdStaticSlot 5 the slot margin is
        /// ceil(7.5) = 8, so 10 is returned; with gdStaticSlot 20 it is 30, which is returned.
        /// </summary>
        public static int FreeSpaceBeforeStaticPartEnd(double gdStaticSlot, double gdMacrotick)
        {
            int tempValue = 10;
            int tempValueOfFreeSpaceBeforeSlot = FreeSpaceBeforeSlot(gdStaticSlot, gdMacrotick);

            if (tempValueOfFreeSpaceBeforeSlot > tempValue)
            {
                tempValue = tempValueOfFreeSpaceBeforeSlot;
            }

            return tempValue;
        }

        /// <summary>
        /// Same floor-of-10 rule as FreeSpaceBeforeStaticPartEnd, applied to FreeSpaceAfterSlot.
        /// Both slot margins use one formula, so these two methods return equal values for equal
        /// input.
        /// </summary>
        public static int FreeSpaceAfterDynamicPartStart(double gdStaticSlot, double gdMacrotick)
        {
            int tempValue = 10;
            int tempValueOfFreeSpaceAfterSlot = FreeSpaceAfterSlot(gdStaticSlot, gdMacrotick);
            if (tempValueOfFreeSpaceAfterSlot > tempValue)
            {
                tempValue = tempValueOfFreeSpaceAfterSlot;
            }

            return tempValue;
        }

        /// <summary>
        /// Margin of one and a half static slots, rounded up: gdStaticSlot 7 gives ceil(10.5) = 11.
        /// Ceiling already yields a whole number, so the conversion does no further rounding; a
        /// value beyond int range throws OverflowException.
        /// </summary>
        public static int FreeSpaceAfterSlot(double gdStaticSlot, double gdMacrotick)
        {
            int result = System.Convert.ToInt32(Math.Ceiling(gdStaticSlot * 1.5), formatProvider);
            return result;
        }

        /// <summary>
        /// Same formula as FreeSpaceAfterSlot, so the before-slot and after-slot margins are always
        /// equal.
        /// </summary>
        public static int FreeSpaceBeforeSlot(double gdStaticSlot, double gdMacrotick)
        {
            int result = System.Convert.ToInt32(Math.Ceiling(gdStaticSlot * 1.5), formatProvider);
            return result;
        }

        /// <summary>
        /// Per-board reserve at the end of a cycle. FreeSpaceAfterStaticPartStart subtracts it, and
        /// GSTTaskInitialOffsetCalculation uses it to place the ground-state task.
        /// </summary>
        public static int FreeSpaceBeforeCycleEnd(ESupportedBoardType boardType)
        {
            int tempValue;

            ESupportedBoardType tempBoardType = boardType;

            switch (tempBoardType)
            {
                case ESupportedBoardType.DS1005:
                    tempValue = DS1005Timing.FreeSpaceBeforeCycleEnd;
                    break;
                case ESupportedBoardType.DS1006:
                    tempValue = DS1006Timing.FreeSpaceBeforeCycleEnd;
                    break;
                case ESupportedBoardType.DS1401:
                    tempValue = DS1401Timing.FreeSpaceBeforeCycleEnd;
                    break;
                default:
                    tempValue = DS1005Timing.FreeSpaceBeforeCycleEnd;
                    break;
            }
            return tempValue;
        }

        /// <summary>
        /// Entry point for a single task: dispatches on task.Type to the matching estimator and
        /// passes 0 extra tasks for a ground-state task. Any other element type throws
        /// ArgumentException, so callers must pass only the three HIL task types.
        /// </summary>
        public static uint EstimateTaskWCET(IElement task, ESupportedBoardType boardType, ESupportedIOBoardType IOBoardType, ESupportedCCType CCType)
        {
            uint computationTime = 0;

            switch (task.Type)
            {
                case EElementType.HILApplicationTask:
                    computationTime = AppTaskWCETEstimation(task, boardType, IOBoardType, CCType);
                    break;
                case EElementType.HILGroundStateTask:
                    computationTime = GSTTaskWCETEstimation(task, 0, boardType);
                    break;
                case EElementType.HILCommunicationTask:
                    computationTime = ComTaskWCETEstimation(task, boardType, IOBoardType, CCType);
                    break;
                default:
                    throw new ArgumentException("Incorrect task".ToString(formatProvider));
            }

            return computationTime;
        }

        /// <summary>
        /// This function return the computation time of GST taks. 
        /// It is a initial estimation.
        /// </summary>
        /// <param name="GSTtask"></param>
        /// <param name="taskCount"></param>
        /// <param name="boardType"></param>
        /// <returns></returns>
        public static uint EstimateGSTWCETInAdvance(IElement GSTtask, uint taskCount, ESupportedBoardType boardType)
        {
            // Unlike GSTTaskWCETEstimation, which counts the tasks under the task's ECU, this
            // takes taskCount straight from the caller.
            uint computationTime = GSTWCETCalculation(GSTtask, taskCount, boardType);
            return computationTime;
        }

        #endregion

        #region private functions

        /// <summary>
        /// This function return the computation time of given task
        /// </summary>
        /// <param name="task"></param>
        /// <param name="boardType"></param>
        /// <param name="IOBoardType"></param>
        /// <param name="CCType"></param>
        /// <returns></returns>
        private static uint AppTaskWCETEstimation(IElement task, ESupportedBoardType boardType, ESupportedIOBoardType IOBoardType, ESupportedCCType CCType)
        {
            // The unboxing cast requires the FunctionWCET value to be a boxed uint; any other
            // boxed type throws InvalidCastException.
            uint functionWCET = (uint)task.GetParameter("FunctionWCET").Value;
            // This factor scales the whole sum at the end. It therefore also multiplies the child
            // communication tasks' estimates, each of which already applied its own factor.
            double userDefinedWCET = System.Convert.ToDouble(task.GetParameter("WCETAdjustmentFactor").Value, formatProvider);

            uint computationTime = functionWCET;
            // Each child communication task is estimated in full, with its own baseline and
            // factor, and added to the function WCET.
            IList<IElement> tasks = task.GetChilds(EElementType.HILCommunicationTask);
            foreach (IElement element in tasks)
            {
                computationTime += ComTaskWCETEstimation(element, boardType, IOBoardType, CCType);
            }

            // The uint plus int sum is computed as long, then multiplied by the factor and rounded
            // to nearest, ties to even. Example: FunctionWCET 100, child estimates 30 and 40,
            // baseline 10 and factor 1.5 give (170 + 10) * 1.5 = 270.
            computationTime = System.Convert.ToUInt32((computationTime + InitialWCET(boardType)) * userDefinedWCET, formatProvider);
            return computationTime;
        }

        /// <summary>
        /// This function return the computation time of GST taks. 
        /// and it is only a initial estimation.
        /// </summary>
        /// <param name="task"></param>
        /// <param name="TaskCount"></param>
        /// <param name="boardType"></param>
        /// <returns></returns>
        private static uint GSTWCETCalculation(IElement task, uint TaskCount, ESupportedBoardType boardType)
        {
            // Shared by EstimateGSTWCETInAdvance and GSTTaskWCETEstimation; the two differ only in
            // where TaskCount comes from.
            uint computationTime = 0;
            int interruptsserviceTime;
            int initialWCET;
            Double hardwareRelatedScaleProTask;

            // All three constants come from the same board class, and unknown boards use
            // DS1005Timing.
            switch (boardType)
            {
                case ESupportedBoardType.DS1005:
                    interruptsserviceTime = DS1005Timing.InterruptsServiceTime;
                    initialWCET = DS1005Timing.InitialGSTWCET;
                    hardwareRelatedScaleProTask = DS1005Timing.HardwareRelatedScaleProTask;
                    break;
                case ESupportedBoardType.DS1006:
                    interruptsserviceTime = DS1006Timing.InterruptsServiceTime;
                    initialWCET = DS1006Timing.InitialGSTWCET;
                    hardwareRelatedScaleProTask = DS1006Timing.HardwareRelatedScaleProTask;
                    break;
                case ESupportedBoardType.DS1401:
                    interruptsserviceTime = DS1401Timing.InterruptsServiceTime;
                    initialWCET = DS1401Timing.InitialGSTWCET;
                    hardwareRelatedScaleProTask = DS1401Timing.HardwareRelatedScaleProTask;
                    break;
                default:
                    interruptsserviceTime = DS1005Timing.InterruptsServiceTime;
                    initialWCET = DS1005Timing.InitialGSTWCET;
                    hardwareRelatedScaleProTask = DS1005Timing.HardwareRelatedScaleProTask;
                    break;
            }

            // The ground-state task's own WCETAdjustmentFactor, parsed with the en-US provider,
            // scales the whole linear sum.
            Double userDefinedWCET = System.Convert.ToDouble(task.GetParameter("WCETAdjustmentFactor").Value, formatProvider);

            // Linear model: a per-task cost times TaskCount, plus a fixed start cost and the
            // interrupt service time, scaled by the factor. With hypothetical values TaskCount 4,
            // per-task 3, start 20, interrupt 5 and factor 1.2, (12 + 20 + 5) * 1.2 = 44.4 is
            // returned as 44. A negative or too-large result throws OverflowException.
            computationTime = System.Convert.ToUInt32((TaskCount * hardwareRelatedScaleProTask + initialWCET + interruptsserviceTime) * userDefinedWCET, formatProvider);
            return computationTime;
        }

        /// <summary>
        /// This function return the computation time of given debug task
        /// </summary>
        /// <param name="task"></param>
        /// <returns></returns>
        private static uint GSTTaskWCETEstimation(IElement task, int extraTaskNumber, ESupportedBoardType boardType)
        {
            uint computationTime = 0;

            // Only the first ECU parent is taken as the task's ECU.
            IElement parentTask = task.GetParents(EElementType.ECU)[0];
            // Counts every communication, application and ground-state task under that ECU. The
            // loop below then takes off the communication tasks owned by application tasks.
            // Example: 3 communication, 2 application and 1 ground-state task, with each
            // application task owning one communication task, give 6 - 2 = 4.
            uint taskCount = (uint)(parentTask.GetChilds(EElementType.HILCommunicationTask).Count + parentTask.GetChilds(EElementType.HILApplicationTask).Count + parentTask.GetChilds(EElementType.HILGroundStateTask).Count);
            foreach (IElement element in parentTask.GetChilds(EElementType.HILApplicationTask))
            {
                // Each subtraction removes the communication-task children of one application
                // task.
                taskCount -= (uint)element.GetChilds(EElementType.HILCommunicationTask).Count;
            }

            // The counted total becomes TaskCount in the shared linear model.
            computationTime = GSTWCETCalculation(task, taskCount, boardType);
            return computationTime;
        }

        /// <summary>
        /// This function return the receive access time to the frames of a given CC.
        /// </summary>
        /// <param name="CCType"></param>
        /// <param name="boardType"></param>
        /// <returns></returns>
        private static double GetCCRXAccessTime(uint numberOfBytes, int signalInstancesCount, int framesCount, ESupportedBoardType boardType, ESupportedIOBoardType IOBoardType, ESupportedCCType CCType, EFrameTriggeringType frameTriggeringType, bool internalFrame, bool XCPFrame, bool ConsiderPayload)
        {
            double computationTime = 0;
            // Payload is read in 16-bit words, rounded up: 7 bytes give ceil(3.5) = 4 words, and 0
            // bytes give 0 words.
            double numberOfWords = Math.Ceiling(numberOfBytes / 2.0);

            Double BlockAccessTimeFactorOf16BitRead;
            Double BlockAccessTimeOffsetOf16BitRead;

            Double FrameOverhead;

            Double SignalRXFactor;
            Double SignalRXOffset;

            Double FrameUnpackOverhead;

            // Picks the board's block-read factor and offset (these also depend on IO board and CC
            // type), the per-signal cost, and frame and unpack overheads that differ between
            // static and dynamic triggering. XCPFrame reaches both overhead calls, but only the
            // dynamic one takes ConsiderPayload.
            switch (boardType)
            {
                case ESupportedBoardType.DS1005:
                    BlockAccessTimeFactorOf16BitRead = DS1005Timing.BlockRX16bitAccessTimeFactor(IOBoardType, CCType);
                    BlockAccessTimeOffsetOf16BitRead = DS1005Timing.BlockRX16bitAccessTimeOffset(IOBoardType, CCType);
                    SignalRXFactor = DS1005Timing.RXSignalFactor;
                    SignalRXOffset = DS1005Timing.RXSignalOffset;
                    if (frameTriggeringType == EFrameTriggeringType.Static)
                    {
                        FrameOverhead = DS1005Timing.StaticRXFrameOverhead(IOBoardType, CCType, XCPFrame);
                        FrameUnpackOverhead = DS1005Timing.StaticRXFrameUnpackOverhead;
                    }
                    else
                    {
                        FrameOverhead = DS1005Timing.DynamicRXFrameOverhead(IOBoardType, CCType, XCPFrame, ConsiderPayload);
                        FrameUnpackOverhead = DS1005Timing.DynamicRXFrameUnpackOverhead;
                    }
                    break;
                case ESupportedBoardType.DS1006:
                    BlockAccessTimeFactorOf16BitRead = DS1006Timing.BlockRX16bitAccessTimeFactor(IOBoardType, CCType);
                    BlockAccessTimeOffsetOf16BitRead = DS1006Timing.BlockRX16bitAccessTimeOffset(IOBoardType, CCType);
                    SignalRXFactor = DS1006Timing.RXSignalFactor;
                    SignalRXOffset = DS1006Timing.RXSignalOffset;
                    if (frameTriggeringType == EFrameTriggeringType.Static)
                    {
                        FrameOverhead = DS1006Timing.StaticRXFrameOverhead(IOBoardType, CCType, XCPFrame);
                        FrameUnpackOverhead = DS1006Timing.StaticRXFrameUnpackOverhead;
                    }
                    else
                    {
                        FrameOverhead = DS1006Timing.DynamicRXFrameOverhead(IOBoardType, CCType, XCPFrame, ConsiderPayload);
                        FrameUnpackOverhead = DS1006Timing.DynamicRXFrameUnpackOverhead;
                    }
                    break;
                case ESupportedBoardType.DS1401:
                    BlockAccessTimeFactorOf16BitRead = DS1401Timing.BlockRX16bitAccessTimeFactor(IOBoardType, CCType);
                    BlockAccessTimeOffsetOf16BitRead = DS1401Timing.BlockRX16bitAccessTimeOffset(IOBoardType, CCType);
                    SignalRXFactor = DS1401Timing.RXSignalFactor;
                    SignalRXOffset = DS1401Timing.RXSignalOffset;
                    if (frameTriggeringType == EFrameTriggeringType.Static)
                    {
                        FrameOverhead = DS1401Timing.StaticRXFrameOverhead(IOBoardType, CCType, XCPFrame);
                        FrameUnpackOverhead = DS1401Timing.StaticRXFrameUnpackOverhead;
                    }
                    else
                    {
                        FrameOverhead = DS1401Timing.DynamicRXFrameOverhead(IOBoardType, CCType, XCPFrame, ConsiderPayload);
                        FrameUnpackOverhead = DS1401Timing.DynamicRXFrameUnpackOverhead;
                    }
                    break;
                default:
                    BlockAccessTimeFactorOf16BitRead = DS1005Timing.BlockRX16bitAccessTimeFactor(IOBoardType, CCType);
                    BlockAccessTimeOffsetOf16BitRead = DS1005Timing.BlockRX16bitAccessTimeOffset(IOBoardType, CCType);
                    SignalRXFactor = DS1005Timing.RXSignalFactor;
                    SignalRXOffset = DS1005Timing.RXSignalOffset;
                    if (frameTriggeringType == EFrameTriggeringType.Static)
                    {
                        FrameOverhead = DS1005Timing.StaticRXFrameOverhead(IOBoardType, CCType, XCPFrame);
                        FrameUnpackOverhead = DS1005Timing.StaticRXFrameUnpackOverhead;
                    }
                    else
                    {
                        FrameOverhead = DS1005Timing.DynamicRXFrameOverhead(IOBoardType, CCType, XCPFrame, ConsiderPayload);
                        FrameUnpackOverhead = DS1005Timing.DynamicRXFrameUnpackOverhead;
                    }
                    break;
            }

            // An external frame pays for the block read of all payload words, the frame overhead
            // and the signal cost; an internal frame pays only the signal part.
            if (internalFrame == false)
            {
                // Example with hypothetical constants: 4 words at factor 2, offset 5, frame
                // overhead 10, 6 signals at 1.5 and signal offset 3 give 8 + 5 + 10 + 9 + 3 = 35.
                computationTime = (numberOfWords * BlockAccessTimeFactorOf16BitRead + BlockAccessTimeOffsetOf16BitRead + FrameOverhead) + SignalRXFactor * signalInstancesCount + SignalRXOffset;
            }
            else
            {
                // Payload length has no effect on an internal frame's cost, because block access
                // and frame overhead are left out.
                computationTime = SignalRXFactor * signalInstancesCount + SignalRXOffset;
            }
            // Adds (framesCount - 1) unpack overheads, so the first frame is already covered.
            // framesCount 3 adds two overheads, 1 adds none, and 0 subtracts one.
            computationTime += (framesCount) * FrameUnpackOverhead - FrameUnpackOverhead;

            return computationTime;
        }

        /// <summary>
        /// This function return the transmit access time to the frames of a given CC.
        /// </summary>
        /// <param name="CCType"></param>
        /// <param name="boardType"></param>
        /// <returns></returns>
        private static double GetCCTXAccessTime(uint numberOfBytes, int signalInstancesCount, int framesCount, ESupportedBoardType boardType, ESupportedIOBoardType IOBoardType, ESupportedCCType CCType, EFrameTriggeringType frameTriggeringType, bool XCPFrame)
        {
            // Transmit cost mirrors GetCCRXAccessTime without an internal case: the block access
            // for the payload words and the frame overhead are always included.
            double computationTime = 0;
            double numberOfWords = Math.Ceiling(numberOfBytes / 2.0);

            Double BlockAccessTimeFactorOf16BitRead;
            Double BlockAccessTimeOffsetOf16BitRead;

            Double FrameOverhead;
            
            Double SignalTXFactor;
            Double SignalTXOffset;

            Double FramePackOverhead = 0;

            // Same board selection as the receive path, using the TX constants. ConsiderPayload
            // does not exist on transmit, so both overhead calls take only XCPFrame.
            switch (boardType)
            {
                case ESupportedBoardType.DS1005:
                    BlockAccessTimeFactorOf16BitRead = DS1005Timing.BlockTX16bitAccessTimeFactor(IOBoardType, CCType);
                    BlockAccessTimeOffsetOf16BitRead = DS1005Timing.BlockTX16bitAccessTimeOffset(IOBoardType, CCType);
                    SignalTXFactor = DS1005Timing.TXSignalFactor;
                    SignalTXOffset = DS1005Timing.TXSignalOffset;
                    if (frameTriggeringType == EFrameTriggeringType.Static)
                    {
                        FrameOverhead = DS1005Timing.StaticTXFrameOverhead(IOBoardType, CCType, XCPFrame);
                        FramePackOverhead = DS1005Timing.StaticTXFramePackOverhead;
                    }
                    else
                    {
                        FrameOverhead = DS1005Timing.DynamicTXFrameOverhead(IOBoardType, CCType, XCPFrame);
                        FramePackOverhead = DS1005Timing.DynamicTXFramePackOverhead;
                    }
                    break;
                case ESupportedBoardType.DS1006:
                    BlockAccessTimeFactorOf16BitRead = DS1006Timing.BlockTX16bitAccessTimeFactor(IOBoardType, CCType);
                    BlockAccessTimeOffsetOf16BitRead = DS1006Timing.BlockTX16bitAccessTimeOffset(IOBoardType, CCType);
                    SignalTXFactor = DS1006Timing.TXSignalFactor;
                    SignalTXOffset = DS1006Timing.TXSignalOffset;
                    if (frameTriggeringType == EFrameTriggeringType.Static)
                    {
                        FrameOverhead = DS1006Timing.StaticTXFrameOverhead(IOBoardType, CCType, XCPFrame);
                        FramePackOverhead = DS1006Timing.StaticTXFramePackOverhead;
                    }
                    else
                    {
                        FrameOverhead = DS1006Timing.DynamicTXFrameOverhead(IOBoardType, CCType, XCPFrame);
                        FramePackOverhead = DS1006Timing.DynamicTXFramePackOverhead;
                    }
                    break;
                case ESupportedBoardType.DS1401:
                    BlockAccessTimeFactorOf16BitRead = DS1401Timing.BlockTX16bitAccessTimeFactor(IOBoardType, CCType);
                    BlockAccessTimeOffsetOf16BitRead = DS1401Timing.BlockTX16bitAccessTimeOffset(IOBoardType, CCType);
                    SignalTXFactor = DS1401Timing.TXSignalFactor;
                    SignalTXOffset = DS1401Timing.TXSignalOffset;
                    if (frameTriggeringType == EFrameTriggeringType.Static)
                    {
                        FrameOverhead = DS1401Timing.StaticTXFrameOverhead(IOBoardType, CCType, XCPFrame);
                        FramePackOverhead = DS1401Timing.StaticTXFramePackOverhead;
                    }
                    else
                    {
                        FrameOverhead = DS1401Timing.DynamicTXFrameOverhead(IOBoardType, CCType, XCPFrame);
                        FramePackOverhead = DS1401Timing.DynamicTXFramePackOverhead;
                    }
                    break;
                default:
                    BlockAccessTimeFactorOf16BitRead = DS1005Timing.BlockTX16bitAccessTimeFactor(IOBoardType, CCType);
                    BlockAccessTimeOffsetOf16BitRead = DS1005Timing.BlockTX16bitAccessTimeOffset(IOBoardType, CCType);
                    SignalTXFactor = DS1005Timing.TXSignalFactor;
                    SignalTXOffset = DS1005Timing.TXSignalOffset;
                    if (frameTriggeringType == EFrameTriggeringType.Static)
                    {
                        FrameOverhead = DS1005Timing.StaticTXFrameOverhead(IOBoardType, CCType, XCPFrame);
                        FramePackOverhead = DS1005Timing.StaticTXFramePackOverhead;
                    }
                    else
                    {
                        FrameOverhead = DS1005Timing.DynamicTXFrameOverhead(IOBoardType, CCType, XCPFrame);
                        FramePackOverhead = DS1005Timing.DynamicTXFramePackOverhead;
                    }
                    break;
            }

            // Example with hypothetical constants: 8 bytes (4 words) at factor 2, offset 5, frame
            // overhead 10, 3 signals at 2 and signal offset 1 give 8 + 5 + 10 + 6 + 1 = 30.
            computationTime = numberOfWords * BlockAccessTimeFactorOf16BitRead + BlockAccessTimeOffsetOf16BitRead + FrameOverhead + SignalTXFactor * signalInstancesCount + SignalTXOffset;
            // As on receive, only the frames after the first add a pack overhead.
            computationTime += (framesCount) * FramePackOverhead - FramePackOverhead;

            return computationTime;
        }

        /// <summary>
        /// This function return the bool value that the fibex frame is Output 
        /// that points to a HIL frame which can transmit by task.
        /// </summary>
        /// <returns></returns>
        private static bool IsFrameAnOutputAndConnectedWithTask(IElement HILFrame)
        {
            // True as soon as one HILOutPort parent of the frame is itself a child of any
            // communication task; which task it is does not matter.
            bool result = false;

            foreach (IElement LPDU in HILFrame.GetParents(EElementType.HILOutPort))
            {
                if (LPDU.GetParents(EElementType.HILCommunicationTask).Count > 0)
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// This function return the enumeration value that the given frame related to the given tasks communication direction. 
        /// </summary>
        /// <returns></returns>
        private static EFrameVSTaskDirection GetFrameVSTaskDirection(IElement task, IElement HILPDU)
        {
            // Classifies the LPDU for this task with three flags. isFrameOutput means one of the
            // task's own out ports sends it. isFrameInput means one of its in ports receives it
            // from another CC, from no sending task at all, or as an XCP runtime LPDU.
            // isInternalFrame means one of its in ports shares CCMembership with the reference
            // sender.
            EFrameVSTaskDirection frameVSTaskDirection = EFrameVSTaskDirection.NOT_CONNECTED;

            bool isFrameOutput = false;
            bool isFrameInput = false;
            bool isInternalFrame = false;
            bool inputFrameAreCCsComplete = false;
            // Holds the CCMembership of the first out port that has any sending task; the receive
            // loop compares each matching in port against it.
            int InputFrameCCNodeId = 0;
            int OutputFrameCCNodeId = 0;

            // Checking if the LPDU is configured as XCP runtime object
            // This is conducted in order to avoid considering the XCP transmitted frames as internal frames. 
            bool LPDUIsXCPAndForXCPRuntime = IsLPDUXCPRuntimeConfiguredAndIsUsedForXCP(task, HILPDU);


            // Walks the out ports on the sender side. The first port with a sending task fixes the
            // reference CC, and the loop stops once a port sent by this task is found.
            foreach (IElement HILFrame in HILPDU.GetParents(EElementType.HILOutPort))
            {
                IList<IElement> OutputTasks = HILFrame.GetParents(EElementType.HILCommunicationTask);
                if (OutputTasks.Count > 0)
                {
                    // Set only once, so later sending ports never replace the reference CC.
                    if (inputFrameAreCCsComplete == false)
                    {
                        inputFrameAreCCsComplete = true;
                        InputFrameCCNodeId = System.Convert.ToInt32(HILFrame.GetParameter("CCMembership").Value, formatProvider);
                    }

                    // Once this task is found among the senders, no further out ports are
                    // inspected.
                    if (OutputTasks.Contains(task))
                    {
                        isFrameOutput = true;
                        break;
                    }
                }
            }

            // Walks the in ports on the receiver side and acts only on those listing this task.
            // Flags accumulate across ports, and the walk stops early only once both isFrameInput
            // and isInternalFrame are set.
            foreach (IElement HILFrame in HILPDU.GetParents(EElementType.HILInPort))
            {
                IList<IElement> InputTasks = HILFrame.GetParents(EElementType.HILCommunicationTask);
                if (InputTasks.Count > 0)
                {
                    if (InputTasks.Contains(task))
                    {
                        // With a known sender, the receiving port's CC decides: the same
                        // CCMembership marks the frame internal, and a different one marks it
                        // input from outside.
                        if (inputFrameAreCCsComplete)
                        {
                            // For an XCP runtime LPDU the CC comparison is skipped and the port
                            // always marks the frame as input, never as internal.
                            if (LPDUIsXCPAndForXCPRuntime)
                            {
                                // Also do not care about the fact that it is internal or not
                                isFrameInput = true;
                            }
                            else
                            {
                                // Compared as integers after conversion with the en-US provider.
                                OutputFrameCCNodeId = System.Convert.ToInt32(HILFrame.GetParameter("CCMembership").Value, formatProvider);
                                if (OutputFrameCCNodeId == InputFrameCCNodeId)
                                {
                                    isInternalFrame = true;
                                }
                                else
                                {
                                    isFrameInput = true;
                                }
                            }
                        }
                        else
                        {
                            // No task sends the frame, so it can only arrive from outside the
                            // node.
                            isFrameInput = true;
                        }
                        if (isFrameInput)
                        {
                            if (isInternalFrame)
                            {
                                break;
                            }
                        }
                    }
                }

                if (isFrameInput)
                {
                    if (isInternalFrame)
                    {
                        break;
                    }
                }
            }

            // Maps the flags to one value. With output set: input plus internal gives
            // TX_RX_INTERNAL_EXTERNAL, input alone TX_RX_EXTERNAL, internal alone TX_RX_INTERNAL,
            // and neither TX. Without output the same pattern gives the RX_ values, and no flag at
            // all gives NOT_CONNECTED.
            if (isFrameOutput)
            {
                if (isFrameInput)
                {
                    if (isInternalFrame)
                    {
                        frameVSTaskDirection = EFrameVSTaskDirection.TX_RX_INTERNAL_EXTERNAL;
                    }
                    else
                    {
                        frameVSTaskDirection = EFrameVSTaskDirection.TX_RX_EXTERNAL;
                    }
                }
                else
                {
                    if (isInternalFrame)
                    {
                        frameVSTaskDirection = EFrameVSTaskDirection.TX_RX_INTERNAL;
                    }
                    else
                    {
                        frameVSTaskDirection = EFrameVSTaskDirection.TX;
                    }
                }
            }
            else
            {
                if (isFrameInput)
                {
                    if (isInternalFrame)
                    {
                        frameVSTaskDirection = EFrameVSTaskDirection.RX_INTERNAL_EXTERNAL;
                    }
                    else
                    {
                        frameVSTaskDirection = EFrameVSTaskDirection.RX_EXTERNAL;
                    }
                }
                else
                {
                    if (isInternalFrame)
                    {
                        frameVSTaskDirection = EFrameVSTaskDirection.RX_INTERNAL;
                    }
                    else
                    {
                        frameVSTaskDirection = EFrameVSTaskDirection.NOT_CONNECTED;
                    }
                }
            }

            return frameVSTaskDirection;
        }

        /// <summary>
        /// This function return the computation time of given communincation task
        /// </summary>
        /// <param name="task"></param>
        /// <param name="boardType"></param>
        /// <param name="IOBoardType"></param>
        /// <param name="CCType"></param>
        /// <returns></returns>
        private static uint ComTaskWCETEstimation(IElement task, ESupportedBoardType boardType, ESupportedIOBoardType IOBoardType, ESupportedCCType CCType)
        {
            // Each LPDU of the task adds its receive and transmit cost to every cycle it occurs
            // in. The estimate is the worst single cycle, or the worst window of cycles when the
            // task itself repeats, plus the board baseline, scaled by the task's factor.
            uint computationTime = 0;
            double userDefinedWCET = System.Convert.ToDouble(task.GetParameter("WCETAdjustmentFactor").Value, formatProvider);

            IElement HILPDU;
            uint BaseCycle;
            uint CycleRepetition;
            uint MaximumPayloadLength;
            double worstAccessTime = 0;

            // Indexed by cycle number 0 to 63. Receive and transmit costs are kept apart because
            // the repeated-task path below reads them from different cycles.
            double[] slotUsageTimes = new double[64];
            double[] slotUsageTimesTXBuffer = new double[64];
            double slotUsageTime;
            double slotUsageTimeTXBuffer;

            int numberOfWordsOfIndicatedFrames = 0;
            int numberOfIndicatedFrames = 0;
            int tempCounter = 0;
            short numberOfChannels;
            uint CCMaximumNumberOfBytes;

            bool ConsiderPayload = false;

            EFrameVSTaskDirection TaskVSFrameDirection;
            EFrameTriggeringType frameTriggeringType;

            int counterA, counterB;
            int awaitedCycle;
            uint currentCycle;
            double tempCalcTime;
            // Board baseline, added once to the worst access time rather than per frame.
            Double FixedInitialWCET = InitialWCET(boardType);

            bool XCPFrame = false;


            // Caps the payload length used for access costs at the controller's maximum. MFR4302
            // shares the MFR4300Memory limit, and an unknown CC type takes the largest of the
            // three limits.
            switch (CCType)
            {
                case ESupportedCCType.MFR4300:
                    CCMaximumNumberOfBytes = MFR4300Memory.MaxFramePayload;
                    break;
                case ESupportedCCType.MFR4302:
                    CCMaximumNumberOfBytes = MFR4300Memory.MaxFramePayload;
                    break;
                case ESupportedCCType.MFR4200:
                    CCMaximumNumberOfBytes = MFR4200Memory.MaxFramePayload;
                    break;
                case ESupportedCCType.ERay:
                    CCMaximumNumberOfBytes = ERayMemory.MaxFramePayload;
                    break;
                default:
                    CCMaximumNumberOfBytes = Math.Max(Math.Max(MFR4300Memory.MaxFramePayload, MFR4200Memory.MaxFramePayload), ERayMemory.MaxFramePayload);
                    break;
            }

            foreach (IElement element in task.GetChilds(EElementType.HILLPDU))
            {
                // element is the task's HIL LPDU; ECULPDURef points to the ECU LPDU that holds the
                // cycle position, payload length and frames.
                HILPDU = (IElement)element.GetParameter("ECULPDURef").Value;
                BaseCycle = System.Convert.ToUInt32(HILPDU.GetParameter("BaseCycle").Value, formatProvider);
                // BaseCycle and CycleRepetition place this LPDU in the 64-cycle table below.
                CycleRepetition = System.Convert.ToUInt32(HILPDU.GetParameter("CycleRepetition").Value, formatProvider);

                // Direction and XCP flag are computed from the HIL LPDU itself; both helpers
                // dereference ECULPDURef where they need the ECU side.
                TaskVSFrameDirection = GetFrameVSTaskDirection(task, element);
                XCPFrame = IsXCPFrameUsedForXCP(task, element);

                // numberOfChannels counts the ECUFrame children of the ECU LPDU and is passed on
                // as framesCount to the access-time methods.
                numberOfChannels = 0;
                // Per frame, the signal count is the largest subframe's signal instances plus the
                // frame's signal instances not covered by the subframe total. A frame with 10
                // signal instances and subframes holding 3 and 4 gives 4 + (10 - 7) = 7. Both
                // counters restart for each frame, so the count used afterwards is the last
                // frame's.
                foreach (IElement chanel in HILPDU.GetChilds(EElementType.ECUFrame))
                {
                    numberOfWordsOfIndicatedFrames = 0;
                    numberOfIndicatedFrames = 0;

                    foreach (IElement HILFrame in chanel.GetChilds(EElementType.ECUFrameMultiplexer))
                    {
                        foreach (IElement HILLFrame in HILFrame.GetChilds(EElementType.ECUSubFrame))
                        {
                            tempCounter = HILLFrame.GetChilds(EElementType.ECUSignalInstance).Count;
                            numberOfWordsOfIndicatedFrames = numberOfWordsOfIndicatedFrames + tempCounter;
                            if (tempCounter > numberOfIndicatedFrames)
                            {
                                numberOfIndicatedFrames = tempCounter;
                            }
                        }
                    }

                    tempCounter = chanel.GetChilds(EElementType.ECUSignalInstance).Count - numberOfWordsOfIndicatedFrames;
                    numberOfIndicatedFrames = numberOfIndicatedFrames + tempCounter;
                    numberOfChannels++;
                }

                MaximumPayloadLength = System.Convert.ToUInt32(HILPDU.GetParameter("PayloadLength").Value, formatProvider);

                // If Max payload length given from fibex is beyond the CC type
                if (MaximumPayloadLength > CCMaximumNumberOfBytes)
                {
                    MaximumPayloadLength = CCMaximumNumberOfBytes;
                }

                // The triggering type is read from the first ECUFrame only and selects the static
                // or dynamic overheads.
                frameTriggeringType = (EFrameTriggeringType)(object)HILPDU.GetChilds(EElementType.ECUFrame)[0].GetParameter("FrameTriggeringType").Value;

                // ConsiderPayload is reset for each LPDU and set only for directions with a
                // receive part. A null IsRXPayloadLengthManipulable on the first HILFrame leaves
                // it false.
                ConsiderPayload = false;
                if (TaskVSFrameDirection != EFrameVSTaskDirection.TX && TaskVSFrameDirection != EFrameVSTaskDirection.NOT_CONNECTED)
                {
                    if (element.GetChilds(EElementType.HILFrame)[0].GetParameter("IsRXPayloadLengthManipulable").Value != null)
                    {
                        ConsiderPayload = (bool)element.GetChilds(EElementType.HILFrame)[0].GetParameter("IsRXPayloadLengthManipulable").Value;
                    }
                }

                // Receive costs go into slotUsageTime and transmit costs into
                // slotUsageTimeTXBuffer. Every case passes the same payload, signal and frame
                // counts; the INTERNAL_EXTERNAL cases pay both an external and an internal
                // receive, and NOT_CONNECTED adds nothing.
                slotUsageTime = 0;
                slotUsageTimeTXBuffer = 0;
                switch (TaskVSFrameDirection)
                {
                    case EFrameVSTaskDirection.RX_EXTERNAL:
                        slotUsageTime = slotUsageTime + GetCCRXAccessTime(MaximumPayloadLength, numberOfIndicatedFrames, numberOfChannels, boardType, IOBoardType, CCType, frameTriggeringType, false, XCPFrame, ConsiderPayload);
                        break;
                    case EFrameVSTaskDirection.RX_INTERNAL:
                        slotUsageTime = slotUsageTime + GetCCRXAccessTime(MaximumPayloadLength, numberOfIndicatedFrames, numberOfChannels, boardType, IOBoardType, CCType, frameTriggeringType, true, XCPFrame, ConsiderPayload);
                        break;
                    case EFrameVSTaskDirection.RX_INTERNAL_EXTERNAL:
                        slotUsageTime = slotUsageTime + GetCCRXAccessTime(MaximumPayloadLength, numberOfIndicatedFrames, numberOfChannels, boardType, IOBoardType, CCType, frameTriggeringType, false, XCPFrame, ConsiderPayload);
                        slotUsageTime = slotUsageTime + GetCCRXAccessTime(MaximumPayloadLength, numberOfIndicatedFrames, numberOfChannels, boardType, IOBoardType, CCType, frameTriggeringType, true, XCPFrame, ConsiderPayload);
                        break;
                    case EFrameVSTaskDirection.TX:
                        slotUsageTimeTXBuffer = slotUsageTimeTXBuffer + GetCCTXAccessTime(MaximumPayloadLength, numberOfIndicatedFrames, numberOfChannels, boardType, IOBoardType, CCType, frameTriggeringType, XCPFrame);
                        break;
                    case EFrameVSTaskDirection.TX_RX_EXTERNAL:
                        slotUsageTimeTXBuffer = slotUsageTimeTXBuffer + GetCCTXAccessTime(MaximumPayloadLength, numberOfIndicatedFrames, numberOfChannels, boardType, IOBoardType, CCType, frameTriggeringType, XCPFrame);
                        slotUsageTime = slotUsageTime + GetCCRXAccessTime(MaximumPayloadLength, numberOfIndicatedFrames, numberOfChannels, boardType, IOBoardType, CCType, frameTriggeringType, false, XCPFrame, ConsiderPayload);
                        break;
                    case EFrameVSTaskDirection.TX_RX_INTERNAL:
                        slotUsageTimeTXBuffer = slotUsageTimeTXBuffer + GetCCTXAccessTime(MaximumPayloadLength, numberOfIndicatedFrames, numberOfChannels, boardType, IOBoardType, CCType, frameTriggeringType, XCPFrame);
                        slotUsageTime = slotUsageTime + GetCCRXAccessTime(MaximumPayloadLength, numberOfIndicatedFrames, numberOfChannels, boardType, IOBoardType, CCType, frameTriggeringType, true, XCPFrame, ConsiderPayload);
                        break;
                    case EFrameVSTaskDirection.TX_RX_INTERNAL_EXTERNAL:
                        slotUsageTimeTXBuffer = slotUsageTimeTXBuffer + GetCCTXAccessTime(MaximumPayloadLength, numberOfIndicatedFrames, numberOfChannels, boardType, IOBoardType, CCType, frameTriggeringType, XCPFrame);
                        slotUsageTime = slotUsageTime + GetCCRXAccessTime(MaximumPayloadLength, numberOfIndicatedFrames, numberOfChannels, boardType, IOBoardType, CCType, frameTriggeringType, false, XCPFrame, ConsiderPayload);
                        slotUsageTime = slotUsageTime + GetCCRXAccessTime(MaximumPayloadLength, numberOfIndicatedFrames, numberOfChannels, boardType, IOBoardType, CCType, frameTriggeringType, true, XCPFrame, ConsiderPayload);
                        break;
                    default:
                        break;
                }

                // Adds this LPDU's costs to every cycle congruent to BaseCycle modulo
                // CycleRepetition. The int-minus-uint difference is evaluated as long, so cycles
                // before BaseCycle match too: BaseCycle 5 with CycleRepetition 4 hits cycles 1, 5,
                // 9, up to 61, 16 in all. CycleRepetition 0 throws DivideByZeroException.
                for (counterB = 0; counterB < 64; counterB++)
                {
                    if (((counterB - BaseCycle) % CycleRepetition) == 0)
                    {
                        // Costs accumulate across LPDUs, so a cycle shared by several LPDUs holds
                        // their sum.
                        slotUsageTimes[counterB] = slotUsageTimes[counterB] + slotUsageTime;
                        slotUsageTimesTXBuffer[counterB] = slotUsageTimesTXBuffer[counterB] + slotUsageTimeTXBuffer;
                    }
                }
            }

            // Default result: the highest sum of receive and transmit cost in any one cycle.
            worstAccessTime = 0;
            for (counterA = 0; counterA < 64; counterA++)
            {
                if (slotUsageTimes[counterA] + slotUsageTimesTXBuffer[counterA] > worstAccessTime)
                {
                    worstAccessTime = slotUsageTimes[counterA] + slotUsageTimesTXBuffer[counterA];
                }
            }

            // From here CycleRepetition is the task's own repetition, no longer the last LPDU's.
            CycleRepetition = System.Convert.ToUInt32(task.GetParameter("CycleRepetition").Value, formatProvider);

            // For a task repeating every CycleRepetition cycles, 64 steps from the task's
            // BaseCycle are summed in consecutive windows of CycleRepetition steps. Each step adds
            // that cycle's transmit cost and the receive cost of the cycle CycleRepetition
            // earlier. The largest window sum replaces the single-cycle maximum.
            if (CycleRepetition > 1)
            {
                // The walk starts at the task's BaseCycle and reads both tables modulo 64, so it
                // wraps past cycle 63.
                awaitedCycle = System.Convert.ToInt32(task.GetParameter("BaseCycle").Value, formatProvider);
                currentCycle = 0;
                worstAccessTime = 0;
                tempCalcTime = 0;
                for (counterA = awaitedCycle; counterA < awaitedCycle + 64; counterA++)
                {

                    // Transmit cost is taken from the current cycle.
                    tempCalcTime = tempCalcTime + slotUsageTimesTXBuffer[counterA % 64];

                    // Wraps the receive index backwards: with CycleRepetition 2 and BaseCycle 0,
                    // counterA 0 and 1 read slotUsageTimes[62] and [63], and counterA 2 reads [0].
                    if (counterA < CycleRepetition)
                    {
                        tempCalcTime = tempCalcTime + slotUsageTimes[64 - (CycleRepetition - counterA)];
                    }
                    else
                    {
                        // Otherwise the receive cost comes from the cycle CycleRepetition steps
                        // back, taken modulo 64.
                        tempCalcTime = tempCalcTime + slotUsageTimes[(counterA - CycleRepetition) % 64];
                    }

                    // currentCycle counts steps within the window, and only complete windows are
                    // compared. With CycleRepetition 5, the 64 steps form 12 windows and the last
                    // 4 steps are not compared.
                    currentCycle++;
                    currentCycle = currentCycle % CycleRepetition;
                    if (currentCycle == 0)
                    {
                        if (tempCalcTime > worstAccessTime)
                        {
                            worstAccessTime = tempCalcTime;
                        }
                        tempCalcTime = 0;
                    }
                }
            }

            // The baseline is added before the first rounding; the sum is then scaled by the
            // task's factor and rounded again, both to nearest with ties to even. Example: worst
            // 37.4, baseline 10 and factor 1.5 give 47.4, rounded to 47, then 47 * 1.5 = 70.5,
            // rounded to 70.
            computationTime = System.Convert.ToUInt32(worstAccessTime + FixedInitialWCET, formatProvider);
            computationTime = System.Convert.ToUInt32(computationTime * userDefinedWCET, formatProvider);

            return computationTime;
        }

        /// <summary>
        /// This function calculate the initial offset of a given Task.
        /// </summary>
        /// <param name="taskType"></param>
        /// <param name="comTaskType"></param>
        /// <param name="gdCycle"></param>
        /// <param name="gdMacrotick"></param>
        /// <returns></returns>
        public static uint CalculateInitialTaskOffset(EElementType taskType, ECommunciationTaskType comTaskType, double gdCycle, double gdMacrotick, ESupportedBoardType boardType)
        {
            // Only ground-state tasks get a non-zero offset; every other task type starts at 0.
            uint initialTaskOffset = 0;

            switch (taskType)
            {
                case EElementType.HILGroundStateTask:
                    initialTaskOffset = GSTTaskInitialOffsetCalculation(gdCycle, gdMacrotick, boardType);
                    break;
                default:
                    break;
            }

            return initialTaskOffset;
        }

        /// <summary>
        /// This function calculate the initial offset of a Debug Task.
        /// </summary>
        /// <param name="gdCycle"></param>
        /// <param name="gdMacrotick"></param>
        /// <returns></returns>
        private static uint GSTTaskInitialOffsetCalculation(double gdCycle, double gdMacrotick, ESupportedBoardType boardType)
        {
            // Places the ground-state task FreeSpaceBeforeCycleEnd before the end of the cycle:
            // gdCycle 5000 with a reserve of 50 gives 4950. A cycle shorter than the reserve gives
            // 0, so the unsigned result never goes negative.
            uint initialOffset;
            if (gdCycle >= FreeSpaceBeforeCycleEnd(boardType))
            {
                // The rounding conversion turns a fractional gdCycle difference into a whole
                // offset, rounded to nearest.
                initialOffset = System.Convert.ToUInt32(gdCycle - FreeSpaceBeforeCycleEnd(boardType), formatProvider);
            }
            else
            {
                initialOffset = 0;
            }
            return initialOffset;
        }

        /// <summary>
        /// True only when the task's cluster (first Cluster parent of its first ECU parent) has a
        /// non-null XCPMasterNodeId and the referenced ECU LPDU's first ECUFrame is
        /// CCP_RUNTIME_CONFIGURED. GetFrameVSTaskDirection uses it to keep such frames from being
        /// marked internal.
        /// </summary>
        private static bool IsLPDUXCPRuntimeConfiguredAndIsUsedForXCP(IElement task, IElement HILLPDU) 
        {
            bool IsXCPRuntimeLPDU = false;

            IElement usedLPDU = (IElement)HILLPDU.GetParameter("ECULPDURef").Value;
            IElement localPartition = task.GetParents(EElementType.ECU)[0].GetParents(EElementType.Cluster)[0] as IElement;

            if (localPartition.GetParameter("XCPMasterNodeId").Value != null)
            {
                EFrameContentType usedFrameType = (EFrameContentType)(object)usedLPDU.GetChilds(EElementType.ECUFrame)[0].GetParameter("FrameContentType").Value;
                if (usedFrameType == EFrameContentType.CCP_RUNTIME_CONFIGURED)
                {
                    IsXCPRuntimeLPDU = true;
                }
            }

            return IsXCPRuntimeLPDU;
        }

        /// <summary>
        /// Same checks as IsLPDUXCPRuntimeConfiguredAndIsUsedForXCP, but CCP_PRE_CONFIGURED frames
        /// count too. The result is handed to the overhead calls as XCPFrame.
        /// </summary>
        private static bool IsXCPFrameUsedForXCP(IElement task, IElement HILLPDU)
        {
            bool IsXCPFrameForXCP = false;

            IElement usedLPDU = (IElement)HILLPDU.GetParameter("ECULPDURef").Value;
            IElement localPartition = task.GetParents(EElementType.ECU)[0].GetParents(EElementType.Cluster)[0] as IElement;

            if (localPartition.GetParameter("XCPMasterNodeId").Value != null)
            {
                EFrameContentType usedFrameType = (EFrameContentType)(object)usedLPDU.GetChilds(EElementType.ECUFrame)[0].GetParameter("FrameContentType").Value;
                if ( usedFrameType == EFrameContentType.CCP_RUNTIME_CONFIGURED || usedFrameType == EFrameContentType.CCP_PRE_CONFIGURED)
                {
                    IsXCPFrameForXCP = true;
                }
            }

            return IsXCPFrameForXCP;
        }
        #endregion
        #endregion

        #region properties

        /// <summary>
        /// Public mutable statics, so any assignment changes the margin for every later reader. The
        /// initial 10 equals the floor used by FreeSpaceBeforeStaticPartEnd and
        /// FreeSpaceAfterDynamicPartStart.
        /// </summary>
        public static int FreeSpaceBeforeDynamicPartEnd = 10;
        public static int FreeSpaceBeforeGST = 10;
        #endregion
    }
}
