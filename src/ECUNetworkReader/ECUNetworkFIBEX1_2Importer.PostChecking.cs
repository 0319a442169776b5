/*
 * Validates an imported FlexRay network model and then trims and annotates it in place, all within
 * one method that runs in a fixed order. It first checks cluster timing and every frame's slot,
 * cycle, header, sub-frame and signal layout. It then checks short names, frames shared between
 * channels, and key slots, interleaved with removing frames, signal instances and signals that
 * cannot be used and resetting invalid-value and physical-type flags on each coding. Every error
 * is sent through m_SendMessage with IMPORT_EXPORT_ERROR priority and immediately followed by an
 * InvalidDataException, so the first failure stops the run. Warnings are only sent, and processing
 * goes on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

using torneTec.FlexRayMM.DataManager.InternalData;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using torneTec.FlexRayMM.ProjectManager.Interfaces;

using IElement = torneTec.FlexRayMM.DataManager.Interfaces.IElement;
using IElementSuperUser = torneTec.FlexRayMM.DataManager.InternalData.Interfaces.IElementSuperUser;

namespace torneTec.FlexRayMM.DataManager.ECUNetworkReader
{
    /// <summary>
    /// The Class ECUNetworkFIBEX1_2Importer for reading .XML-files
    /// </summary>
    partial class ECUNetworkFIBEX1_2Importer : ECUNetworkFileReaderWorker
    {
        /// <summary>
        /// Checks the imported network data for consistency.
        /// </summary>
        private void PostChecking()
        {
            #region Check Frames
            // The frame list is taken before any removal further down, so the frame checks see
            // every imported frame, including ones later removed for content type or endianness.
            IList<IElementSuperUser> frameList = m_ECUNetworkData.GetElements(EElementType.ECUFrame);

            // Check, if mapping element exists
            if (m_ECUNetworkData.GetElements(EElementType.Channel)[0].GetChilds(EElementType.CommunicationController).Count == 0)
            {
                // Only the first channel returned is inspected; a model with no
                // CommunicationController under that channel is rejected before any timing values
                // are read.
                m_SendMessage((MessageIDList)813, MessagePriority.IMPORT_EXPORT_ERROR, this, null);
                throw new InvalidDataException();
            }

            //Check, if at least 2 cluster exist
            if (m_ECUNetworkData.GetElements(EElementType.Cluster).Count < 1)
            {
                // This fails only when no Cluster element exists at all, which guards the index-0
                // access to the root's first cluster just below.
                m_SendMessage((MessageIDList)812, MessagePriority.IMPORT_EXPORT_ERROR, this, null);
                throw new InvalidDataException();
            }

            // Check cycle length
            IElement topology = m_ECUNetworkData.GetRootElement().GetChilds(EElementType.Cluster)[0];
            // All timing parameters come from the root element's first Cluster child; any further
            // clusters are not timing-checked here.
            double gdMacrotick = Convert.ToDouble(topology.GetParameter("gdMacrotick").Value, formatProvider);
            // These are unboxing casts, so each parameter's stored value must be exactly a uint or
            // an InvalidCastException is thrown.
            uint gdStaticSlot = (uint)topology.GetParameter("gdStaticSlot").Value;
            uint gNumberOfStaticSlots = (uint)topology.GetParameter("gNumberOfStaticSlots").Value;
            // The slot count and slot length are multiplied as uint first, then scaled by the
            // macrotick; for example 10 slots of 20 macroticks at 1.0 gives 200.
            double static_segment_length = Convert.ToDouble(gNumberOfStaticSlots * gdStaticSlot * gdMacrotick, formatProvider);
            uint gdMinislot = (uint)topology.GetParameter("gdMinislot").Value;
            uint gNumberOfMiniSlots = (uint)topology.GetParameter("gNumberOfMinislots").Value;
            double dynamic_segment_length = Convert.ToDouble(gNumberOfMiniSlots * gdMinislot * gdMacrotick, formatProvider);
            double NIT_segment_length = Convert.ToDouble((uint)topology.GetParameter("gdNIT").Value * gdMacrotick, formatProvider);
            double SW_length = Convert.ToDouble((uint)topology.GetParameter("gdSymbolWindow").Value * gdMacrotick, formatProvider);
            double gdCycle = (double)topology.GetParameter("gdCycle").Value;
            uint gdActionPointOffset = (uint)topology.GetParameter("gdActionPointOffset").Value;
            uint gdMinislotActionPointOffset = (uint)topology.GetParameter("gdMinislotActionPointOffset").Value;
            // The action-point difference only counts when a dynamic segment exists and the static
            // offset is the larger one; for example offsets 3 and 2 with minislots present give 1
            // macrotick.
            uint offset_difference = 0;
            if ((gNumberOfMiniSlots > 0) && (gdActionPointOffset > gdMinislotActionPointOffset))
                offset_difference = gdActionPointOffset - gdMinislotActionPointOffset;
            // The cycle must equal static + dynamic + NIT + symbol window + offset difference. For
            // example, 200 + 100 (20 minislots of 5) + 50 + 10 + 1 = 361, so gdCycle must be 361.
            // Converting each double to decimal rounds it to 15 significant digits, so tiny binary
            // rounding differences do not break the equality.
            if (Convert.ToDecimal(gdCycle) != Convert.ToDecimal(static_segment_length) + Convert.ToDecimal(dynamic_segment_length) + Convert.ToDecimal(NIT_segment_length) + Convert.ToDecimal(SW_length) + Convert.ToDecimal(offset_difference * gdMacrotick))
            {
                m_SendMessage((MessageIDList)835, MessagePriority.IMPORT_EXPORT_ERROR, this, null);
                throw new InvalidDataException();
            }

            // Check Frame Length, slotId unique, cycle repetition
            for (int frameListIndex = 0; frameListIndex < frameList.Count; frameListIndex++)
            {
                // Every frame must have at least one ECUAbsolutelyScheduledTiming child; only the
                // first one is used for the cycle values.
                int CycleRepetition = Convert.ToInt32(frameList[frameListIndex].GetChilds(EElementType.ECUAbsolutelyScheduledTiming)[0].GetParameter("CycleRepetition").Value, formatProvider);
                int BaseCycle = Convert.ToInt32(frameList[frameListIndex].GetChilds(EElementType.ECUAbsolutelyScheduledTiming)[0].GetParameter("BaseCycle").Value, formatProvider);
                int SlotId = Convert.ToInt32(frameList[frameListIndex].GetParameter("SlotId").Value, formatProvider);
                uint payloadLength = Convert.ToUInt32(frameList[frameListIndex].GetParameter("PayloadLength").Value, formatProvider);
                EFrameTriggeringType frameTriggeringType = (EFrameTriggeringType)frameList[frameListIndex].GetParameter("FrameTriggeringType").Value;

                // The repetition must be a power of two from 1 to 64, so a value such as 3, 0 or
                // 128 is rejected with message 831.
                if (CycleRepetition != 1 && CycleRepetition != 2 && CycleRepetition != 4 && CycleRepetition != 8 && CycleRepetition != 16 && CycleRepetition != 32 && CycleRepetition != 64)
                {
                    m_SendMessage((MessageIDList)831, MessagePriority.IMPORT_EXPORT_ERROR, this, frameList[frameListIndex].Id.ToString());
                    throw new InvalidDataException();
                }
                // The base cycle must lie below the repetition; with repetition 4 only base cycles
                // 0 to 3 pass, and the same message 831 is used as for a bad repetition.
                if (BaseCycle >= CycleRepetition)
                {
                    m_SendMessage((MessageIDList)831, MessagePriority.IMPORT_EXPORT_ERROR, this, frameList[frameListIndex].Id.ToString());
                    throw new InvalidDataException();
                }
                // Each unordered pair of frames is compared once by starting the inner index after
                // the outer one.
                for (int frameList2index = frameListIndex + 1; frameList2index < frameList.Count; frameList2index++)
                {
                    if (SlotId == Convert.ToInt32(frameList[frameList2index].GetParameter("SlotId").Value, formatProvider))
                    {
                        int CycleRepetition1 = Convert.ToInt32(frameList[frameListIndex].GetChilds(EElementType.ECUAbsolutelyScheduledTiming)[0].GetParameter("CycleRepetition").Value, formatProvider);
                        int BaseCycle1 = Convert.ToInt32(frameList[frameListIndex].GetChilds(EElementType.ECUAbsolutelyScheduledTiming)[0].GetParameter("BaseCycle").Value, formatProvider);
                        int CycleRepetition2 = Convert.ToInt32(frameList[frameList2index].GetChilds(EElementType.ECUAbsolutelyScheduledTiming)[0].GetParameter("CycleRepetition").Value, formatProvider);
                        int BaseCycle2 = Convert.ToInt32(frameList[frameList2index].GetChilds(EElementType.ECUAbsolutelyScheduledTiming)[0].GetParameter("BaseCycle").Value, formatProvider);
                        int cycleMultiplicatorTimes;
                        // Two frames on one slot collide when their base cycles differ by a
                        // multiple of the smaller repetition. For example, repetitions 4 and 8
                        // with base cycles 1 and 5 give |1-5| % 4 = 0, a collision, since both
                        // send in cycle 5. Base cycles 1 and 2 give 1, which is allowed.
                        if (CycleRepetition1 > CycleRepetition2)
                            cycleMultiplicatorTimes = Math.Abs(BaseCycle1 - BaseCycle2) % CycleRepetition2;
                        else
                            cycleMultiplicatorTimes = Math.Abs(BaseCycle1 - BaseCycle2) % CycleRepetition1;
                        if (cycleMultiplicatorTimes == 0)
                        {
                            // Both frame ids are passed so the message names the colliding pair.
                            m_SendMessage((MessageIDList)823, MessagePriority.IMPORT_EXPORT_ERROR, this, frameList[frameListIndex].Id.ToString(), frameList[frameList2index].Id.ToString());
                            throw new InvalidDataException();
                        }
                    }
                }
                // Static frames must use slots 1 to gNumberOfStaticSlots. For any other triggering
                // type only the upper bound, static plus minislot count, is checked.
                if (frameTriggeringType == EFrameTriggeringType.Static)
                {
                    if (SlotId > gNumberOfStaticSlots || SlotId < 1)
                    {
                        m_SendMessage((MessageIDList)834, MessagePriority.IMPORT_EXPORT_ERROR, this, frameList[frameListIndex].Id.ToString());
                        throw new InvalidDataException();
                    }
                }
                else
                {
                    if (SlotId > (gNumberOfStaticSlots + gNumberOfMiniSlots))
                    {
                        m_SendMessage((MessageIDList)834, MessagePriority.IMPORT_EXPORT_ERROR, this, frameList[frameListIndex].Id.ToString());
                        throw new InvalidDataException();
                    }
                }
                
                // Check header
                IList<IElement> headerList = frameList[frameListIndex].GetChilds(EElementType.ECUFrameMultiplexer);
                // Only the first ECUFrameMultiplexer child of a frame is checked, together with
                // the sub-frames and signal instances under it.
                if (headerList.Count > 0)
                {
                    uint pduLength = Convert.ToUInt32(headerList[0].GetParameter("Length").Value, formatProvider);

                    // A header longer than 32 bits is rejected with message 858; this message
                    // receives the frame id itself rather than its string form.
                    if (pduLength > 32)
                    {
                        m_SendMessage((MessageIDList)858, MessagePriority.IMPORT_EXPORT_ERROR, this, frameList[frameListIndex].Id);
                        throw new InvalidDataException();
                    }

                    uint headerBitPos = Convert.ToUInt32(headerList[0].GetParameter("BitPosition").Value, formatProvider);

                    // Lengths and positions are in bits, while the payload length is in bytes.
                    // With an 8-byte payload (64 bits), a header at bit 40 with length 16 ends at
                    // 56 and passes.
                    if (pduLength + headerBitPos > payloadLength * 8)
                    {
                        m_SendMessage((MessageIDList)846, MessagePriority.IMPORT_EXPORT_ERROR, this, frameList[frameListIndex].Id.ToString());
                        throw new InvalidDataException();
                    }

                    IList<IElement> pduInstanceList = headerList[0].GetChilds(EElementType.ECUSubFrame);
                    for (int pduInstanceListIndex = 0; pduInstanceListIndex < pduInstanceList.Count; pduInstanceListIndex++)
                    {
                        uint pduInstLength = Convert.ToUInt32(pduInstanceList[pduInstanceListIndex].GetParameter("Length").Value, formatProvider);
                        uint pduInstBitPos = Convert.ToUInt32(pduInstanceList[pduInstanceListIndex].GetParameter("BitPosition").Value, formatProvider);

                        // Each sub-frame must end inside the payload, using the same
                        // bit-versus-byte rule as the header.
                        if (pduInstLength + pduInstBitPos > payloadLength * 8)
                        {
                            m_SendMessage((MessageIDList)846, MessagePriority.IMPORT_EXPORT_ERROR, this, frameList[frameListIndex].Id.ToString());
                            throw new InvalidDataException();
                        }
                        
                        int switchCode = Convert.ToInt32(pduInstanceList[pduInstanceListIndex].GetParameter("SwitchCode").Value, formatProvider);
                        // Switch codes must be unique among the sub-frames of one header; the
                        // first duplicate pair fails with message 827.
                        for (int pduInstanceList2index = pduInstanceListIndex + 1; pduInstanceList2index < pduInstanceList.Count; pduInstanceList2index++)
                        {
                            if (switchCode == Convert.ToInt32(pduInstanceList[pduInstanceList2index].GetParameter("SwitchCode").Value, formatProvider))
                            {
                                m_SendMessage((MessageIDList)827, MessagePriority.IMPORT_EXPORT_ERROR, this, frameList[frameListIndex].Id.ToString());
                                throw new InvalidDataException();
                            }
                        }
                        
                        IList<IElement> signalInstanceList = pduInstanceList[pduInstanceListIndex].GetChilds(EElementType.ECUSignalInstance);
                        for (int SignalInstanceListIndex = 0; SignalInstanceListIndex < signalInstanceList.Count; SignalInstanceListIndex++)
                        {
                            // A signal instance's bit length comes from the first ECUCoding of its
                            // first parent ECUSignal, so an instance without a parent signal or a
                            // coding cannot be checked.
                            uint SigLength = Convert.ToUInt32(signalInstanceList[SignalInstanceListIndex].GetParents(EElementType.ECUSignal)[0].GetChilds(EElementType.ECUCoding)[0].GetParameter("CodedBitLength").Value, formatProvider);
                            uint signalBitPos = Convert.ToUInt32(signalInstanceList[SignalInstanceListIndex].GetParameter("BitPosition").Value, formatProvider);
                            
                            // Together with the next check, this keeps each signal inside its
                            // sub-frame's bit range. For a sub-frame at bit 16 with length 16, a
                            // signal may start at bit 16 or later and must end by bit 32.
                            if (signalBitPos < pduInstBitPos)
                            {
                                m_SendMessage((MessageIDList)847, MessagePriority.IMPORT_EXPORT_ERROR, this, frameList[frameListIndex].Id.ToString());
                                throw new InvalidDataException();
                            }
                            if (SigLength + signalBitPos > pduInstLength + pduInstBitPos)
                            {
                                m_SendMessage((MessageIDList)847, MessagePriority.IMPORT_EXPORT_ERROR, this, frameList[frameListIndex].Id.ToString());
                                throw new InvalidDataException();
                            }

                            for (int SignalInstanceList2index = SignalInstanceListIndex + 1; SignalInstanceList2index < signalInstanceList.Count; SignalInstanceList2index++)
                            {
                                // Signals within one sub-frame must not overlap pairwise as judged
                                // by CompareSignalsOverlaping; this is checked per sub-frame, not
                                // across sub-frames.
                                if (CompareSignalsOverlaping((signalInstanceList[SignalInstanceListIndex] as IElementSuperUser), (signalInstanceList[SignalInstanceList2index] as IElementSuperUser)))
                                {
                                    m_SendMessage((MessageIDList)816, MessagePriority.IMPORT_EXPORT_ERROR, this, frameList[frameListIndex].Id.ToString());
                                    throw new InvalidDataException();
                                }
                            }
                        }
                    }
                }
                
                // Check Signals within Frame
                IList<IElement> signalInstanceListInFrame = frameList[frameListIndex].GetChilds(EElementType.ECUSignalInstance);
                // These are the signal instances placed directly under the frame; each must end
                // within the payload bits.
                for (int signalInstanceListInFrameIndex = 0; signalInstanceListInFrameIndex < signalInstanceListInFrame.Count; signalInstanceListInFrameIndex++)
                {
                    uint length = Convert.ToUInt32(signalInstanceListInFrame[signalInstanceListInFrameIndex].GetParents(EElementType.ECUSignal)[0].GetChilds(EElementType.ECUCoding)[0].GetParameter("CodedBitLength").Value, formatProvider);
                    uint signalInstBitPos = Convert.ToUInt32(signalInstanceListInFrame[signalInstanceListInFrameIndex].GetParameter("BitPosition").Value, formatProvider);
                    if (length + signalInstBitPos > payloadLength * 8)
                    {
                        m_SendMessage((MessageIDList)846, MessagePriority.IMPORT_EXPORT_ERROR, this, frameList[frameListIndex].Id.ToString());
                        throw new InvalidDataException();
                    }
                    for (int signalBitPosInFrameIndex = signalInstanceListInFrameIndex + 1; signalBitPosInFrameIndex < signalInstanceListInFrame.Count; signalBitPosInFrameIndex++)
                    {                        
                        // A pair is compared only when the later instance has no ECUSubFrame
                        // parent.
                        if (signalInstanceListInFrame[signalBitPosInFrameIndex].GetParents(EElementType.ECUSubFrame).Count == 0 &&
                            CompareSignalsOverlaping((signalInstanceListInFrame[signalBitPosInFrameIndex] as IElementSuperUser), (signalInstanceListInFrame[signalInstanceListInFrameIndex] as IElementSuperUser)))
                        {
                            m_SendMessage((MessageIDList)816, MessagePriority.IMPORT_EXPORT_ERROR, this, frameList[frameListIndex].Id.ToString());
                            throw new InvalidDataException();
                        }
                    }
                    IList<IElement> signalHeaderList = frameList[frameListIndex].GetChilds(EElementType.ECUFrameMultiplexer);
                    if (signalHeaderList.Count != 0)
                    {
                        // Every direct signal instance is also compared against the frame's first
                        // header, so no signal may cover the multiplexer's bits.
                        if (CompareSignalsOverlaping((signalInstanceListInFrame[signalInstanceListInFrameIndex] as IElementSuperUser),
                            (signalHeaderList[0] as IElementSuperUser)))
                        {
                            m_SendMessage((MessageIDList)816, MessagePriority.IMPORT_EXPORT_ERROR, this, frameList[frameListIndex].Id.ToString());
                            throw new InvalidDataException();
                        }
                    }
                }
            }
            #endregion

            #region Check ShortName uniqueness
            // Despite the variable name, this list holds the ECUSignal elements. Their short names
            // must be unique under case-sensitive ordinal comparison, and the first duplicate
            // fails with message 800 carrying no element id.
            IList<IElementSuperUser> swClusterList = m_ECUNetworkData.GetElements(EElementType.ECUSignal);
            for (int swClusterListIndex = 0; swClusterListIndex < swClusterList.Count; swClusterListIndex++)
            {
                string FibexElementShortName = ((IElement)swClusterList[swClusterListIndex]).ShortName;
                for (int swClusterList2index = swClusterListIndex + 1; swClusterList2index < swClusterList.Count; swClusterList2index++)
                {
                    string FibexElementShortName2 = ((IElement)swClusterList[swClusterList2index]).ShortName;
                    if (FibexElementShortName.Equals(FibexElementShortName2))
                    {
                        m_SendMessage((MessageIDList)800, MessagePriority.IMPORT_EXPORT_ERROR, this, null);
                        throw new InvalidDataException();
                    }
                }
            }

            // Cluster short names are checked pairwise the same way, with the same message 800.
            IList<IElementSuperUser> clusterList = m_ECUNetworkData.GetElements(EElementType.Cluster);
            for (int clusterListIndex = 0; clusterListIndex < clusterList.Count; clusterListIndex++)
            {
                string clusterShortName = ((IElement)clusterList[clusterListIndex]).ShortName;
                for (int clusterList2index = clusterListIndex + 1; clusterList2index < clusterList.Count; clusterList2index++)
                {
                    string clusterShortName2 = ((IElement)clusterList[clusterList2index]).ShortName;
                    if (clusterShortName.Equals(clusterShortName2))
                    {
                        m_SendMessage((MessageIDList)800, MessagePriority.IMPORT_EXPORT_ERROR, this, null);
                        throw new InvalidDataException();
                    }
                }

                // Within one cluster, a frame may belong to only one channel. Because == on an
                // interface type compares references, the same frame object listed under two
                // channels fails with message 849.
                IList<IElement> channelList = clusterList[clusterListIndex].GetChilds(EElementType.Channel);
                for (int channelListIndex = 0; channelListIndex < channelList.Count; channelListIndex++)
                {
                    foreach (IElement frame in channelList[channelListIndex].GetChilds(EElementType.ECUFrame))
                    {
                        for (int channelList2Index = channelListIndex + 1; channelList2Index < channelList.Count; channelList2Index++)
                        {
                            foreach (IElement frame2 in channelList[channelList2Index].GetChilds(EElementType.ECUFrame))
                            {
                                if (frame == frame2)
                                {
                                    m_SendMessage((MessageIDList)849, MessagePriority.IMPORT_EXPORT_ERROR, this, frame.Id.ToString());
                                    throw new InvalidDataException();
                                }
                            }
                        }
                    }
                }
            }
            #endregion
            
            #region Correct FrameContentType and Endianess for Frames and SignalInstances
            // From here on, the model is modified rather than rejected; each removal is announced
            // with a warning and the loop continues.
            foreach (IElement frame in m_ECUNetworkData.GetElements(EElementType.ECUFrame))
            {
                //check if framecontenttype is PDU:
                if ((EFrameContentType)frame.GetParameter("FrameContentType").Value == EFrameContentType.PDU)
                {
                    //PduR does not support multiplexer frames
                    m_SendMessage((MessageIDList)851, MessagePriority.WARNING, this, frame.Id.ToString());
                    // A frame with PDU content is removed, but the endianness and signal-instance
                    // handling below still run for that same frame object.
                    RemoveFrame(frame);
                }

                // Despite the names, a Big-endian header sets signalInstanceChildLongFirst
                // (message 862), and a Big-endian sub-frame under a non-Big header sets
                // headerChildLongFirst (message 863).
                bool headerChildLongFirst = false;
                bool signalInstanceChildLongFirst = false;
                foreach (IElement header in frame.GetChilds(EElementType.ECUFrameMultiplexer))
                {
                    //if header has Representation "LongFirst" -->  PduR does not support "LongFirst" representations -->  remove frame
                    if ((EEndianessType)header.GetParameter("Endianess").Value == EEndianessType.Big)
                        signalInstanceChildLongFirst = true;
                    // if one if its children has "LongFirst" representations -->  PduR does not support "LongFirst" representations -->  remove frame
                    else
                    {
                        // Sub-frames are only inspected when their header is not Big-endian, since
                        // a Big header already condemns the frame.
                        foreach (IElement pduInstance in header.GetChilds(EElementType.ECUSubFrame))
                        {
                            //if one of header children has Representation "LongFirst" -->  PduR does not support "LongFirst" representations -->  remove frame
                            if ((EEndianessType)pduInstance.GetParameter("Endianess").Value == EEndianessType.Big)
                                headerChildLongFirst = true;
                        }
                    }
                }
                // The else-if ensures a frame is removed and reported at most once here, with the
                // header case taking precedence.
                if (signalInstanceChildLongFirst)
                {
                    m_SendMessage((MessageIDList)862, MessagePriority.WARNING, this, frame.Id);
                    RemoveFrame(frame);
                }
                else if (headerChildLongFirst)
                {
                    m_SendMessage((MessageIDList)863, MessagePriority.WARNING, this, frame.Id);
                    RemoveFrame(frame);
                }

                //if one of frame's children has Representation "LongFirst" --> only remove signal
                IElement[] signalInstances = new IElement[frame.GetChilds(EElementType.ECUSignalInstance).Count];
                // The child instances are copied into an array first so that RemoveSignalInstance
                // can change the frame's child list without affecting the sequence being
                // enumerated.
                frame.GetChilds(EElementType.ECUSignalInstance).CopyTo(signalInstances, 0);
                foreach (IElement signalInstance in signalInstances)
                {
                    // Only the Big-endian instance is removed, with message 861 naming both
                    // instance and frame, while the frame itself is kept.
                    if ((EEndianessType)signalInstance.GetParameter("Endianess").Value == EEndianessType.Big)
                    {
                        m_SendMessage((MessageIDList)861, MessagePriority.WARNING, this, signalInstance.Id, frame.Id);
                        RemoveSignalInstance(signalInstance);
                    }

                }
            }
            #endregion
            
            #region Remove signals with bytefield coded type
            // Signals whose first coding has ByteField as coded data type are removed silently,
            // without any message.
            foreach (IElementSuperUser signal in m_ECUNetworkData.GetElements(EElementType.ECUSignal))
            {
                if ((EDataTypes)signal.GetChilds(EElementType.ECUCoding)[0].GetParameter("CodedDataType").Value == EDataTypes.ByteField)
                    RemoveSignal((IElement)signal);
            }
            #endregion

            #region InvalidValueCorrectness-checking
            // The loop variable is named signal, but it iterates ECUCoding elements. Its parents
            // of type ECUSignal are used only to name each warning.
            foreach (IElementSuperUser signal in m_ECUNetworkData.GetElements(EElementType.ECUCoding))
            {
                EDataTypes signalCodedDataType = (EDataTypes)signal.GetParameter("CodedDataType").Value;

                // When InvalidValueCorrectness is true, the first matching source decides the
                // coded invalid value: the coded value, then the physical value by conversion
                // type. Any failure clears the flag and sends one warning per parent signal.
                if ((bool)signal.GetParameter("InvalidValueCorrectness").Value == true)
                {
                    uint signalBitLength = Convert.ToUInt32(signal.GetParameter("CodedBitLength").Value, formatProvider);

                    // if codedDataType == A_BYTEFIELD --> error
                    if (signalCodedDataType == EDataTypes.ByteField)
                    {
                        // A ByteField coding cannot carry an invalid value, so the flag is cleared
                        // and message 860 is sent once per parent signal.
                        signal.GetParameter("InvalidValueCorrectness").Value = false;
                        foreach (IElement signalInstance in signal.GetParents(EElementType.ECUSignal))
                            m_SendMessage((MessageIDList)860, MessagePriority.WARNING, this, ((IElement)signal).Id, signalInstance.ShortName);
                    }
                    else if (signal.GetParameter("CodedInvalidValue").Value != null)
                    {
                        //try to convert m_CodedInvalidValue from string to uint
                        if (CheckValueCorrectness(signal.GetParameter("CodedInvalidValue").Value.ToString(), signalCodedDataType, signalBitLength) == null)
                        {
                            //if convert failed, the invalid value is not usable
                            signal.GetParameter("InvalidValueCorrectness").Value = (false);
                            // CheckValueCorrectness returning null means the coded invalid value
                            // does not fit the coded type and bit length. On success, its string
                            // is stored as CalculatedCodedInvalidValue.
                            foreach (IElement signalInstance in signal.GetParents(EElementType.ECUSignal))
                                m_SendMessage((MessageIDList)843, MessagePriority.WARNING, this, signal.Id, signalInstance.ShortName);
                        }
                        else
                            signal.GetParameter("CalculatedCodedInvalidValue").Value = signal.GetParameter("CodedInvalidValue").Value.ToString();
                    }
                    else if (signal.GetParameter("CodedToPhysConversionType").Value != null)
                    {
                        ECodedToPhysConversionType convType = (ECodedToPhysConversionType)signal.GetParameter("CodedToPhysConversionType").Value;

                        // For Identical and TextTable conversions, the physical invalid value is
                        // taken as the coded value unchanged and validated against the coded type
                        // and bit length.
                        if (convType == ECodedToPhysConversionType.Identical || convType == ECodedToPhysConversionType.TextTable)
                        {
                            //try to convert m_physInvalidValue from string to uint
                            if (CheckValueCorrectness(signal.GetParameter("PhysInvalidValue").Value.ToString(), signalCodedDataType, signalBitLength) == null)
                            {
                                //if convert failed, the invalid value is not usable
                                signal.GetParameter("InvalidValueCorrectness").Value = (false);
                                foreach (IElement signalInstance in signal.GetParents(EElementType.ECUSignal))
                                    m_SendMessage((MessageIDList)843, MessagePriority.WARNING, this, signal.Id, signalInstance.ShortName);
                            }
                            else
                                signal.GetParameter("CalculatedCodedInvalidValue").Value = signal.GetParameter("PhysInvalidValue").Value.ToString();
                        }
                        else if (convType == ECodedToPhysConversionType.Linear)
                        {
                            //Check, if its possible to calculate codedInvalidValue from physInvalidValue

                            bool convertFailed = false;

                            // A Linear conversion needs both N0 and N1 before the coded value can
                            // be derived from the physical one.
                            if (signal.GetParameter("N0").Value == null || signal.GetParameter("N1").Value == null)
                            {
                                // no N0-, N1- values found
                                convertFailed = true;
                            }
                            else
                            {
                                object newCodedInvalidValueString = CalculateCodedInvalidValueFromPhysicalInvalidValue((IElement)signal);
                                if (newCodedInvalidValueString == null)
                                {
                                    //converting failed
                                    convertFailed = true;
                                }
                                else
                                {
                                    // The derived coded value must itself fit the coded type and
                                    // bit length before it is stored as
                                    // CalculatedCodedInvalidValue.
                                    if (CheckValueCorrectness((newCodedInvalidValueString).ToString(), signalCodedDataType, signalBitLength) == null)
                                    {
                                        //try to convert newCodedInvalidValueString into uint failed 
                                        convertFailed = true;
                                    }
                                    else
                                        // if conversion was successfull, set m_calculatedCodedInvalidValue
                                        signal.GetParameter("CalculatedCodedInvalidValue").Value = newCodedInvalidValueString;
                                }
                            }
                            // The three Linear failure paths (missing factors, failed derivation,
                            // value out of range) share this single flag reset and message 843.
                            if (convertFailed)
                            {
                                // if conversion was not successfull --> invalid value is not usable
                                signal.GetParameter("InvalidValueCorrectness").Value = false;

                                foreach (IElement signalInstance in signal.GetParents(EElementType.ECUSignal))
                                    m_SendMessage((MessageIDList)843, MessagePriority.WARNING, this, signal.Id, signalInstance.ShortName);
                            }
                        }
                        else
                        {
                            //Unknown ECodedToPhysConversionType --> invalid value is not usable
                            signal.GetParameter("InvalidValueCorrectness").Value = false;

                            foreach (IElement signalInstance in signal.GetParents(EElementType.ECUSignal))
                                m_SendMessage((MessageIDList)860, MessagePriority.WARNING, this, signal.Id, signalInstance.ShortName);
                        }
                    }
                    else
                    {
                        signal.GetParameter("InvalidValueCorrectness").Value = false;

                        foreach (IElement signalInstance in signal.GetParents(EElementType.ECUSignal))
                            m_SendMessage((MessageIDList)843, MessagePriority.WARNING, this, signal.Id, signalInstance.ShortName);
                    }

                    // When both a coded and a physical invalid value exist and the flag is still
                    // true, the coded branch above passed, so calculatedValue2 below is non-null.
                    // The value derived from the physical side must then agree with the coded one.
                    if ((bool)signal.GetParameter("InvalidValueCorrectness").Value == true
                            && signal.GetParameter("PhysInvalidValue").Value != null
                            && signal.GetParameter("CodedInvalidValue").Value != null)
                    {
                        object calculatedValue = CalculateCodedInvalidValueFromPhysicalInvalidValue((IElement)signal);
                        object calculatedValue2 = CheckValueCorrectness(signal.GetParameter("CodedInvalidValue").Value.ToString(), signalCodedDataType, signalBitLength);
                        if (calculatedValue == null)
                        {
                            signal.GetParameter("InvalidValueCorrectness").Value = false;

                            signal.GetParameter("CalculatedCodedInvalidValue").Value = null;

                            foreach (IElement signalInstance in signal.GetParents(EElementType.ECUSignal))
                                m_SendMessage((MessageIDList)843, MessagePriority.WARNING, this, signal.Id, signalInstance.ShortName);
                        }
                        else
                        {
                            // The two values are compared as strings; a mismatch such as "255"
                            // against "254" clears the flag, drops CalculatedCodedInvalidValue and
                            // sends message 843.
                            if (calculatedValue.ToString() != calculatedValue2.ToString())
                            {
                                signal.GetParameter("InvalidValueCorrectness").Value = false;

                                signal.GetParameter("CalculatedCodedInvalidValue").Value = null;

                                foreach (IElement signalInstance in signal.GetParents(EElementType.ECUSignal))
                                    m_SendMessage((MessageIDList)843, MessagePriority.WARNING, this, signal.Id, signalInstance.ShortName);
                            }
                        }
                    }
                }

                //=========usable signal's physical data type============    
                signal.GetParameter("IsPhysicalDataTypeUsable").Value = false;
                // IsPhysicalDataTypeUsable was reset to false just above and is only set back to
                // true by the Identical or Linear rules below; every other conversion type or a
                // missing type leaves it false.
                if (signal.GetParameter("PhysicalDataType").Value != null)
                {
                    EDataTypes physicalDataType = (EDataTypes)signal.GetParameter("PhysicalDataType").Value;

                    if (signal.GetParameter("CodedToPhysConversionType").Value != null)
                    {
                        ECodedToPhysConversionType convType = (ECodedToPhysConversionType)signal.GetParameter("CodedToPhysConversionType").Value;

                        if (convType == ECodedToPhysConversionType.Identical || convType == ECodedToPhysConversionType.Linear)
                        {
                            if (convType == ECodedToPhysConversionType.Identical)
                            {
                                // For Identical conversion, both sides must come from the listed
                                // numeric set (Float, Double, SInt8/16/32/64, UInt16, UInt32) or
                                // both from the four string types. A mix such as UInt16 to
                                // AsciiString stays unusable.
                                bool numericDataTypes = false;
                                switch (physicalDataType)
                                {
                                    case EDataTypes.Float:
                                    case EDataTypes.Double:
                                    case EDataTypes.SInt32:
                                    case EDataTypes.SInt16:
                                    case EDataTypes.SInt64:
                                    case EDataTypes.SInt8:
                                    case EDataTypes.UInt32:
                                    case EDataTypes.UInt16:
                                        switch (signalCodedDataType)
                                        {
                                            case EDataTypes.Float:
                                            case EDataTypes.Double:
                                            case EDataTypes.SInt32:
                                            case EDataTypes.SInt16:
                                            case EDataTypes.SInt64:
                                            case EDataTypes.SInt8:
                                            case EDataTypes.UInt32:
                                            case EDataTypes.UInt16:
                                                numericDataTypes = true;
                                                break;
                                        }
                                        break;
                                }
                                if (numericDataTypes)
                                {
                                    signal.GetParameter("IsPhysicalDataTypeUsable").Value = true;
                                }
                                else if ((physicalDataType == EDataTypes.AsciiString ||
                                       physicalDataType == EDataTypes.Unicode2String ||
                                       physicalDataType == EDataTypes.Utf8String ||
                                       physicalDataType == EDataTypes.UnicodeString)
                                        && (signalCodedDataType == EDataTypes.AsciiString ||
                                       signalCodedDataType == EDataTypes.Unicode2String ||
                                       signalCodedDataType == EDataTypes.Utf8String ||
                                       signalCodedDataType == EDataTypes.UnicodeString))
                                { signal.GetParameter("IsPhysicalDataTypeUsable").Value = true; }
                            }
                            else
                            {
                                // For Linear conversion, both sides must come from the same
                                // numeric set, and N0 and N1 must both parse as floating-point
                                // numbers with formatProvider.
                                switch (physicalDataType)
                                {
                                    case EDataTypes.Float:
                                    case EDataTypes.Double:
                                    case EDataTypes.SInt32:
                                    case EDataTypes.SInt16:
                                    case EDataTypes.SInt64:
                                    case EDataTypes.SInt8:
                                    case EDataTypes.UInt32:
                                    case EDataTypes.UInt16:
                                        switch (signalCodedDataType)
                                        {
                                            case EDataTypes.Float:
                                            case EDataTypes.Double:
                                            case EDataTypes.SInt32:
                                            case EDataTypes.SInt16:
                                            case EDataTypes.SInt64:
                                            case EDataTypes.SInt8:
                                            case EDataTypes.UInt32:
                                            case EDataTypes.UInt16:
                                                double n0;
                                                double n1;
                                                if (signal.GetParameter("N0").Value != null && signal.GetParameter("N1").Value != null)
                                                {
                                                    if (Double.TryParse(signal.GetParameter("N0").Value.ToString(), NumberStyles.Float, formatProvider, out n0)
                                                        && Double.TryParse(signal.GetParameter("N1").Value.ToString(), NumberStyles.Float, formatProvider, out n1))
                                                    {
                                                        //n1 cannot be 0
                                                        if (!n1.Equals(0))
                                                        {
                                                            signal.GetParameter("IsPhysicalDataTypeUsable").Value = true;
                                                        }
                                                    }
                                                }
                                                break;
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            #endregion

            #region Check for KeySlot-ID
            // Only controllers that have a pKeySlotId are examined, but the compared controller's
            // ID is converted even when it is null, and a null converts to 0.
            IList<IElementSuperUser> nodes;
            nodes = m_ECUNetworkData.GetElements(EElementType.CommunicationController);
            uint keySlot1 = 0;
            uint keySlot2 = 0;
            for (int NodeCount = 0; NodeCount < nodes.Count; NodeCount++)
            {
                if (nodes[NodeCount].GetParameter("pKeySlotId").Value != null)
                {
                    // The uniqueness check applies only when this controller uses its key slot for
                    // startup or sync, and it only compares against later controllers that do the
                    // same.
                    if (Convert.ToBoolean(nodes[NodeCount].GetParameter("pKeySlotUsedForStartup").Value, formatProvider) ||
                        Convert.ToBoolean(nodes[NodeCount].GetParameter("pKeySlotUsedForSync").Value, formatProvider))
                    {
                        for (int NodeCount2 = NodeCount + 1; NodeCount2 < nodes.Count; NodeCount2++)
                        {
                            if ((Convert.ToBoolean(nodes[NodeCount2].GetParameter("pKeySlotUsedForStartup").Value, formatProvider) ||
                                Convert.ToBoolean(nodes[NodeCount2].GetParameter("pKeySlotUsedForSync").Value, formatProvider)))
                            {
                                keySlot1 = Convert.ToUInt32(nodes[NodeCount].GetParameter("pKeySlotId").Value, formatProvider);
                                keySlot2 = Convert.ToUInt32(nodes[NodeCount2].GetParameter("pKeySlotId").Value, formatProvider);
                                // Two such controllers sharing a key slot ID abort the import with
                                // message 825 naming both.
                                if (keySlot1 == keySlot2)
                                {
                                    m_SendMessage((MessageIDList)825, MessagePriority.IMPORT_EXPORT_ERROR, this, nodes[NodeCount].Id.ToString(), nodes[NodeCount2].Id.ToString());
                                    throw new InvalidDataException();
                                }
                            }
                        }
                    }
                    // A key slot that no frame under the controller's OutPort children uses
                    // produces only warning 844 and does not stop the import.
                    bool match = false;
                    foreach (IElement plMessage in nodes[NodeCount].GetChilds(EElementType.OutPort))
                    {
                        foreach (IElement plFrame in plMessage.GetChilds(EElementType.ECUFrame))
                        {
                            // The frame's SlotId is converted with a null format provider, which
                            // means the current culture, while the key slot uses formatProvider.
                            if ((Convert.ToInt32(plFrame.GetParameter("SlotId").Value, null) ==
                                Convert.ToInt32(nodes[NodeCount].GetParameter("pKeySlotId").Value, formatProvider)))
                            {
                                match = true;
                            }
                        }
                    }
                    if (match == false)
                    {
                        m_SendMessage((MessageIDList)844, MessagePriority.WARNING, this, nodes[NodeCount].Id.ToString());
                    }
                }
            }
            #endregion
        }
    }
}
