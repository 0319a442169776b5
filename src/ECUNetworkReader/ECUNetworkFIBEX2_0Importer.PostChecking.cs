/*
 * Validates an imported FlexRay network model in m_ECUNetworkData and adjusts it before use. Each
 * check reads element parameters and reports problems through m_SendMessage. A hard error is sent
 * with Low priority and followed by an InvalidDataException, so the first such error ends the run.
 * Softer problems are sent with Final priority; the code then removes the element (RemoveFrame,
 * RemoveSignal) or rewrites a parameter (CodedDefaultValue, InvalidValueCorrectness,
 * CalculatedCodedInvalidValue) and carries on. The checks run in this order: connectors, cycle
 * timing, frame contents, per-frame slot and bit layout, short names, ECU frame references, signal
 * defaults, data-type invalid values, then key slots.
 */
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using torneTec.FlexRayMM.ProjectManager.Interfaces;
using System;
namespace torneTec.FlexRayMM.DataManager.ECUNetworkReader
{
    partial class ECUNetworkFIBEX2_0Importer : ECUNetworkFileReaderWorker
    {
        /// <summary>
        /// Runs as one long sequence with no return value; callers learn of failure only by the
        /// InvalidDataException and by the messages already sent before it.
        /// </summary>
        private void PostChecking()
        {
            // The frame list is taken here, before the first frame pass can call RemoveFrame; the
            // later slot, timing and layout checks index into this list.
            IList<IElementSuperUser> framesList = m_ECUNetworkData.GetElements(EElementType.Frame);
            // Indexing with [0] needs at least one Controller, and only that first controller is
            // checked; if it has no Connector children the import aborts.
            if (m_ECUNetworkData.GetElements(EElementType.Controller)[0].GetChilds(EElementType.Connector).Count == 0)
            {
                m_SendMessage(MessageIDList.MsgIDNetworkFileAsaPersnoSymbNotFoundError, MessagePriority.Low, this, null);
                // Throwing straight after the message makes the message the only detail the caller
                // gets, since the exception carries no text.
                throw new InvalidDataException();
            }

            // Both lists are reassigned for each frame and each IUP below, so they hold no state
            // from one frame to the next.
            IList<IElement> pdu;
            IList<IElement> signal;

            //check the synchronization of the cycle
            IElement clusterE = m_ECUNetworkData.GetRootElement().GetChilds(EElementType.Cluster)[0];
            // gdMacrotick is the scale factor; every segment length below is a macrotick count
            // multiplied by this value, so all of them share its unit.
            double macrotickTime = Convert.ToDouble(clusterE.GetParameter("gdMacrotick").Value, this.formatProvider);

            // The (uint) cast unboxes, so it succeeds only if the parameter holds a boxed uint;
            // any other stored numeric type throws InvalidCastException.
            uint staticSlotLength = (uint)clusterE.GetParameter("gdStaticSlot").Value;
            uint numberOfStaticSlots = (uint)clusterE.GetParameter("gNumberOfStaticSlots").Value;
            // Example: 60 static slots × 40 macroticks per slot × macrotick 1.0 gives a static
            // segment length of 2400.
            double staticSegmentLength = Convert.ToDouble(numberOfStaticSlots * staticSlotLength * macrotickTime, this.formatProvider);

            uint minislotLength = (uint)clusterE.GetParameter("gdMinislot").Value;
            uint numberOfMinislots = (uint)clusterE.GetParameter("gNumberOfMinislots").Value;
            // Example: 200 minislots × 6 macroticks × 1.0 gives 1200; with zero minislots the
            // dynamic segment adds nothing to the cycle sum.
            double dynamicSegmentLength = Convert.ToDouble(numberOfMinislots * minislotLength * macrotickTime, this.formatProvider);

            // The network idle time and the symbol window are given in macroticks and scaled the
            // same way as the two segments.
            double networkIdleTime = Convert.ToDouble((uint)clusterE.GetParameter("gdNIT").Value * macrotickTime, this.formatProvider);
            double symbolWindowLength = Convert.ToDouble((uint)clusterE.GetParameter("gdSymbolWindow").Value * macrotickTime, this.formatProvider);

            // gdCycle is unboxed as a double and used without macrotick scaling, so it has to be
            // stored already in the scaled unit.
            double cycleLength = (double)clusterE.GetParameter("gdCycle").Value;
            uint actionPointOffset = (uint)clusterE.GetParameter("gdActionPointOffset").Value;
            uint minislotActionPointOffset = (uint)clusterE.GetParameter("gdMinislotActionPointOffset").Value;

            // pedingTime adds the macroticks by which the static action point offset exceeds the
            // minislot action point offset, and only when a dynamic segment exists; e.g. offsets 5
            // and 3 with 200 minislots give 2.
            uint pedingTime = 0;
            // Testing actionPointOffset > minislotActionPointOffset first also keeps the uint
            // subtraction below from wrapping around.
            if (numberOfMinislots > 0 && actionPointOffset > minislotActionPointOffset)
            {
                pedingTime = actionPointOffset - minislotActionPointOffset;
            }

            // The cycle length must equal the floor or the ceiling of the summed segments.
            // Example: a sum of 4999.6 accepts gdCycle 4999 or 5000 and rejects 4998; an exact sum
            // of 5000 accepts only 5000.
            if (cycleLength != Math.Floor(staticSegmentLength + dynamicSegmentLength + networkIdleTime + symbolWindowLength + (pedingTime * macrotickTime))
                && cycleLength != Math.Ceiling(staticSegmentLength + dynamicSegmentLength + networkIdleTime + symbolWindowLength + (pedingTime * macrotickTime)))
            {
                m_SendMessage(MessageIDList.MsgIDNetworkFileCycleSyncInvalidError, MessagePriority.Low, this, null);
                throw new InvalidDataException();
            }
                // First frame pass: drops frames whose content type cannot be used, then applies
                // the length and mixing flags.
                foreach (IElement frameE in m_ECUNetworkData.GetElements(EElementType.Frame))
                {
                    // A NULL_FRAME or SYNC_FRAME content type does not abort; the frame is
                    // reported by its FibexId and handed to RemoveFrame.
                    if ((EFrameContentType)frameE.GetParameter("FrameContentType").Value == EFrameContentType.NULL_FRAME ||
                        (EFrameContentType)frameE.GetParameter("FrameContentType").Value == EFrameContentType.SYNC_FRAME)
                    {
                        m_SendMessage(MessageIDList.MsgIDNetworkFileUsunsedAssFrames, MessagePriority.Final, this, frameE.GetParameter("FibexId").Value.ToString());
                        RemoveFrame(frameE);
                    }

                    bool mixedZeroOne = false;
                    bool longLengthError = false;
                    foreach (IElement ffibPartE in frameE.GetChilds(EElementType.Pdu))
                    {
                        if ((EEndianessType)ffibPartE.GetParameter("Endianess").Value != EEndianessType.BIG_LITTLE)
                        {
                            foreach (IElement fibPartication in ffibPartE.GetChilds(EElementType.Iup))
                            {
                                EEndianessType endianess = (EEndianessType)fibPartication.GetParameter("Endianess").Value;
                            }
                        }
                    }

                    // The two flags are tested with else-if, so a frame flagged for both is
                    // reported only once, as a long-length error; these messages use the element
                    // Id rather than FibexId.
                    if (longLengthError)
                    {
                        m_SendMessage(MessageIDList.MsgIDNetworkFileFrameIgnoredLongLength, MessagePriority.Final, this, frameE.Id);
                        RemoveFrame(frameE);
                    }
                    else if (mixedZeroOne)
                    {
                        m_SendMessage(MessageIDList.MsgIDNetworkFileFrameIgnored, MessagePriority.Final, this, frameE.Id);
                        RemoveFrame(frameE);
                    }

                    // The signal instances are copied into a separate array and the loop walks
                    // that array, not the frame's live child list.
                    IElement[] signalInstances = new IElement[frameE.GetChilds(EElementType.SignalInstance).Count];
                    frameE.GetChilds(EElementType.SignalInstance).CopyTo(signalInstances, 0);

                    foreach (IElement signalInstanceE in signalInstances)
                    {
                        EEndianessType endianess = (EEndianessType)signalInstanceE.GetParameter("Endianess").Value;
                    }
                }

                //#### check frames ####

                for (int clusterCounter = 0; clusterCounter < framesList.Count; clusterCounter++)
                {
                    // PayloadLength is counted in bytes; the bit checks below compare against
                    // payloadLength * 8, e.g. 32 bytes give a 256-bit limit.
                    uint payloadLength = Convert.ToUInt32(framesList[clusterCounter].GetParameter("PayloadLength").Value, this.formatProvider);

                    EFrameTriggeringType frameTrType = (EFrameTriggeringType)framesList[clusterCounter].GetParameter("FrameTriggeringType").Value;
                    // The frame's SlotId is used both for the duplicate-slot timing check and for
                    // the segment range check further down.
                    int dynSlotIdMax = Convert.ToInt32(framesList[clusterCounter].GetParameter("SlotId").Value, this.formatProvider);
                    // Each Timing child of the frame is validated; a frame with no Timing children
                    // skips these checks and the collision check entirely.
                    foreach (IElement currentTimingE in framesList[clusterCounter].GetChilds(EElementType.Timing))
                    {
                        int repetition = Convert.ToInt32(currentTimingE.GetParameter("CycleRepetition").Value, this.formatProvider);
                        int baseCycle = Convert.ToInt32(currentTimingE.GetParameter("BaseCycle").Value, this.formatProvider);

                        // Only the powers of two from 1 to 64 are accepted as cycle repetition; 3,
                        // 0 or 128 abort the import.
                        if ((repetition != 1) && (repetition != 2) && (repetition != 4) && (repetition != 8) && (repetition != 16) && (repetition != 32) && (repetition != 64))
                        {
                            m_SendMessage(MessageIDList.MsgIDNetworkFileInvalidCycleRepetitionValueError, MessagePriority.Low, this, framesList[clusterCounter].GetParameter("FibexId").Value.ToString());
                            throw new InvalidDataException();
                        }

                        // The base cycle must be below the repetition, e.g. repetition 4 allows
                        // base cycles 0 to 3 only; the check sets no lower bound, so a negative
                        // base cycle passes here.
                        if (baseCycle >= repetition)
                        {
                            m_SendMessage(MessageIDList.MsgIDNetworkFileInvalidCycleRepetitionValueError, MessagePriority.Low, this, framesList[clusterCounter].GetParameter("FibexId").Value.ToString());
                            throw new InvalidDataException();
                        }

                        // The search starts at the next frame, so each pair of frames is compared
                        // once, from the earlier frame's side.
                        if (m_FIBEXPlusImporter == null)
                        {
                            // ignore this check, if FIBEXPlus are used
                            for (int compareClusterCounter = clusterCounter + 1; compareClusterCounter < framesList.Count; compareClusterCounter++)
                            {
                                // For a shared SlotId, the first Timing of each frame is used,
                                // whichever timing the outer loop is on. The check therefore gives
                                // the same result on every pass of that loop.
                                if (dynSlotIdMax == Convert.ToInt32(framesList[compareClusterCounter].GetParameter("SlotId").Value, this.formatProvider))
                                {
                                    // there are two frames with the same SlotId
                                    IElement compareTimingE = framesList[clusterCounter].GetChilds(EElementType.Timing)[0];
                                    int currentBaseCycle = Convert.ToInt32(compareTimingE.GetParameter("BaseCycle").Value);
                                    int currentRepetition = Convert.ToInt32(compareTimingE.GetParameter("CycleRepetition").Value);
                                    compareTimingE = framesList[compareClusterCounter].GetChilds(EElementType.Timing)[0];
                                    int comapreBaseCycle = Convert.ToInt32(compareTimingE.GetParameter("BaseCycle").Value);
                                    int compareRepetition = Convert.ToInt32(compareTimingE.GetParameter("CycleRepetition").Value);
                                    int mod;
                                    // The base-cycle difference is reduced modulo the smaller
                                    // repetition. The repetitions are powers of two, so the
                                    // smaller one divides the larger, and the two frames share a
                                    // cycle exactly when this remainder is 0.
                                    if (currentRepetition > compareRepetition)
                                    {
                                        mod = Math.Abs(currentBaseCycle - comapreBaseCycle) % compareRepetition;
                                    }
                                    else
                                    {
                                        // Example: base 1 rep 4 (cycles 1,5,9…) against base 1 rep
                                        // 2 (1,3,5…) gives |0| % 2 = 0, a collision; base 0 rep 4
                                        // against base 1 rep 2 gives 1 % 2 = 1, no shared cycle.
                                        mod = Math.Abs(currentBaseCycle - comapreBaseCycle) % currentRepetition;
                                    }

                                    if (mod == 0) // same timing for 2 Frames which are assigend to same slot id 
                                    {
                                        // The message names both colliding frames by FibexId
                                        // before the import aborts.
                                        m_SendMessage(MessageIDList.MsgIDNetworkFileTimingErrorForFrames, MessagePriority.Low, this, framesList[clusterCounter].GetParameter("FibexId").Value.ToString(), framesList[compareClusterCounter].GetParameter("FibexId").Value.ToString());
                                        throw new InvalidDataException();
                                    }
                                }
                            }
                        }
                    }

                    // A STATIC_SINGLE_CYCLE frame must sit in a static slot, 1 to
                    // gNumberOfStaticSlots. Every other triggering type may use any slot up to
                    // static plus minislots. Example: 60 and 200 give 1–60 and up to 260. The
                    // int/uint comparisons run in long, so a negative SlotId compares correctly.
                    if (frameTrType == EFrameTriggeringType.STATIC_SINGLE_CYCLE)
                    {
                        // static segment
                        if ((dynSlotIdMax > numberOfStaticSlots) || (dynSlotIdMax < 1))
                        {
                            m_SendMessage(MessageIDList.MsgIDNetworkFileClusterStaticSlotIdSyncError, MessagePriority.Low, this, framesList[clusterCounter].GetParameter("FibexId").Value.ToString());
                            throw new InvalidDataException();
                        }
                    }
                    else if (dynSlotIdMax > numberOfMinislots + numberOfStaticSlots)
                    {
                        //dynamic segment
                        m_SendMessage(MessageIDList.MsgIDNetworkFileClusterStaticSlotIdSyncError, MessagePriority.Low, this, framesList[clusterCounter].GetParameter("FibexId").Value.ToString());
                        throw new InvalidDataException();
                    }
                    // Only the first PDU of the frame (pdu[0]) is checked for length, placement
                    // and multiplexing; any further PDUs are not examined here.
                    pdu = framesList[clusterCounter].GetChilds(EElementType.Pdu);
                    if (pdu.Count > 0)
                    {
                        uint firstPduLength = Convert.ToUInt32(pdu[0].GetParameter("Length").Value, this.formatProvider);
                        // A first PDU whose Length is above 32 aborts with the frame's Id; that
                        // Length is then also used as a bit count in the range check below.
                        if (firstPduLength > 32)
                        {
                            m_SendMessage(MessageIDList.MsgIDNetworkFileOutOfFrameRangeLengthError, MessagePriority.Low, this, framesList[clusterCounter].Id);

                            throw new InvalidDataException();
                        }

                        EEndianessType currentEndianess = (EEndianessType)pdu[0].GetParameter("Endianess").Value;
                        uint currentPosition = Convert.ToUInt32(pdu[0].GetParameter("BitPosition").Value, this.formatProvider);
                        // CorrectStartBitPosition may adjust the position through the ref
                        // argument, based on length and endianness, so the range check that
                        // follows works on the adjusted start.
                        CorrectStartBitPosition(ref currentPosition, firstPduLength, currentEndianess);

                        // The PDU must end inside the payload, and its start may not exceed 2032.
                        // Example: with 32 bytes (256 bits), length 16 at position 248 ends at 264
                        // and aborts.
                        if (firstPduLength + currentPosition > payloadLength * 8 || currentPosition > 2032)
                        {
                            m_SendMessage(MessageIDList.MsgIDNetworkFileOutOfFramePduError, MessagePriority.Low, this, framesList[clusterCounter].GetParameter("FibexId").Value.ToString());

                            throw new InvalidDataException();
                        }

                        // The IUPs of the first PDU are the multiplexed sections; each is checked
                        // for triggering type, range, unique switch code and the placement of its
                        // signals.
                        IList<IElement> iups = pdu[0].GetChilds(EElementType.Iup);

                        for (int iupCounter = 0; iupCounter < iups.Count; iupCounter++)
                        {
                            // An IUP with a FrameTriggeringType set is allowed only in STATIC,
                            // DYNAMIC or STATIC_DYNAMIC frames, so a STATIC_SINGLE_CYCLE frame
                            // with such an IUP aborts with a multiplexing error.
                            if ((iups[iupCounter].GetParameter("FrameTriggeringType").Value != null)
                                && (frameTrType != EFrameTriggeringType.STATIC)
                                && (frameTrType != EFrameTriggeringType.DYNAMIC)
                                && (frameTrType != EFrameTriggeringType.STATIC_DYNAMIC))
                            {
                                m_SendMessage(MessageIDList.MsgIDNetworkFileMultiplexingError, MessagePriority.Low, this, framesList[clusterCounter].GetParameter("FibexId").Value.ToString());
                                throw new InvalidDataException();
                            }

                            EEndianessType endianess = (EEndianessType)iups[iupCounter].GetParameter("Endianess").Value;
                            uint length = Convert.ToUInt32(iups[iupCounter].GetParameter("Length").Value, this.formatProvider);
                            uint bitPosition = Convert.ToUInt32(iups[iupCounter].GetParameter("BitPosition").Value, this.formatProvider);
                            // The IUP start is adjusted the same way as the PDU start, and the
                            // adjusted bitPosition also serves as the lower bound for this IUP's
                            // signals below.
                            CorrectStartBitPosition(ref bitPosition, length, endianess);

                            if (length + bitPosition > payloadLength * 8 || bitPosition > 2032)
                            {
                                m_SendMessage(MessageIDList.MsgIDNetworkFileOutOfFramePduError, MessagePriority.Low, this, framesList[clusterCounter].GetParameter("FibexId").Value.ToString());

                                throw new InvalidDataException();
                            }

                            // Switch codes must be unique within the PDU; each IUP is compared
                            // only with the IUPs after it, so codes 0, 1, 1 abort when the second
                            // IUP is compared with the third.
                            int switchCode = Convert.ToInt32(iups[iupCounter].GetParameter("SwitchCode").Value, this.formatProvider);
                            for (int i = iupCounter + 1; i < (iups.Count); i++)
                            {
                                if (switchCode == Convert.ToInt32(iups[i].GetParameter("SwitchCode").Value, this.formatProvider))
                                {
                                    m_SendMessage(MessageIDList.MsgIDNetworkFileSameSwitchCodeForIupError, MessagePriority.Low, this, framesList[clusterCounter].GetParameter("FibexId").Value.ToString());

                                    throw new InvalidDataException();
                                }
                            }

                            // check collisions between signals (MUX)
                            signal = iups[iupCounter].GetChilds(EElementType.SignalInstance);

                            for (int counter = 0; counter < (signal.Count); counter++)
                            {
                                // The signal's length comes from its parent Signal's first
                                // DataType (CodedBitLength), so each instance needs a Signal
                                // parent that has a DataType child.
                                EEndianessType signalEndainess = (EEndianessType)signal[counter].GetParameter("Endianess").Value;
                                uint signalLength = Convert.ToUInt32(signal[counter].GetParents(EElementType.Signal)[0].GetChilds(EElementType.DataType)[0].GetParameter("CodedBitLength").Value, this.formatProvider);
                                uint signalBitPosition = Convert.ToUInt32(signal[counter].GetParameter("BitPosition").Value, this.formatProvider);
                                CorrectStartBitPosition(ref signalBitPosition, signalLength, signalEndainess);

                                // check correct order in the iup bit position
                                if (signalBitPosition < bitPosition)
                                {
                                    m_SendMessage(MessageIDList.MsgIDNetworkFileIupSectionError, MessagePriority.Low, this, framesList[clusterCounter].GetParameter("FibexId").Value.ToString());

                                    throw new InvalidDataException();
                                }
                                else if ((signalLength + signalBitPosition) > (length + bitPosition))
                                {
                                    m_SendMessage(MessageIDList.MsgIDNetworkFileIupSectionError, MessagePriority.Low, this, framesList[clusterCounter].GetParameter("FibexId").Value.ToString());

                                    throw new InvalidDataException();
                                }

                                // Every pair of signals inside the same IUP is tested once with
                                // CompareSignalsOverlaping, and any overlap aborts the import.
                                for (int internCounter = counter + 1; internCounter < (signal.Count); internCounter++)
                                {
                                    if (CompareSignalsOverlaping((IElementSuperUser)signal[counter], (IElementSuperUser)signal[internCounter]))
                                    {
                                        m_SendMessage(MessageIDList.MsgIDNetworkFileSameEcuSignalError, MessagePriority.Low, this, framesList[clusterCounter].GetParameter("FibexId").Value.ToString());

                                        throw new InvalidDataException();
                                    }
                                }
                            }
                        }
                    }

                    // Second layout pass over the signal instances placed directly in the frame,
                    // using the same adjusted-position range check as PDUs and IUPs.
                    signal = framesList[clusterCounter].GetChilds(EElementType.SignalInstance);

                    for (int counter = 0; counter < (signal.Count); counter++)
                    {
                        EEndianessType currentEndianess = (EEndianessType)signal[counter].GetParameter("Endianess").Value;
                        uint currentCodedBitLength = Convert.ToUInt32(signal[counter].GetParents(EElementType.Signal)[0].GetChilds(EElementType.DataType)[0].GetParameter("CodedBitLength").Value, this.formatProvider);
                        uint currentBitPosition = Convert.ToUInt32(signal[counter].GetParameter("BitPosition").Value, this.formatProvider);
                        CorrectStartBitPosition(ref currentBitPosition, currentCodedBitLength, currentEndianess);

                        if (currentCodedBitLength + currentBitPosition > payloadLength * 8 || currentBitPosition > 2032)
                        {
                            m_SendMessage(MessageIDList.MsgIDNetworkFileOutOfFramePduError, MessagePriority.Low, this, framesList[clusterCounter].GetParameter("FibexId").Value.ToString());

                            throw new InvalidDataException();
                        }

                        // A pair is tested only when the later instance has no IUP parent, so
                        // multiplexed signals are not compared here; they were compared within
                        // their own IUP above.
                        for (int internCounter = counter + 1; internCounter < (signal.Count); internCounter++)
                        {
                            if ((signal[internCounter].GetParents(EElementType.Iup).Count == 0)
                                && (CompareSignalsOverlaping((IElementSuperUser)signal[internCounter], (IElementSuperUser)signal[counter])))
                            {
                                m_SendMessage(MessageIDList.MsgIDNetworkFileSameEcuSignalError, MessagePriority.Low, this, framesList[clusterCounter].GetParameter("FibexId").Value.ToString());

                                throw new InvalidDataException();
                            }
                        }

                        // check for correct order
                        pdu = framesList[clusterCounter].GetChilds(EElementType.Pdu);
                        // Each frame-level signal is also tested against the first PDU, and
                        // overlapping it aborts; the PDU list is fetched again on every pass of
                        // the loop.
                        if (pdu.Count != 0)
                        {
                            if (CompareSignalsOverlaping((IElementSuperUser)signal[counter], (IElementSuperUser)pdu[0]))
                            {
                                m_SendMessage(MessageIDList.MsgIDNetworkFileSameEcuSignalError, MessagePriority.Low, this, framesList[clusterCounter].GetParameter("FibexId").Value.ToString());

                                throw new InvalidDataException();
                            }
                        }
                    }
                }

                //##############   check signals ##
                IList<IElementSuperUser> signalsUser = m_ECUNetworkData.GetElements(EElementType.Signal);

                // Signal short names must be unique. Each signal is compared with every later one
                // using string.Equals, which is ordinal and case-sensitive, so "Speed" and "speed"
                // both pass.
                for (int signalSchleife = 0; signalSchleife < signalsUser.Count; signalSchleife++)
                {
                    for (int signalSchleife2 = signalSchleife + 1; signalSchleife2 < signalsUser.Count; signalSchleife2++)
                    {
                        string namePart1 = signalsUser[signalSchleife].ShortName;
                        string namePart2 = signalsUser[signalSchleife2].ShortName;
                        if (namePart1.Equals(namePart2))
                        {
                            // two signals with different IDs but the same short names are not allowed
                            m_SendMessage(MessageIDList.MsgIDNetworkFileDifferentIdWithSameShortNameError, MessagePriority.Low, this, null);

                            throw new InvalidDataException();
                        }
                    }
                }
                // The ECU pass does two things: it checks short-name uniqueness the same way as
                // for signals, and it checks that the frame instances of one ECU do not reference
                // the same frame.
                IList<IElementSuperUser> ecus = m_ECUNetworkData.GetElements(EElementType.EcuInstance);
                for (int ecuSchleife = 0; ecuSchleife < ecus.Count; ecuSchleife++)
                {
                    string namePart1 = ecus[ecuSchleife].ShortName;
                    for (int ecuSchleife2 = ecuSchleife + 1; ecuSchleife2 < ecus.Count; ecuSchleife2++)
                    {
                        string namePart2 = ecus[ecuSchleife2].ShortName;
                        if (namePart1.Equals(namePart2))
                        {
                            // two ECUs with different IDs but the same short names are not allowed
                            m_SendMessage(MessageIDList.MsgIDNetworkFileDifferentIdWithSameShortNameError, MessagePriority.Low, this, null);
                            throw new InvalidDataException();
                        }
                    }
                    // Within one ECU, each frame instance's Frame children are compared with those
                    // of every later instance of that ECU.
                    IList<IElement> frameInstances = ecus[ecuSchleife].GetChilds(EElementType.FrameInstance);
                    for (int instanceCounter = 0; instanceCounter < frameInstances.Count; instanceCounter++)
                    {
                        foreach (IElement frameInstace1 in frameInstances[instanceCounter].GetChilds(EElementType.Frame))
                        {
                            for (int compareInstanceCounter = instanceCounter + 1; compareInstanceCounter < frameInstances.Count; compareInstanceCounter++)
                            {
                                foreach (IElement frameInstace2 in frameInstances[compareInstanceCounter].GetChilds(EElementType.Frame))
                                {
                                    // Both operands are typed IElement, and interfaces cannot
                                    // overload ==, so this is reference equality: the same Frame
                                    // object reached from two instances.
                                    if (frameInstace1 == frameInstace2)
                                    {
                                        m_SendMessage(MessageIDList.MsgIDNetworkFileTwoEcusWithSameFrameRefsError, MessagePriority.Low, this, frameInstace1.GetParameter("FibexId").Value.ToString());
                                        throw new InvalidDataException();
                                    }
                                }
                            }
                        }
                    }
                }
                // Signal pass: signals whose coded type is SignalGroup are removed, and coded
                // default values of the other signals are validated.
                foreach (IElementSuperUser signalE in m_ECUNetworkData.GetElements(EElementType.Signal))
                {
                    // Only the first DataType child is read, so each signal must have at least
                    // one.
                    IElement currentDataTypeE = signalE.GetChilds(EElementType.DataType)[0];

                    EDataTypes dataType = (EDataTypes)currentDataTypeE.GetParameter("CodedDataType").Value;

                    if (dataType == EDataTypes.SignalGroup)
                    {
                        RemoveSignal(signalE);
                    }
                    else if (signalE.GetParameter("CodedDefaultValue").Value != null)
                    {
                        uint codedBitLength = Convert.ToUInt32(currentDataTypeE.GetParameter("CodedBitLength").Value, this.formatProvider);
                        // CheckValueCorrectness returns null when the default value does not fit
                        // the data type and bit length. The default is then cleared and a Final
                        // message sent, and the import continues.
                        if (CheckValueCorrectness((signalE.GetParameter("CodedDefaultValue").Value).ToString(), dataType, codedBitLength) == null)
                        {
                            signalE.GetParameter("CodedDefaultValue").Value = null;
                            m_SendMessage(MessageIDList.MsgIDNetworkFileMatchingErrorInSignalDfltError, MessagePriority.Final, this, signalE.GetParameter("FibexId").Value.ToString());

                        }
                    }
                }
                // Data-type pass: it settles InvalidValueCorrectness and
                // CalculatedCodedInvalidValue, then derives IsPhysicalDataTypeUsable.
                foreach (IElementSuperUser dataTypeE in m_ECUNetworkData.GetElements(EElementType.DataType))
                {
                    //precheck and value adjust DataTypeType

                    EDataTypes datatype = (EDataTypes)dataTypeE.GetParameter("CodedDataType").Value;

                    // The invalid-value checks run only while InvalidValueCorrectness is true. The
                    // branches are tried in order: SignalGroup type, explicit CodedInvalidValue,
                    // then conversion type; with none of these the flag is cleared.
                    if ((bool)dataTypeE.GetParameter("InvalidValueCorrectness").Value)
                    {
                        uint bitLength = Convert.ToUInt32(dataTypeE.GetParameter("CodedBitLength").Value, this.formatProvider);
                        if (datatype == EDataTypes.SignalGroup)
                        {
                            // The flag is cleared and one message goes out for each parent Signal,
                            // naming the data type Id and that signal's short name.
                            dataTypeE.GetParameter("InvalidValueCorrectness").Value = false;
                            foreach (IElement errorSignalE in dataTypeE.GetParents(EElementType.Signal))
                            {
                                m_SendMessage(MessageIDList.MsgIDNetworkFileUnsupportedDatatypeForSignal, MessagePriority.Final, this, dataTypeE.Id, errorSignalE.ShortName);
                            }
                        }
                        else if (dataTypeE.GetParameter("CodedInvalidValue").Value != null)
                        {
                            // This is freetext (ASCII-coded value) but can be declared as: HEX: (%%x0x% or 0x%% or %%h)
                            // 0x%% and %%x0x% and %%x0X%

                            if (CheckValueCorrectness((dataTypeE.GetParameter("CodedInvalidValue").Value).ToString(), datatype, bitLength) == null)
                            {
                                dataTypeE.GetParameter("InvalidValueCorrectness").Value = false;
                                foreach (IElement errorSignalE in dataTypeE.GetParents(EElementType.Signal))
                                {
                                    m_SendMessage(MessageIDList.MsgIDNetworkFileErrorInDatatypeForSignal, MessagePriority.Final, this, dataTypeE.Id, errorSignalE.ShortName);
                                }
                            }
                            else
                            {
                                // On success the coded invalid value is stored in its string form
                                // as the calculated invalid value.
                                dataTypeE.GetParameter("CalculatedCodedInvalidValue").Value = (dataTypeE.GetParameter("CodedInvalidValue").Value).ToString();
                            }
                        }
                        else if (dataTypeE.GetParameter("CodedToPhysConversionType").Value != null)
                        {
                            ECodedToPhysConversionType conversionType = (ECodedToPhysConversionType)dataTypeE.GetParameter("CodedToPhysConversionType").Value;

                            // For LINEAR and TEXTTABLE conversions, PhysInvalidValue is validated
                            // against the coded type and bit length as it stands, without
                            // conversion, and stored as a string when it fits.
                            if (conversionType == ECodedToPhysConversionType.LINEAR || conversionType == ECodedToPhysConversionType.TEXTTABLE)
                            {
                                if (CheckValueCorrectness((dataTypeE.GetParameter("PhysInvalidValue").Value).ToString(), datatype, bitLength) == null)
                                {
                                    dataTypeE.GetParameter("InvalidValueCorrectness").Value = false;
                                    foreach (IElement errorSignalE in dataTypeE.GetParents(EElementType.Signal))
                                    {
                                        m_SendMessage(MessageIDList.MsgIDNetworkFileErrorInDatatypeForSignal, MessagePriority.Final, this, dataTypeE.Id, errorSignalE.ShortName);
                                    }
                                }
                                else
                                {
                                    dataTypeE.GetParameter("CalculatedCodedInvalidValue").Value = (dataTypeE.GetParameter("PhysInvalidValue").Value).ToString();
                                }
                            }
                            else if (conversionType == ECodedToPhysConversionType.SCALE_LINEAR)
                            {
                                // SCALE_LINEAR needs both N0 and N1; with either missing, or when
                                // the conversion or the following fit check yields null, error is
                                // set and handled once below.
                                bool error = false;

                                if ((dataTypeE.GetParameter("N0").Value == null) || (dataTypeE.GetParameter("N1").Value == null))
                                {
                                    // N0 and N1 are needed
                                    error = true;
                                }
                                else
                                {
                                    // calculate the Coded-Value from the Phys-Value
                                    object codedValue = CalculateCodedInvalidValueFromPhysicalInvalidValue(dataTypeE);

                                    if (codedValue == null)
                                    {
                                        error = true;
                                    }
                                    // else if the calculated codedValue does not much with the codedLenght
                                    else if (CheckValueCorrectness((codedValue).ToString(), datatype, bitLength) == null)
                                    {
                                        error = true;
                                    }
                                    else
                                    {
                                        // This branch stores the object returned by the
                                        // conversion, while the other branches store strings, so
                                        // readers of CalculatedCodedInvalidValue can receive
                                        // either form.
                                        dataTypeE.GetParameter("CalculatedCodedInvalidValue").Value = codedValue;
                                    }
                                }
                                if (error)
                                {
                                    dataTypeE.GetParameter("InvalidValueCorrectness").Value = false;
                                    foreach (IElement errorSignalE in dataTypeE.GetParents(EElementType.Signal))
                                    {
                                        m_SendMessage(MessageIDList.MsgIDNetworkFileErrorInDatatypeForSignal, MessagePriority.Final, this, dataTypeE.Id, errorSignalE.ShortName);
                                    }
                                }
                            }
                            else
                            {
                                // the conversion type is not supported
                                dataTypeE.GetParameter("InvalidValueCorrectness").Value = false;
                                // Any other conversion type clears the flag and sends the
                                // unsupported-datatype message to every parent Signal.
                                foreach (IElement errorSignalE in dataTypeE.GetParents(EElementType.Signal))
                                {
                                    m_SendMessage(MessageIDList.MsgIDNetworkFileUnsupportedDatatypeForSignal, MessagePriority.Final, this, dataTypeE.Id, errorSignalE.ShortName);
                                }
                            }
                        }
                        else
                        {
                            // no correct default value found
                            dataTypeE.GetParameter("InvalidValueCorrectness").Value = false;
                            // Here neither a coded invalid value nor a conversion type is present,
                            // so no invalid value can be worked out.
                            foreach (IElement errorSignalE in dataTypeE.GetParents(EElementType.Signal))
                            {
                                m_SendMessage(MessageIDList.MsgIDNetworkFileErrorInDatatypeForSignal, MessagePriority.Final, this, dataTypeE.Id, errorSignalE.ShortName);
                            }
                        }

                        // if both invalid values are set, the PhysInvalidValue must lead to the CodedInvalidValue
                        if (((bool)dataTypeE.GetParameter("InvalidValueCorrectness").Value) && ((dataTypeE.GetParameter("PhysInvalidValue").Value != null) && (dataTypeE.GetParameter("CodedInvalidValue").Value != null)))
                        {
                            // Consistency check when both invalid values are set. To reach it with
                            // CodedInvalidValue set, the CodedInvalidValue branch above must have
                            // run and passed, so the check on the next line repeats a call that
                            // already succeeded.
                            object codedValueFromPhysValue = CalculateCodedInvalidValueFromPhysicalInvalidValue(dataTypeE);
                            object codedValue = CheckValueCorrectness((dataTypeE.GetParameter("CodedInvalidValue").Value).ToString(), datatype, Convert.ToUInt32(dataTypeE.GetParameter("CodedBitLength").Value, this.formatProvider));

                            // If the physical value cannot be converted, the flag and the stored
                            // calculated value are both cleared, so no partial result is left.
                            if (codedValueFromPhysValue == null)
                            {
                                dataTypeE.GetParameter("InvalidValueCorrectness").Value = false;
                                dataTypeE.GetParameter("CalculatedCodedInvalidValue").Value = null;
                                foreach (IElement errorSignalE in dataTypeE.GetParents(EElementType.Signal))
                                {
                                    m_SendMessage(MessageIDList.MsgIDNetworkFileErrorInDatatypeForSignal, MessagePriority.Final, this, dataTypeE.Id, errorSignalE.ShortName);
                                }
                            }
                            else if (codedValueFromPhysValue.ToString() != codedValue.ToString())
                            {
                                //calculate then if CodedValue != CalcuatedCodedValue
                                dataTypeE.GetParameter("InvalidValueCorrectness").Value = false;
                                // The converted value and the coded value are compared by their
                                // ToString forms, so they must render identically; for example,
                                // 255 and "0xFF" count as different.
                                dataTypeE.GetParameter("CalculatedCodedInvalidValue").Value = null;
                                foreach (IElement errorSignalE in dataTypeE.GetParents(EElementType.Signal))
                                {
                                    m_SendMessage(MessageIDList.MsgIDNetworkFileErrorInDatatypeForSignal, MessagePriority.Final, this, dataTypeE.Id, errorSignalE.ShortName);
                                }
                            }
                        }
                    }

                    // set if the dataType supports Physical values (N0 + N1)
                    dataTypeE.GetParameter("IsPhysicalDataTypeUsable").Value = false;

                    // IsPhysicalDataTypeUsable was reset to false just above for every data type.
                    // It becomes true only when PhysicalDataType and a conversion type are both
                    // set and one of the matching cases below holds; TEXTTABLE and other
                    // conversions leave it false.
                    if (dataTypeE.GetParameter("PhysicalDataType").Value != null)
                    {
                        EDataTypes dataTypePhys = (EDataTypes)dataTypeE.GetParameter("PhysicalDataType").Value;

                        if (dataTypeE.GetParameter("CodedToPhysConversionType").Value != null)
                        {
                            ECodedToPhysConversionType conversionType = (ECodedToPhysConversionType)dataTypeE.GetParameter("CodedToPhysConversionType").Value;

                            if (conversionType == ECodedToPhysConversionType.LINEAR || conversionType == ECodedToPhysConversionType.SCALE_LINEAR)
                            {
                                if (conversionType == ECodedToPhysConversionType.LINEAR)
                                {
                                    // With LINEAR conversion, the physical and coded types must
                                    // both be string types or both be numeric types; a string
                                    // physical type over a numeric coded type stays unusable.
                                    if (dataTypePhys == EDataTypes.ASCIISTRING
                                        || dataTypePhys == EDataTypes.TEXT
                                        || dataTypePhys == EDataTypes.ISO_FORMAT
                                        || dataTypePhys == EDataTypes.UTF_8)
                                    {
                                        if (datatype == EDataTypes.ASCIISTRING
                                            || datatype == EDataTypes.TEXT
                                            || datatype == EDataTypes.ISO_FORMAT
                                            || datatype == EDataTypes.UTF_8)
                                        {
                                            // String Type
                                            dataTypeE.GetParameter("IsPhysicalDataTypeUsable").Value = true;
                                        }
                                        else
                                        {
                                            // can not use phys => coded
                                        }
                                    }
                                    else if (dataTypePhys == EDataTypes.UINT8
                                        || dataTypePhys == EDataTypes.INT8
                                        || dataTypePhys == EDataTypes.UINT16
                                        || dataTypePhys == EDataTypes.INT16
                                        || dataTypePhys == EDataTypes.UINT32
                                        || dataTypePhys == EDataTypes.INT32
                                        || dataTypePhys == EDataTypes.FLOAT32
                                        || dataTypePhys == EDataTypes.FLOAT64)
                                    {
                                        if (datatype == EDataTypes.UINT8
                                            || datatype == EDataTypes.INT8
                                            || datatype == EDataTypes.UINT16
                                            || datatype == EDataTypes.INT16
                                            || datatype == EDataTypes.UINT32
                                            || datatype == EDataTypes.INT32
                                            || datatype == EDataTypes.FLOAT32
                                            || datatype == EDataTypes.FLOAT64)
                                        {
                                            // numeric type
                                            dataTypeE.GetParameter("IsPhysicalDataTypeUsable").Value = true;
                                        }
                                    }
                                }
                                else if (conversionType == ECodedToPhysConversionType.SCALE_LINEAR)
                                {
                                    // SCALE_LINEAR additionally needs both types numeric and N0
                                    // and N1 present, parseable, and with N1 not zero.
                                    if (((dataTypePhys == EDataTypes.UINT8)
                                        || (dataTypePhys == EDataTypes.INT8)
                                        || (dataTypePhys == EDataTypes.UINT16)
                                        || (dataTypePhys == EDataTypes.INT16)
                                        || (dataTypePhys == EDataTypes.UINT32)
                                        || (dataTypePhys == EDataTypes.INT32)
                                        || (dataTypePhys == EDataTypes.FLOAT32)
                                        || (dataTypePhys == EDataTypes.FLOAT64))
                                        && ((datatype == EDataTypes.UINT8)
                                        || (datatype == EDataTypes.INT8)
                                        || (datatype == EDataTypes.UINT16)
                                        || (datatype == EDataTypes.INT16)
                                        || (datatype == EDataTypes.UINT32)
                                        || (datatype == EDataTypes.INT32)
                                        || (datatype == EDataTypes.FLOAT32)
                                        || (datatype == EDataTypes.FLOAT64)))
                                    {
                                        if (dataTypeE.GetParameter("N0").Value != null
                                            && dataTypeE.GetParameter("N1").Value != null)
                                        {
                                            double valN0;
                                            double valN1;
                                            // NumberStyles.Float accepts a sign, a decimal point,
                                            // an exponent and surrounding whitespace, but not
                                            // thousands separators. With formatProvider, "0.5" and
                                            // "1e-3" parse, while "1,000" does not and leaves the
                                            // flag false.
                                            if (double.TryParse(dataTypeE.GetParameter("N0").Value.ToString(), NumberStyles.Float, this.formatProvider, out valN0) &&
                                                double.TryParse(dataTypeE.GetParameter("N1").Value.ToString(), NumberStyles.Float, this.formatProvider, out valN1))
                                            {
                                                // Example: N0 "0" with N1 "0.5" marks the type
                                                // usable, while N1 "0" or "0.0" leaves it false.
                                                if(!valN1.Equals(0.0))
                                                {
                                                    dataTypeE.GetParameter("IsPhysicalDataTypeUsable").Value = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                //####### check key slots
                IList<IElementSuperUser> connectorsList = m_ECUNetworkData.GetElements(EElementType.Connector);
                // Key-slot pass: it runs only for connectors whose pKeySlotId is set and checks
                // that key slot against the other connectors and against this connector's own
                // frames.
                for (int ecuCounter = 0; ecuCounter < connectorsList.Count; ecuCounter++)
                {
                    if (connectorsList[ecuCounter].GetParameter("pKeySlotId").Value != null)
                    {
                        // Convert.ToBoolean returns false for a null value, so a connector without
                        // these flags counts as using its key slot for neither startup nor sync.
                        if (Convert.ToBoolean(connectorsList[ecuCounter].GetParameter("pKeySlotUsedForStartup").Value, this.formatProvider) || Convert.ToBoolean(connectorsList[ecuCounter].GetParameter("pKeySlotUsedForSync").Value, this.formatProvider))
                        {
                            for (int ecuCounter2 = ecuCounter + 1; ecuCounter2 < connectorsList.Count; ecuCounter2++)
                            {
                                // Only later connectors that also use a key slot for startup or
                                // sync are compared, so each pair is checked once.
                                // Convert.ToUInt32 turns a null pKeySlotId on the later connector
                                // into 0.
                                if (Convert.ToBoolean(connectorsList[ecuCounter2].GetParameter("pKeySlotUsedForStartup").Value, this.formatProvider) || Convert.ToBoolean(connectorsList[ecuCounter2].GetParameter("pKeySlotUsedForSync").Value, this.formatProvider))
                                {
                                    if (Convert.ToUInt32(connectorsList[ecuCounter].GetParameter("pKeySlotId").Value, this.formatProvider) == Convert.ToUInt32(connectorsList[ecuCounter2].GetParameter("pKeySlotId").Value, this.formatProvider))
                                    {
                                        // Both connector Ids are passed in a two-element string
                                        // array before the import aborts.
                                        m_SendMessage(MessageIDList.MsgIDNetworkFileDubledPimKeySlotIdForStartupAndSyncError, MessagePriority.Low, this, new string[2] { connectorsList[ecuCounter].Id.ToString(), connectorsList[ecuCounter2].Id.ToString() });
                                        throw new InvalidDataException();
                                    }
                                }
                            }
                        }

                        bool isKeySlotTiming = false;
                        // The connector's key slot counts as timed if any Frame under any of its
                        // FrameTriggering children has that SlotId. Example: key slot 5 with
                        // frames in slots 3 and 5 is found.
                        foreach (IElement triggeringE in connectorsList[ecuCounter].GetChilds(EElementType.FrameTriggering))
                        {
                            foreach (IElement frameE in triggeringE.GetChilds(EElementType.Frame))
                            {
                                if (Convert.ToInt32(frameE.GetParameter("SlotId").Value) == Convert.ToInt32(connectorsList[ecuCounter].GetParameter("pKeySlotId").Value, this.formatProvider))
                                {
                                    isKeySlotTiming = true;
                                }
                            }
                        }
                        if (!isKeySlotTiming)
                        {
                            // A key slot with no matching frame is reported with Final priority
                            // only; the import does not abort.
                            m_SendMessage(MessageIDList.MsgIDNetworkFileFrameNoTimingForKeyslotId, MessagePriority.Final, this, connectorsList[ecuCounter].Id.ToString());
                        }
                    }
                }
        }
    }
}
