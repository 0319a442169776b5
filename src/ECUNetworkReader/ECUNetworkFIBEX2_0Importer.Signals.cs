/*
 * Builds the internal network image for FIBEX 2.0 signal instances and frame timing.
 * ExploreSignalInstances checks that a signal instance belongs to the given frame and creates the
 * referenced signal and coding elements once. It then computes the instance's absolute bit
 * position and, when a subframe is referenced, links the instance under a multiplexed subframe
 * triggering. Elements are looked up or created by ID in m_ECUNetworkData, and XML definitions
 * come from SignalDictionary, CodingDictionary and SubFramesDictionary, so those lookups must be
 * filled before these methods run. ExploreTriggeringTiming classifies a triggering by its slot and
 * its cyclic and debounce timings, and uses ExploreTimingValueAndTolerance and ParseDuration to
 * store durations in seconds. Errors are sent as numbered messages through m_SendMessage and then
 * raise InvalidDataException, while warnings only report.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using System.Globalization;


namespace torneTec.FlexRayMM.DataManager.ECUNetworkReader
{
    /// <summary>
    /// This class is used to import an FIBEX 2.0 file.
    /// </summary>
    internal partial class ECUNetworkFIBEX2_0Importer : ECUNetworkFileReaderWorker
    {
        #region "FibexImporter specific private functions"

        /// <summary>
        /// Inspect the FIBEX file signals and signal instances and create an image in the internal data structure
        /// </summary>
        /// <param name="XmlFrameTriggering">FIBEX frame triggering item</param>
        /// <param name="XmlSignalInstance">Xml Node that must be a valid FIBEX Signal-Instance</param>
        /// <param name="signalInstance">Internal data signal instance element</param>
        /// <param name="frame">Parent Internal  data FIBEX Frame Element</param>
        /// <param name="XmlSignalRef">FIBEX Signal-Instance Signal-Reference item</param>
        /// <param name="XmlSignalGroup">Signal instance is part of a signal group</param>
        /// <param name="XmlPortId">FIBEX port id used in error messages</param>
        private void ExploreSignalInstances(XmlNode XmlFrameTriggering, XmlNode XmlSignalInstance, IElement signalInstance, IElement frame, XmlNode XmlSignalRef, XmlNode XmlSignalGroup, string XmlPortId)
        {
            uint BitPosition;
            uint PositionReferRight = 0;
            uint BitCodedLength;
            uint SignalGroupBitLength = 0;
            EEndianessType SignalInstanceEndianess;

            // Both IDs are trimmed once here and reused as arguments whenever message 877 is sent.
            string FrameTriggeringId = XmlFrameTriggering.Attributes["ID"].InnerText.Trim();
            string SignalInstanceId = XmlSignalInstance.Attributes["ID"].InnerText.Trim();

            // The signal instance's grandparent in the XML must be the frame whose FibexId the
            // caller passed. An instance listed under a different frame is rejected with message
            // 877.
            if (!XmlSignalInstance.ParentNode.ParentNode.Attributes["ID"].Value.Equals(frame.GetParameter("FibexId").Value.ToString()))
            {
                m_SendMessage((MessageIDList)877, MessagePriority.Error, this, FrameTriggeringId, SignalInstanceId, XmlPortId);
                throw new InvalidDataException();
            }
            signalInstance.GetParameter("ShortName").Value = "";

            // The first child of the signal instance is read as its bit position and parsed with
            // formatProvider.
            BitPosition = System.Convert.ToUInt32(XmlSignalInstance.FirstChild.InnerText.Trim(), formatProvider);

            // In a signal group the instance describes the group as a whole: its position and byte
            // order belong to the group. The member signal's own position and byte order come from
            // the ordered-signal entry that holds XmlSignalRef.
            if (XmlSignalGroup != null)
            {
                // An ordered-signal entry whose first child is SEQUENCE-NUMBER is rejected with
                // message 830, because the position is expected in that child.
                if (XmlSignalRef.ParentNode.FirstChild.LocalName == "SEQUENCE-NUMBER")
                {
                    m_SendMessage((MessageIDList)830, MessagePriority.Error, this, frame.GetParameter("FibexId").Value.ToString());
                    throw new InvalidDataException();
                }
                PositionReferRight = BitPosition;

                // The group's total bit length is read from the node three levels above the signal
                // reference. Without BIT-LENGTH the group cannot be placed, and message 1301 names
                // that node.
                if (XmlSignalRef.ParentNode.ParentNode.ParentNode.SelectSingleNode("./ho:BIT-LENGTH", m_XmlNamespaceManager) != null)
                {
                    SignalGroupBitLength = System.Convert.ToUInt32(XmlSignalRef.ParentNode.ParentNode.ParentNode.SelectSingleNode("./ho:BIT-LENGTH", m_XmlNamespaceManager).InnerText.Trim());
                }
                else
                {
                    m_SendMessage((MessageIDList)1301, MessagePriority.Error, this, XmlSignalRef.ParentNode.ParentNode.ParentNode.Attributes["ID"].Value.Trim());
                    throw new InvalidDataException();
                }

                // Text 'true' or '1' in the second child means big endian; any other text,
                // including 'false' or '0', gives little endian. The same rule is used for the
                // ordered signal and for ungrouped instances.
                if (XmlSignalInstance.FirstChild.NextSibling.InnerText.Trim() == "true" || XmlSignalInstance.FirstChild.NextSibling.InnerText.Trim() == "1")
                {
                    SignalInstanceEndianess = EEndianessType.BigEndian;
                }
                else
                {
                    SignalInstanceEndianess = EEndianessType.LittleEndian;
                }

                StringBld.Length = 0;
                StringBld.Append("./fx:ORDERED-SIGNALS/fx:ORDERED-SIGNAL/fx:SIGNAL-REF[normalize-space(@ID-REF) = '");
                StringBld.Append(XmlSignalRef.Attributes["ID-REF"].Value);
                StringBld.Append("']");

                // BitPosition now becomes the signal's offset within the group, taken from the
                // ordered-signal entry. CalculateAbsolutePosition later combines it with
                // PositionReferRight and SignalGroupBitLength.
                BitPosition = System.Convert.ToUInt32(XmlSignalRef.ParentNode.FirstChild.InnerText.Trim(), formatProvider);
                if (XmlSignalRef.ParentNode.FirstChild.NextSibling.InnerText.Trim() == "true" || XmlSignalRef.ParentNode.FirstChild.NextSibling.InnerText.Trim() == "1")
                {

                    // In the group case the Endianess parameter records the member signal's byte
                    // order, while the local SignalInstanceEndianess holds the group's.
                    signalInstance.GetParameter("Endianess").Value = EEndianessType.BigEndian;
                }
                else
                {
                    signalInstance.GetParameter("Endianess").Value = EEndianessType.LittleEndian;
                }
            }
            else
            {
                // Without a group, the same byte order is stored in the parameter and kept
                // locally, so the mismatch test further down cannot fail.
                if ((XmlSignalInstance.FirstChild.NextSibling.InnerText.Trim() == "true" || XmlSignalInstance.FirstChild.NextSibling.InnerText.Trim() == "1"))
                {
                    signalInstance.GetParameter("Endianess").Value = EEndianessType.BigEndian;
                    SignalInstanceEndianess = EEndianessType.BigEndian;
                }
                else
                {
                    signalInstance.GetParameter("Endianess").Value = EEndianessType.LittleEndian;
                    SignalInstanceEndianess = EEndianessType.LittleEndian;
                }
            }
            // The SEQUENCE-NUMBER rule also applies to the signal instance itself, and is checked
            // after either branch.
            if (XmlSignalInstance.FirstChild.LocalName == "SEQUENCE-NUMBER")
            {
                m_SendMessage((MessageIDList)830, MessagePriority.Error, this, frame.GetParameter("FibexId").Value.ToString());
                throw new InvalidDataException();
            }
            string SignalId = XmlSignalRef.Attributes["ID-REF"].InnerText.Trim();
            // The signal and its coding are built only the first time a signal ID is met. Later
            // instances of the same signal reuse them and only confirm that the XML definition
            // exists.
            if (!m_ECUNetworkData.ContainsElement(SignalId))
            {
                #region "SIGNAL"
                IElementSuperUser Signal = m_ECUNetworkData.CreateElement(SignalId, EElementType.Signal);
                Signal.GetParameter("FibexId").Value = SignalId;
                XmlNode XmlSignal;
                // Message 824 reports an ID-REF that has no entry in the prepared lookup.
                if (!SignalDictionary.TryGetValue(SignalId, out XmlSignal))
                {
                    m_SendMessage((MessageIDList)824, MessagePriority.Error, this);
                    throw new InvalidDataException();
                }
                ExploreXmlCommonElementDetails(XmlSignal.FirstChild, Signal);
                // A DEFAULT-VALUE that does not parse as a double only raises warning 895 and
                // leaves CodedDefaultValue unset; the import goes on.
                XmlNode XmlDefaultValue = XmlSignal.SelectSingleNode("./fx:DEFAULT-VALUE", m_XmlNamespaceManager);
                if (XmlDefaultValue != null)
                {
                    string CodedValue = XmlDefaultValue.InnerText.Trim();
                    try
                    {
                        double SignalDefaultValue = System.Convert.ToDouble(CodedValue, formatProvider);
                        Signal.GetParameter("CodedDefaultValue").Value = SignalDefaultValue;
                    }
                    catch { m_SendMessage((MessageIDList)895, MessagePriority.Warning, this, Signal.GetParameter("FibexId").Value.ToString()); }
                }

                // Clamp15Off is set only when an extension importer exists, the signal has a
                // MANUFACTURER-EXTENSION, and ParseSignalExtension reports success.
                if (m_FIBEXPlusImporter != null)
                {
                    XmlNode XmlClamp15OffExtension = XmlSignal.SelectSingleNode("./fx:MANUFACTURER-EXTENSION", m_XmlNamespaceManager);
                    string Clamp15Off;
                    if (XmlClamp15OffExtension != null && m_FIBEXPlusImporter.ParseSignalExtension(XmlClamp15OffExtension, out Clamp15Off))
                    {
                        Signal.GetParameter("Clamp15Off").Value = Clamp15Off;
                    }
                }

                #endregion
                #region "CODING"
                // A coding can be shared by several signals, so it is created only if no element
                // with its ID exists yet. The signal is linked to it in either case.
                string CodingId = XmlSignal.SelectSingleNode("./fx:CODING-REF/@ID-REF", m_XmlNamespaceManager).InnerText.Trim();
                XmlNode XmlCoding;
                if (!CodingDictionary.TryGetValue(CodingId, out XmlCoding))
                {
                    m_SendMessage((MessageIDList)824, MessagePriority.Error, this);
                    throw new InvalidDataException();
                }
                if (!m_ECUNetworkData.ContainsElement(CodingId))
                {
                    IElementSuperUser Coding = m_ECUNetworkData.CreateElement(CodingId, EElementType.Coding);
                    Coding.GetParameter("FibexId").Value = CodingId;
                    ExploreCoding(XmlCoding, Coding);
                }
                #endregion
                m_ECUNetworkData.ConnectElements(SignalId, CodingId);
            }
            else
            {
                XmlNode XmlSignal;
                if (!SignalDictionary.TryGetValue(SignalId, out XmlSignal))
                {
                    m_SendMessage((MessageIDList)824, MessagePriority.Error, this);
                    throw new InvalidDataException();
                }
            }
            // The signal is linked to the instance for every instance, whether or not the signal
            // was newly created.
            m_ECUNetworkData.ConnectElements(SignalId, signalInstance.Id);

            IElementSuperUser Signal1 = m_ECUNetworkData.GetElement(SignalId);
            // The coded bit length comes from the first Coding child of the signal, which the
            // creation branch above connects.
            IElementSuperUser Coding1 = (IElementSuperUser)Signal1.GetChilds(EElementType.Coding)[0];
            BitCodedLength = System.Convert.ToUInt32(Coding1.GetParameter("CodedBitLength").Value, formatProvider);
            EEndianessType SignalEndianess1 = (EEndianessType)signalInstance.GetParameter("Endianess").Value;
            // A grouped member's byte order must match the group's. For example, a big-endian
            // group holding a little-endian signal is rejected with message 1300.
            if (XmlSignalGroup != null && SignalEndianess1 != SignalInstanceEndianess)
            {
                m_SendMessage((MessageIDList)1300, MessagePriority.Error, this, "signal group", XmlSignalRef.ParentNode.ParentNode.ParentNode.Attributes["ID"].Value.Trim());
                throw new InvalidDataException();
            }
            // CalculateAbsolutePosition rewrites BitPosition in place from the relative position,
            // the coded length, both byte orders and the group size. The last argument tells it
            // whether PositionReferRight and SignalGroupBitLength apply; they stay 0 outside a
            // group.
            CalculateAbsolutePosition(ref BitPosition, BitCodedLength, SignalEndianess1, PositionReferRight, SignalInstanceEndianess, SignalGroupBitLength, XmlSignalGroup != null);
            signalInstance.GetParameter("BitPosition").Value = BitPosition;
            if (m_FIBEXPlusImporter != null)
            {
                // The extension is looked for on the parent of the signal reference.
                XmlNode XmlManufacturerExtension = XmlSignalRef.ParentNode.SelectSingleNode("./fx:MANUFACTURER-EXTENSION", m_XmlNamespaceManager);
                if (XmlManufacturerExtension != null)
                {
                    short UpdateBitPositionTmp;
                    // A failed parse only raises warning 882; the out value is still written to
                    // UpdateBitPosition.
                    if (!m_FIBEXPlusImporter.ParseSignalInstanceExtension(XmlManufacturerExtension, out UpdateBitPositionTmp))
                    {
                        m_SendMessage((MessageIDList)882, MessagePriority.Warning, this, signalInstance.GetParameter("FibexId").Value.ToString(), frame.GetParameter("FibexId").Value.ToString());
                    }
                    signalInstance.GetParameter("UpdateBitPosition").Value = UpdateBitPositionTmp;
                }
            }

            #region "SUBFRAIMES"
            // When the frame triggering names a subframe, the signal instance must name the same
            // one, and a missing or different reference gives message 877. An instance subframe
            // reference without a triggering reference is allowed and handled below.
            XmlNode XmlSignalInstanceSubFrameRef = XmlSignalInstance.SelectSingleNode("./fx:SUB-FRAME-REF", m_XmlNamespaceManager);
            XmlNode XmlSubFrame;
            XmlNode XmlTriggeringSubFrameRef = XmlFrameTriggering.SelectSingleNode("./fx:SUB-FRAME-REF", m_XmlNamespaceManager);

            if (XmlTriggeringSubFrameRef != null)
            {
                if (!SubFramesDictionary.ContainsKey(XmlTriggeringSubFrameRef.Attributes["ID-REF"].Value.Trim()))
                {
                    m_SendMessage((MessageIDList)824, MessagePriority.Error, this);
                    throw new InvalidDataException();
                }
                if (XmlSignalInstanceSubFrameRef != null)
                {
                    if (!XmlSignalInstanceSubFrameRef.Attributes["ID-REF"].Value.Trim().Equals(XmlTriggeringSubFrameRef.Attributes["ID-REF"].Value.Trim()))
                    {
                        m_SendMessage((MessageIDList)877, MessagePriority.Error, this, FrameTriggeringId, SignalInstanceId, XmlPortId);
                        throw new InvalidDataException();
                    }
                }
                else
                {
                    m_SendMessage((MessageIDList)877, MessagePriority.Error, this, FrameTriggeringId, SignalInstanceId, XmlPortId);
                    throw new InvalidDataException();
                }
            }

            // Subframe triggerings are keyed by subframe ID, base cycle, cycle repetition and
            // slot, so the same subframe under different timings gets separate elements.
            if (XmlSignalInstanceSubFrameRef != null)
            {
                string SubFrameId = XmlSignalInstanceSubFrameRef.Attributes["ID-REF"].Value.Trim();

                // Timing values come from the frame's first FrameMultiplexingTimingInfo child,
                // which must already be connected to the frame.
                IElement MultiplexingTime = frame.GetChilds(EElementType.FrameMultiplexingTimingInfo)[0];
                int BaseCycle = System.Convert.ToInt32(MultiplexingTime.GetParameter("BaseCycle").Value);
                int CycleRepetition = System.Convert.ToInt32(MultiplexingTime.GetParameter("CycleRepetition").Value);
                int FrameSlotId = System.Convert.ToInt32(frame.GetParameter("SlotId").Value);

                string MultiplexingSubFrameTriggerId = ElementSubFrameIdBuilder(SubFrameId, BaseCycle, CycleRepetition, FrameSlotId);

                IElementSuperUser FrameMultiplexingSubFrameTriggering;

                if (!m_ECUNetworkData.ContainsElement(MultiplexingSubFrameTriggerId))
                {
                    FrameMultiplexingSubFrameTriggering = m_ECUNetworkData.CreateElement(MultiplexingSubFrameTriggerId, EElementType.FrameMultiplexingSubFrameTriggering);
                    FrameMultiplexingSubFrameTriggering.GetParameter("FibexId").Value = SubFrameId;

                    if (!SubFramesDictionary.TryGetValue(SubFrameId, out XmlSubFrame))
                    {
                        m_SendMessage((MessageIDList)824, MessagePriority.Error, this);
                        throw new InvalidDataException();
                    }
                    // The node three levels above the subframe is taken as the multiplexer
                    // container, and its parent may hold no other child node, otherwise message
                    // 826 is sent. The multiplexer ID and short name come from the container's
                    // first child.
                    XmlNode XmlSubFrameParentFrame = XmlSubFrame.ParentNode.ParentNode.ParentNode;
                    if (XmlSubFrameParentFrame.ParentNode.ChildNodes.Count > 1)
                    {
                        m_SendMessage((MessageIDList)826, MessagePriority.Error, this, frame.GetParameter("FibexId").Value.ToString());
                        throw new InvalidDataException();
                    }
                    string MuxId = XmlSubFrameParentFrame.FirstChild.Attributes["ID"].Value.Trim();
                    string FrameMultiplexingElementTriggeringId = ElementFrameMultiplexerIdBuilder(MuxId, BaseCycle, CycleRepetition, FrameSlotId);

                    IElementSuperUser FrameMultiplexingTriggering;

                    // A multiplexer triggering is shared by all subframes with the same
                    // multiplexer and timing key. When it is created, it is connected under the
                    // frame, and its layout comes from the multiplexer's BIT-LENGTH node.
                    if (!m_ECUNetworkData.ContainsElement(FrameMultiplexingElementTriggeringId))
                    {
                        FrameMultiplexingTriggering = m_ECUNetworkData.CreateElement(FrameMultiplexingElementTriggeringId, EElementType.FrameMultiplexingTriggering);
                        FrameMultiplexingTriggering.GetParameter("FibexId").Value = MuxId;
                        m_ECUNetworkData.ConnectElements(frame.Id, FrameMultiplexingTriggering.Id);
                        FrameMultiplexingTriggering.GetParameter("ShortName").Value =
                            XmlSubFrameParentFrame.FirstChild.FirstChild.InnerText.Trim();
                        XmlSubFrameParentFrame = XmlSubFrameParentFrame.FirstChild.SelectSingleNode("./ho:BIT-LENGTH", m_XmlNamespaceManager);
                        ExploreLayoutDetails(XmlSubFrameParentFrame, FrameMultiplexingTriggering);
                    }
                    else
                    {
                        FrameMultiplexingTriggering = m_ECUNetworkData.GetElement(FrameMultiplexingElementTriggeringId);
                    }
                    // These connections must come before ExploreTriggeringTiming, which walks from
                    // the subframe triggering up through the multiplexer triggering and the frame
                    // to the network to read gNumberOfStaticSlots.
                    m_ECUNetworkData.ConnectElements(FrameMultiplexingTriggering.Id, FrameMultiplexingSubFrameTriggering.Id);

                    // Subframe timing is taken from the frame triggering only when the triggering
                    // names a subframe. Without that reference a static frame is rejected with
                    // message 873, while other frame types continue without subframe timing.
                    if (XmlFrameTriggering.SelectSingleNode("./fx:SUB-FRAME-REF", m_XmlNamespaceManager) != null)
                    {
                        ExploreTriggeringTiming(XmlFrameTriggering, FrameMultiplexingSubFrameTriggering, FrameSlotId);
                    }
                    else if (
                            (EFrameTriggeringType)frame.GetParameter("FrameTriggeringType").Value == EFrameTriggeringType.TimeTriggeredStatic
                         || (EFrameTriggeringType)frame.GetParameter("FrameTriggeringType").Value == EFrameTriggeringType.EventControlledStatic
                         )
                    {
                        m_SendMessage((MessageIDList)873, MessagePriority.Error, this, frame.GetParameter("FibexId").Value.ToString());
                        throw new InvalidDataException();
                    }

                    #region "SUBFRAME"
                    ExploreXmlCommonElementDetails(XmlSubFrame.FirstChild, FrameMultiplexingSubFrameTriggering);
                    XmlNode XmlSwitchCode = XmlSubFrame.SelectSingleNode("./fx:SWITCH-CODE", m_XmlNamespaceManager);
                    // SWITCH-CODE is parsed as an integer. The node before the switch code's
                    // grandparent then supplies the subframe layout.
                    FrameMultiplexingSubFrameTriggering.GetParameter("SwitchCode").Value = System.Convert.ToInt32(XmlSwitchCode.InnerText.Trim(), formatProvider);
                    #endregion
                    XmlSubFrame = XmlSwitchCode.ParentNode.ParentNode.PreviousSibling;
                    ExploreLayoutDetails(XmlSubFrame, FrameMultiplexingSubFrameTriggering);
                }
                else
                {
                    // An existing subframe triggering is reused, but the subframe must still be
                    // present in the lookup.
                    if (!SubFramesDictionary.TryGetValue(SubFrameId, out XmlSubFrame))
                    {
                        m_SendMessage((MessageIDList)824, MessagePriority.Error, this);
                        throw new InvalidDataException();
                    }

                    FrameMultiplexingSubFrameTriggering = m_ECUNetworkData.GetElement(MultiplexingSubFrameTriggerId);
                }
                // Every instance with a subframe reference ends up as a child of its subframe
                // triggering.
                m_ECUNetworkData.ConnectElements(FrameMultiplexingSubFrameTriggering.Id, signalInstance.Id);
            }
            #endregion
        }
        /// <summary>
        /// Matching an xml FIBX XmlDuration entry to a double giving the xml XmlDuration time in seconds
        /// </summary>
        /// <param name="duration">FIBX XmlDuration entry</param>
        /// <returns></returns>
        private double ParseDuration(string duration)
        {
            // Accepts only the seconds-only duration form. For example, 'PT0.005S' passes both
            // tests, loses 'PT' and 'S', and returns 0.005. The trailing S may be in either case,
            // and the prefix is compared after upper-casing with a fixed culture, so 'pt0.005s'
            // also gives 0.005.
            if (duration[duration.Length - 1] != 'S' && duration[duration.Length - 1] != 's')
            {
                m_SendMessage((MessageIDList)822, MessagePriority.Error, this);
                throw new InvalidDataException();
            }
            if (duration.ToUpper(CultureInfo.GetCultureInfo("en-US")).Substring(0, 2) != "PT")
            {
                m_SendMessage((MessageIDList)822, MessagePriority.Error, this);
                throw new InvalidDataException();
            }
            duration = duration.Remove(0, 2);

            duration = duration.Remove(duration.Length - 1);
            return System.Convert.ToDouble(duration, formatProvider);
        }
        /// <summary>
        /// Explore the FIBEX file FlexRay timing
        /// </summary>
        /// <param name="XmlTiming">FIBEX timing items, the first one is evaluated</param>
        /// <param name="frame">Internal  data FIBEX Frame Element Node</param>
        /// <param name="timingType">Name of the timing parameter, e.g. repeating or debounce time range</param>
        private void ExploreTimingValueAndTolerance(XmlNodeList XmlTiming, IElementSuperUser frame, string timingType)
        {
            StringBld.Length = 0;
            StringBld.Append(timingType);
            StringBld.Append("Tolerance");
            // Only the first timing node in the list is read, and the caller has already warned
            // about extra ones. Child elements other than VALUE and TOLERANCE are ignored.
            foreach (XmlNode XmlSubElement in XmlTiming[0].ChildNodes)
            {
                switch (XmlSubElement.LocalName)
                {
                    case "VALUE":
                        // The nominal value is stored in seconds under the parameter named exactly
                        // timingType.
                        frame.GetParameter(timingType).Value = ParseDuration(XmlSubElement.InnerText.Trim());
                        break;
                    case "TOLERANCE":
                        // Only the first tolerance child is examined. RELATIVE is stored as an
                        // integer under a name such as 'RepeatingTimeRangeToleranceRelative'; any
                        // other element is parsed as a duration into
                        // 'RepeatingTimeRangeToleranceAbsolute'.
                        if (XmlSubElement.ChildNodes[0].LocalName == "RELATIVE")
                        {
                            StringBld.Length = 0;
                            StringBld.Append(timingType);
                            StringBld.Append("Tolerance");
                            StringBld.Append("Relative");
                            frame.GetParameter(StringBld.ToString()).Value = System.Convert.ToInt32(XmlSubElement.ChildNodes[0].InnerText.Trim(), formatProvider);
                        }
                        else
                        {
                            StringBld.Length = 0;
                            StringBld.Append(timingType);
                            StringBld.Append("Tolerance");
                            StringBld.Append("Absolute");
                            frame.GetParameter(StringBld.ToString()).Value = ParseDuration(XmlSubElement.ChildNodes[0].InnerText.Trim());
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Explore the FIBEX file timing of a FIBEX frame triggering
        /// </summary>
        /// <param name="XmlFrameTriggering">Triggering FIBEX XmlNode</param>
        /// <param name="timingElement">A frame element or a frame multiplexing subframe element</param>
        /// <param name="FrameSlotId">Frame triggering slot</param>
        private void ExploreTriggeringTiming(XmlNode XmlFrameTriggering, IElementSuperUser timingElement, int FrameSlotId)
        {
            EFrameTriggeringType frameType;
            IElementSuperUser ECUNetworkDataCluster;
            string FrameTriggeringId = XmlFrameTriggering.Attributes["ID"].Value.Trim();
            // The cluster is reached by walking up the parents. A subframe triggering goes through
            // its multiplexer triggering and frame first, and any other element is expected to sit
            // directly under a channel group.
            if (timingElement.Type == EElementType.FrameMultiplexingSubFrameTriggering)
            {
                ECUNetworkDataCluster = (IElementSuperUser)timingElement.GetParents(EElementType.FrameMultiplexingTriggering)[0].GetParents(EElementType.Frame)[0].GetParents(EElementType.ChannelGroup)[0].GetParents(EElementType.ECUNetwork)[0];
            }
            else
            {
                ECUNetworkDataCluster = (IElementSuperUser)timingElement.GetParents(EElementType.ChannelGroup)[0].GetParents(EElementType.ECUNetwork)[0];
            }

            frameType = EFrameTriggeringType.EventControlledStatic;
            // Slots up to gNumberOfStaticSlots are static. With 60 static slots, slot 60 is
            // TimeTriggeredStatic and slot 61 starts as EventControlledNonStatic.
            if (FrameSlotId <= System.Convert.ToUInt32(ECUNetworkDataCluster.GetParameter("gNumberOfStaticSlots").Value, formatProvider))
            {
                frameType = EFrameTriggeringType.TimeTriggeredStatic;
            }
            else
            {
                frameType = EFrameTriggeringType.EventControlledNonStatic;
            }

            XmlNodeList XmlRepeatingTimeRange = XmlFrameTriggering.SelectNodes("./fx:TIMINGS/fx:CYCLIC-TIMING/fx:REPEATING-TIME-RANGE", m_XmlNamespaceManager);

            // Cyclic timing keeps a static frame static but marks a non-static frame as
            // DynamicOrFixedPeriod.
            if (XmlRepeatingTimeRange.Count > 0)
            {
                if (XmlRepeatingTimeRange.Count > 1)
                {
                    m_SendMessage((MessageIDList)871, MessagePriority.Warning, this, "CYCLIC-TIMING", FrameTriggeringId);
                }

                if (frameType != EFrameTriggeringType.TimeTriggeredStatic)
                {
                    frameType = EFrameTriggeringType.DynamicOrFixedPeriod;
                }

                ExploreTimingValueAndTolerance(XmlRepeatingTimeRange, timingElement, "RepeatingTimeRange");
            }

            XmlNodeList XmlDebounceTimeRange = XmlFrameTriggering.SelectNodes("./fx:TIMINGS/fx:EVENT-CONTROLLED-TIMING/fx:DEBOUNCE-TIME-RANGE", m_XmlNamespaceManager);

            if (XmlDebounceTimeRange.Count > 0)
            {
                if (XmlDebounceTimeRange.Count > 1)
                {
                    m_SendMessage((MessageIDList)871, MessagePriority.Warning, this, "EVENT-CONTROLLED-TIMING", FrameTriggeringId);
                }
                // Debounce timing is forbidden on static slots, with message 829 for a frame and
                // 872 for a subframe triggering. On a non-static slot it turns
                // DynamicOrFixedPeriod into FixedPeriod and otherwise gives
                // EventControlledNonStatic. For example, slot 75 with 60 static slots yields
                // FixedPeriod with both timings, and DynamicOrFixedPeriod with cyclic timing only.
                if (frameType == EFrameTriggeringType.TimeTriggeredStatic)
                {
                    if (timingElement.Type == EElementType.Frame)
                    {
                        m_SendMessage((MessageIDList)829, MessagePriority.Error, this, timingElement.GetParameter("FibexId").Value.ToString());
                    }
                    else if (timingElement.Type == EElementType.FrameMultiplexingSubFrameTriggering)
                    {
                        m_SendMessage((MessageIDList)872, MessagePriority.Error, this, timingElement.GetParameter("FibexId").Value.ToString());
                    }
                    throw new InvalidDataException();
                }
                else
                {
                    if (frameType == EFrameTriggeringType.DynamicOrFixedPeriod)
                    {
                        frameType = EFrameTriggeringType.FixedPeriod;
                    }
                    else
                    {
                        frameType = EFrameTriggeringType.EventControlledNonStatic;
                    }
                }
                ExploreTimingValueAndTolerance(XmlDebounceTimeRange, timingElement, "DebounceTimeRange");
            }

            timingElement.GetParameter("FrameTriggeringType").Value = frameType;

            // FrameTriggeringId is filled only while it is unset, so the first triggering
            // processed for an element keeps its ID.
            if (timingElement.GetParameter("FrameTriggeringId").Value == null)
            {
                timingElement.GetParameter("FrameTriggeringId").Value = FrameTriggeringId;
            }
        }

        #endregion
    }

}
