/*
 * Reads vendor-specific extension nodes of FIBEX+ 1.4 network descriptions, and checks the
 * imported FlexRay frame and signal layout once all import phases are done. The four
 * Parse*Extension methods each scan the children of one extension node by local name. They convert
 * the text with a fixed en-US culture and report through their return value whether the value was
 * found and converted. PostChecking walks every frame in the shared network data and compares it
 * with every other frame and with its own signal instances. On the first broken rule it sends an
 * error through the SendMessage delegate and throws InvalidDataException. Bit positions are
 * brought into one numbering by ConvertSawtoothVSMonotone and CorrectStartBitPosition according to
 * the network's BitCountingPolicy parameter, and CheckOverlapping tests two bit ranges for
 * intersection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Globalization;

using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using torneTec.FlexRayMM.DataManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.ECUNetworkReader
{
    /// <summary>
    /// Imports FIBEX+ 1.4 files.
    /// </summary>
    internal class FIBEXPlus_1_4Importer : FIBEXPlusImporter
    {
        #region Fields

        /// <summary>
        /// Fixed en-US culture, so numeric text is read the same way whatever the machine culture
        /// is; every Convert call in this class passes it.
        /// </summary>
        private IFormatProvider formatProvider;
        #endregion

        #region Constructor

        /// <summary>
        /// Constructs the Importer for the FIBEX+ V1.4 file format.
        /// </summary>
        /// <param name="sendMessage">delegate implemented by ProjectManager</param>
        /// <param name="xmlNamespaceManager">xml namespace manager object</param>
        /// <param name="ECUNetworkData">the currently opened network data object</param>
        public FIBEXPlus_1_4Importer(SendMessage sendMessage, XmlNamespaceManager xmlNamespaceManager, IDataStructureSuperUser ECUNetworkData)
            : base(sendMessage, xmlNamespaceManager, ECUNetworkData)
        {
            // Tags this importer instance with the FIBEX+ version it handles, stored on the
            // base-class field.
            this.m_FIBEXPlusVersion = "1.4";
            formatProvider = CultureInfo.GetCultureInfo("en-US");
        }
        #endregion

        #region Overridden methods

        /// <summary>
        /// Parses possible necessary properties in the absolutely scheduled timing manufacturer extension node to support configuration of the FlexRay Communication Controller. 
        /// </summary>
        /// <param name="xmlManufacturerExtension">node to be parsed</param>
        /// <param name="PDUPosition">optional PDU position in static segment of this ECU and given network topology</param>
        /// <param name="PDUUpdateBitPosition">optional PDU update bit position in static segment of this ECU and given network topology</param>
        /// <returns>true, if properties exist and are available</returns>
        public override bool ParseAbsolutelyScheduledTimingExtension(XmlNode xmlManufacturerExtension,
            out ushort PDUPosition, out short PDUUpdateBitPosition)
        {
            // Success needs both flags to end true. PDUPosition defaults to 0 and
            // PDUUpdateBitPosition to -1, the value PostChecking treats as "no update bit".
            bool pduPositionAvailable = false;
            bool pduUpdateBitPosAvailable = false;
            PDUPosition = 0; PDUUpdateBitPosition = -1;
            // Only direct children are examined, matched by local name so a namespace prefix does
            // not matter; unknown children are ignored, and if a name repeats, the last occurrence
            // decides the flag.
            foreach (XmlNode childNode in xmlManufacturerExtension.ChildNodes)
            {
                switch (childNode.LocalName)
                {
                    case "PDU-POSITION":
                        {
                            try
                            {
                                // The flag is set before converting so that a FormatException or
                                // OverflowException (text such as "abc", or "70000", which is
                                // above the UInt16 range) sets it back to false; the out value
                                // then keeps its earlier value, because Convert throws before the
                                // assignment.
                                pduPositionAvailable = true;
                                PDUPosition = Convert.ToUInt16(childNode.InnerText.Trim(), formatProvider);
                            }
                            catch
                            {
                                pduPositionAvailable = false;
                            }
                        }
                        break;
                    case "UPDATE-BIT-POSITION":
                        {
                            try
                            {
                                pduUpdateBitPosAvailable = true;
                                // Int16 lets a negative text such as "-1" be read as given,
                                // matching the -1 "no update bit" default.
                                PDUUpdateBitPosition = Convert.ToInt16(childNode.InnerText.Trim(), formatProvider);
                            }
                            catch
                            {
                                pduUpdateBitPosAvailable = false;
                            }
                        }
                        break;
                }
            }
            // True only when both values parsed; for example, PDU-POSITION "4" with no
            // UPDATE-BIT-POSITION returns false even though PDUPosition is already set to 4.
            return ((pduPositionAvailable) ? pduUpdateBitPosAvailable : false);
        }

        /// <summary>
        /// Gets the update bit position as a manufacturer extension.
        /// </summary>
        /// <param name="xmlManufacturerExtension">the node containing the property</param>
        /// <param name="updateBitPosition">the FlexRay Payload Preamble Update bit</param>
        /// <returns>true, if successfully parsed</returns>
        public override bool ParseSignalInstanceExtension(XmlNode xmlManufacturerExtension,
            out short updateBitPosition)
        {
            // Same pattern as above: updateBitPosition stays -1 when the element is missing, and a
            // failed conversion makes the method return false.
            bool updateBitPosAvailable = false;
            updateBitPosition = -1;
            foreach (XmlNode childNode in xmlManufacturerExtension.ChildNodes)
            {
                switch (childNode.LocalName)
                {
                    case "UPDATE-BIT-POSITION":
                        try
                        {
                            updateBitPosAvailable = true;
                            updateBitPosition = Convert.ToInt16(childNode.InnerText.Trim(), formatProvider);
                        }
                        catch
                        {
                            updateBitPosAvailable = false;
                        }
                        break;
                }
            }
            return updateBitPosAvailable;
        }

        /// <summary>
        /// Gets the clamp15off property for a signal
        /// </summary>
        /// <param name="xmlManufacturerExtension">the manufacturer extension node</param>
        /// <param name="clamp15off">the clamp15off value</param>
        /// <returns>true, if successfully parsed</returns>
        public override bool ParseSignalExtension(XmlNode xmlManufacturerExtension, out string clamp15off)
        {
            bool clamp15offAvailable = false;
            // clamp15off stays null when no CLAMP-15-OFF child exists.
            clamp15off = null;
            foreach (XmlNode childNode in xmlManufacturerExtension.ChildNodes)
            {
                switch (childNode.LocalName)
                {
                    case "CLAMP-15-OFF":
                        try
                        {
                            clamp15offAvailable = true;
                            // Convert.ToString of a string returns that text, so any CLAMP-15-OFF
                            // child present, even one with empty text, makes the method return
                            // true.
                            clamp15off = Convert.ToString(childNode.InnerText.Trim(), formatProvider);
                        }
                        catch
                        {
                            clamp15offAvailable = false;
                        }
                        break;
                }
            }
            return clamp15offAvailable;
        }

        /// <summary>
        /// Gets the isLeadingColdStarter property for the controller
        /// </summary>
        /// <param name="xmlManufacturerExtension">the manufacturer extension node</param>
        /// <param name="isLeadingColdStarter">the leading cold starter property</param>
        /// <returns>true, if successfully parsed</returns>
        public override bool ParseControllerExtension(XmlNode xmlManufacturerExtension, out bool isLeadingColdStarter)
        {
            bool isLeadingColdStarterAvailable = false;
            isLeadingColdStarter = false;
            foreach (XmlNode childNode in xmlManufacturerExtension.ChildNodes)
            {
                switch (childNode.LocalName)
                {
                    case "IS-LEADING-COLD-STARTER":
                        try
                        {
                            isLeadingColdStarterAvailable = true;
                            // Convert.ToBoolean accepts only "true" or "false" in any letter case
                            // after trimming; "1" or "yes" throws, and the method then returns
                            // false with isLeadingColdStarter left false.
                            isLeadingColdStarter = Convert.ToBoolean(childNode.InnerText.Trim(), formatProvider);
                        }
                        catch
                        {
                            isLeadingColdStarterAvailable = false;
                        }
                        break;
                }
            }
            return isLeadingColdStarterAvailable;
        }

        /// <summary>
        /// Mirrors a bit index inside its byte, computing p - p%8 + (7 - p%8). For example, bit 0
        /// becomes 7, bit 7 becomes 0, and 10 (byte 1, bit 2) becomes 13; applying it twice gives
        /// back the original index.
        /// </summary>
        private int ConvertSawtoothVSMonotone(int positionToBeConverted)
        {
            int result = positionToBeConverted - (positionToBeConverted % 8) +
                    (8 - ((positionToBeConverted % 8) + 1));
            return result;
        }

        /// <summary>
        /// Converts a start bit so that positions counted in the two byte-order conventions can be
        /// compared. For sawtooth with little endian, and for monotonic with big endian, the bit is
        /// mirrored within its byte and then moved back by the element length minus one. The other
        /// two combinations, and any policy value outside the two cases, leave it unchanged.
        /// Example: position 3 with length 4 mirrors to 4, giving 4 - 4 + 1 = 1; with length 1 the
        /// result is just the mirrored bit.
        /// </summary>
        private void CorrectStartBitPosition(ref int positionToBeCorrected, int elementLength, EEndianessType endianes)
        {
            // The policy is looked up on every call from the first ECUNetworkElement child of the
            // root element.
            EBitCountingPolicyType bitCountingPolicy =
                (EBitCountingPolicyType)m_ECUNetworkData.GetRootElement().GetChilds(EElementType.ECUNetworkElement)[0].GetParameter("BitCountingPolicy").Value;
            switch (bitCountingPolicy)
            {
                case EBitCountingPolicyType.ESawtooth://Motorola Byte Order: MostSignificantByteLast; Intel Byte Order: MostSignificantByteFirst 
                    {
                        switch (endianes)
                        {
                            case EEndianessType.EBig: break;
                            case EEndianessType.ELittle: 
                                positionToBeCorrected = (ConvertSawtoothVSMonotone(positionToBeCorrected) - elementLength) + 1; break;
                        }
                    } break;
                case EBitCountingPolicyType.EMonotonic: //Motorola Byte Order: MostSignificantByteFirst; Intel Byte Order: MostSignificantByteLast
                    {
                        switch (endianes)
                        {
                            case EEndianessType.EBig:
                                positionToBeCorrected = (ConvertSawtoothVSMonotone(positionToBeCorrected) - elementLength) + 1; break;
                            case EEndianessType.ELittle: break;
                        }
                    } break;
            }
        }

        /// <summary>
        /// True when the ranges [start1, start1+len1) and [start2, start2+len2) share a bit; the
        /// range that starts later is tested against the end of the other, and equal starts take
        /// the else branch, decided by element2's length alone. Example: (0,64,56,16) gives 64 &gt;
        /// 56, so true; (0,8,8,8) gives 8 &gt; 8, so false, meaning adjacent ranges do not overlap.
        /// An int plus a uint is evaluated as long, so the sums do not wrap.
        /// </summary>
        private bool CheckOverlapping(int element1StartPosition, uint element1Length,
            int element2StartPosition, uint element2Length)
        {
            bool overlapping = false;
            if(element1StartPosition < element2StartPosition)
            {
                if(element1StartPosition + element1Length > element2StartPosition)
                {
                    overlapping = true;
                }
            }
            else
            {
                if(element2StartPosition + element2Length > element1StartPosition)
                {
                    overlapping = true;
                }
            }
            return overlapping;
        }

        /// <summary>
        /// Meant for checking the configuration settings that require information
        /// imported from several phases in an ECU from a network
        /// </summary>
        public override void PostChecking()
        {
            IList<IElementSuperUser> frames = m_ECUNetworkData.GetElements(EElementType.Frame);
            // fc is the first ECUNetworkElement returned by GetElements and supplies the slot and
            // payload limits used for every frame.
            IList<IElementSuperUser> fcs = m_ECUNetworkData.GetElements(EElementType.ECUNetworkElement);
            IElementSuperUser fc = fcs[0];
            EBitCountingPolicyType bitCountingPolicy =
                (EBitCountingPolicyType)m_ECUNetworkData.GetRootElement().GetChilds(EElementType.ECUNetworkElement)[0].GetParameter("BitCountingPolicy").Value;

            UInt32 gNumberOfStaticSlots = Convert.ToUInt32(fc.GetParameter("gNumberOfStaticSlots").Value, formatProvider);
            // FlexRay counts gPayloadLengthStatic in two-byte words, so doubling gives bytes: 16
            // words become 32 bytes, and later 256 bits once multiplied by 8.
            UInt32 gPayloadLengthStatic = Convert.ToUInt32(fc.GetParameter("gPayloadLengthStatic").Value, formatProvider) * 2;
            // Fixed value used below as the byte limit for every frame outside the static segment.
            UInt32 pLatestTxMinislot = 254;

            #region Check Frames
            // Each frame in turn is the frame under test; the first broken rule ends the whole
            // check with a message and an exception, so later frames are not examined.
            foreach (IElement frameIElement in frames)
            {
                UInt32 payloadLength = Convert.ToUInt32(frameIElement.GetParameter("PayloadLength").Value, formatProvider);
                UInt32 slotId = Convert.ToUInt32(frameIElement.GetParameter("SlotId").Value, formatProvider);
                string frameShortName_1 = frameIElement.ShortName;
                UInt32 allowedMaxPayloadLength;
                //static frame
                if (slotId <= gNumberOfStaticSlots)
                {
                    // Slot IDs up to gNumberOfStaticSlots are treated as static; with 60 static
                    // slots, slot 60 is static and slot 61 is dynamic.
                    allowedMaxPayloadLength = gPayloadLengthStatic;
                }
                else //dynamic frame
                {
                    allowedMaxPayloadLength = pLatestTxMinislot;
                }
                //Does this frame have child elements of type ChildFrame? -> Error
                if (frameIElement.GetChilds(EElementType.ChildFrame).Count > 0)
                {
                    // Child frames are rejected outright before any comparison.
                    m_SendMessage(MessageIDList.DM_E_FR_NOT_SUPPORTED, MessagePriority.Error,
                        this, new object[] { frameShortName_1 });
                    throw new InvalidDataException();
                }
                //Is there a frame with the same name? -> Error
                //Does another frame have the same slot ID? -> Error
                foreach (IElement frameIElement2 in frames)
                {
                    // Compares references, so a frame is skipped only against itself; every
                    // ordered pair is visited, so checks written in one direction also run with
                    // the two frames swapped.
                    if(!(frameIElement == frameIElement2))
                    {
                        UInt32 slotId2 = Convert.ToUInt32(frameIElement2.GetParameter("SlotId").Value, formatProvider);
                        string frameShortName_2 = frameIElement2.ShortName;
                        // string.Equals is ordinal and case-sensitive, so names that differ only
                        // in letter case pass.
                        if(frameShortName_1.Equals(frameShortName_2))
                        {
                            m_SendMessage(MessageIDList.DM_E_FR_SNAME_OVERLAPPING, MessagePriority.Error,
                                this, new object[] { frameShortName_1 });
                            throw new InvalidDataException();
                        }
                        // The PDU layout checks below run only for frames sharing a slot ID,
                        // pairing each timing of this frame with each timing of the other frame.
                        if (slotId == slotId2)
                        {
                            foreach (IElement myTiming in frameIElement.GetChilds(EElementType.Timing))
                            {
                                int myBaseCycle = Convert.ToInt32(myTiming.GetParameter("BaseCycle").Value, formatProvider);
                                int myCycleRepetition = Convert.ToInt32(myTiming.GetParameter("CycleRepetition").Value, formatProvider);
                                int myPDUUpdateBitPos;
                                // A null value means the PDU properties were never provided, and
                                // import stops; -1 means no update bit. Under monotonic counting
                                // the bit is mirrored within its byte (2 becomes 5), so both
                                // frames' update bits use the same numbering.
                                if (myTiming.GetParameter("PDUUpdateBitPosition").Value != null)
                                {
                                    myPDUUpdateBitPos = Convert.ToInt32(myTiming.GetParameter("PDUUpdateBitPosition").Value, formatProvider);
                                    if ((myPDUUpdateBitPos != -1) && (bitCountingPolicy == EBitCountingPolicyType.EMonotonic))
                                    {
                                        myPDUUpdateBitPos = ConvertSawtoothVSMonotone(myPDUUpdateBitPos);
                                    }
                                }
                                else
                                {
                                    m_SendMessage(MessageIDList.DM_W_FR_PDU_PROPERTIES_NOT_PROVIDED, MessagePriority.Error,
                                        this, new object[] { frameIElement.GetParameter("FrameTriggeringId").Value.ToString() });
                                    throw new InvalidDataException();
                                }
                                int myPDUPos;
                                if(myTiming.GetParameter("PDUPosition").Value != null)
                                {
                                    // PDUPosition is used as a byte offset; it is multiplied by 8
                                    // wherever it is compared with bit ranges.
                                    myPDUPos = Convert.ToInt32(myTiming.GetParameter("PDUPosition").Value, formatProvider);
                                }
                                else
                                {
                                    m_SendMessage(MessageIDList.DM_W_FR_PDU_PROPERTIES_NOT_PROVIDED, MessagePriority.Error,
                                        this, new object[] { frameIElement.GetParameter("FrameTriggeringId").Value.ToString() });
                                    throw new InvalidDataException();
                                }
                                //check overlapping payload and PDU Update Bit -> Error
                                if (!CheckOverlapping(0, (allowedMaxPayloadLength) * 8, myPDUPos * 8, payloadLength * 8) ||
                                    (myPDUPos + payloadLength > allowedMaxPayloadLength))
                                {
                                    m_SendMessage(MessageIDList.DM_E_FLEXRAY_PDU_PAYLOAD_OVERLAPPING, MessagePriority.Error,
                                        this, new object[] { frameIElement.GetParameter("FibexId").Value.ToString() });
                                    throw new InvalidDataException();
                                }
                                // The update bit must lie in bits [0, limit*8); a 32-byte limit
                                // allows bits 0 to 255.
                                if (myPDUUpdateBitPos != -1 &&
                                    !CheckOverlapping(0, (allowedMaxPayloadLength) * 8, myPDUUpdateBitPos, 1))
                                {
                                    m_SendMessage(MessageIDList.DM_E_FLEXRAY_PDU_OVERLAPPING, MessagePriority.Error,
                                        this, new object[] { frameIElement.GetParameter("FibexId").Value.ToString() });
                                    throw new InvalidDataException();
                                }
                                // The update bit may not fall inside the bits of this frame's own
                                // PDU; for example, a PDU at byte 2 with length 2 covers bits 16
                                // to 31.
                                if (myPDUUpdateBitPos != -1 &&
                                    CheckOverlapping(myPDUPos * 8, payloadLength * 8, 
                                    myPDUUpdateBitPos, 1))
                                {
                                    m_SendMessage(MessageIDList.DM_E_FLEXRAY_PDU_UPDATE_OVERLAPPING, MessagePriority.Error,
                                        this, new object[] { frameIElement.GetParameter("FibexId").Value.ToString(), 
                                            frameIElement.GetParameter("FibexId").Value.ToString()});
                                    throw new InvalidDataException();
                                }
                                //check cycle PDU -> Error
                                foreach(IElement timing2 in frameIElement2.GetChilds(EElementType.Timing))
                                {
                                    // The other frame's timing values are read with the same null
                                    // checks and monotonic mirroring as this frame's.
                                    int timing2BaseCycle = Convert.ToInt32(timing2.GetParameter("BaseCycle").Value, formatProvider);
                                    int timing2CycleRepetition = Convert.ToInt32(timing2.GetParameter("CycleRepetition").Value, formatProvider);
                                    UInt32 frame2PayloadLegth = Convert.ToUInt32(frameIElement2.GetParameter("PayloadLength").Value, formatProvider);
                                    int timing2PDUUpdateBitPos;
                                    if (timing2.GetParameter("PDUUpdateBitPosition").Value != null)
                                    {
                                        timing2PDUUpdateBitPos = Convert.ToInt32(timing2.GetParameter("PDUUpdateBitPosition").Value, formatProvider);
                                        if ((timing2PDUUpdateBitPos != -1) && (bitCountingPolicy == EBitCountingPolicyType.EMonotonic))
                                        {
                                            timing2PDUUpdateBitPos = ConvertSawtoothVSMonotone(timing2PDUUpdateBitPos);
                                        }
                                    }
                                    else
                                    {
                                        m_SendMessage(MessageIDList.DM_W_FR_PDU_PROPERTIES_NOT_PROVIDED, MessagePriority.Error,
                                            this, new object[] { frameIElement.GetParameter("FrameTriggeringId").Value.ToString() });
                                        throw new InvalidDataException();
                                    }
                                    int timing2PDUPos;
                                    if (timing2.GetParameter("PDUPosition").Value != null)
                                    {
                                        timing2PDUPos = Convert.ToInt32(timing2.GetParameter("PDUPosition").Value, formatProvider);
                                    }
                                    else
                                    {
                                        m_SendMessage(MessageIDList.DM_W_FR_PDU_PROPERTIES_NOT_PROVIDED, MessagePriority.Error,
                                            this, new object[] { frameIElement2.GetParameter("FibexId").Value.ToString() });
                                        throw new InvalidDataException();
                                    }
                                    // Two timings share a cycle when their base cycles differ by a
                                    // multiple of the smaller repetition. Example: base 1 rep 4
                                    // and base 5 rep 8 give |1-5| % 4 = 0, so they are compared;
                                    // base 1 rep 4 and base 2 rep 8 give 1, so they are skipped.
                                    // Taking the smaller repetition gives the same result for
                                    // either order of the pair, and a repetition of 0 throws
                                    // DivideByZeroException.
                                    int baseCycleDifference;
                                    if (timing2CycleRepetition > myCycleRepetition)
                                    {
                                        baseCycleDifference = Math.Abs(myBaseCycle - timing2BaseCycle) % myCycleRepetition;
                                    }
                                    else
                                    {
                                        baseCycleDifference = Math.Abs(myBaseCycle - timing2BaseCycle) % timing2CycleRepetition;
                                    }
                                    if (baseCycleDifference == 0)
                                    {
                                        // Equal update bits collide; if the other timing has -1,
                                        // the range [-1,0) never meets a non-negative bit.
                                        if(myPDUUpdateBitPos != -1 && CheckOverlapping(myPDUUpdateBitPos, 1, timing2PDUUpdateBitPos, 1))
                                        {
                                            m_SendMessage(MessageIDList.DM_E_FLEXRAY_PDU_UPDATE_BIT_OVERLAPPING, MessagePriority.Error,
                                                this, new object[] { frameIElement.GetParameter("FibexId").Value.ToString(), 
                                                    frameIElement2.GetParameter("FibexId").Value.ToString()});
                                            throw new InvalidDataException();
                                        }
                                        // This frame's update bit must not sit in the other PDU's
                                        // bits; the reverse case is covered when the pair is
                                        // visited swapped.
                                        if(myPDUUpdateBitPos != -1 && 
                                            CheckOverlapping(timing2PDUPos * 8, frame2PayloadLegth * 8, myPDUUpdateBitPos, 1))
                                        {
                                            m_SendMessage(MessageIDList.DM_E_FLEXRAY_PDU_UPDATE_OVERLAPPING, MessagePriority.Error,
                                                this, new object[] { frameIElement.GetParameter("FibexId").Value.ToString(), 
                                                    frameIElement2.GetParameter("FibexId").Value.ToString()});
                                            throw new InvalidDataException();
                                        }
                                        // The two PDUs' payload bytes must be disjoint; a PDU at 0
                                        // with length 8 and one at 4 with length 8 share bytes 4
                                        // to 7.
                                        if (CheckOverlapping(myPDUPos * 8, payloadLength * 8, timing2PDUPos * 8, frame2PayloadLegth * 8))
                                        {
                                            m_SendMessage(MessageIDList.DM_E_FLEXRAY_PAYLOAD_OVERLAPPING, MessagePriority.Error,
                                                this, new object[] { frameIElement.GetParameter("FibexId").Value.ToString(), 
                                                    frameIElement2.GetParameter("FibexId").Value.ToString()});
                                            throw new InvalidDataException();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                #region Check Signals
                // Signal checks run for every frame, whether or not it shares a slot.
                foreach(IElement signalInstanceIElement in frameIElement.GetChilds(EElementType.SignalInstance))
                {
                    int updateBitPosition = -1;
                    // The length is CodedBitLength from the first mapping under the first
                    // SignalIPDU parent of this instance.
                    UInt32 length = Convert.ToUInt32(signalInstanceIElement.GetParents(EElementType.SignalIPDU)[0].GetChilds(EElementType.I_SIGNAL_TO_I_PDU_MAPPING)[0].GetParameter("CodedBitLength").Value, formatProvider);
                    int bitPosition = Convert.ToInt32(signalInstanceIElement.GetParameter("BitPosition").Value, formatProvider);
                    EEndianessType endianess = (EEndianessType)signalInstanceIElement.GetParameter("Endianess").Value;
                    // The update bit is optional and stays -1 when null; it is corrected with
                    // length 1, which in the converting combinations just mirrors the bit within
                    // its byte.
                    if (signalInstanceIElement.GetParameter("UpdateBitPosition").Value != null)
                    {
                        updateBitPosition = Convert.ToInt32(signalInstanceIElement.GetParameter("UpdateBitPosition").Value, formatProvider);
                        CorrectStartBitPosition(ref updateBitPosition, 1, endianess);
                    }

                    // The start bit is corrected by the signal's length, so that [bitPosition,
                    // bitPosition+length) can be tested as one range.
                    CorrectStartBitPosition(ref bitPosition, Convert.ToInt32(length), endianess);
                    //check signal UpdateBitPos and payload area -> ERROR
                    if (updateBitPosition != -1)
                    {
                        // The signal's update bit must lie within the frame's own PayloadLength in
                        // bits, not the slot limit used for frames; 8 bytes allow bits 0 to 63.
                        if (!CheckOverlapping(0, payloadLength * 8, updateBitPosition, 1))
                        {
                            m_SendMessage(MessageIDList.DM_E_FLEXRAY_SIGNAL_OUT_OF_PAYLOAD, MessagePriority.Error,
                                this, new object[] { signalInstanceIElement.GetParameter("FibexId").Value.ToString(), 
                                    frameIElement.GetParameter("FibexId").Value.ToString() });
                            throw new InvalidDataException();
                        }
                        //check signal UpdateBitPos and signal payload -> ERROR
                        if (CheckOverlapping(bitPosition, length, updateBitPosition, 1))
                        {
                            m_SendMessage(MessageIDList.DM_E_FLEXRAY_SIGNAL_UPDATE_BIT_OVERLAPPING, MessagePriority.Error,
                                this, new object[] { signalInstanceIElement.GetParameter("FibexId").Value.ToString(),
                                    signalInstanceIElement.GetParameter("FibexId").Value.ToString(),
                                    frameIElement.GetParameter("FibexId").Value.ToString()});
                            throw new InvalidDataException();
                        }
                    }
                    // Pairs each signal with every other signal instance of the same frame,
                    // compared by reference.
                    foreach (IElement signalInstanceIElement2 in frameIElement.GetChilds(EElementType.SignalInstance))
                    {
                        if (!(signalInstanceIElement == signalInstanceIElement2))
                        {
                            int updateBitPosition2 = -1;
                            UInt32 length2 = Convert.ToUInt32(signalInstanceIElement2.GetParents(EElementType.SignalIPDU)[0].GetChilds(EElementType.I_SIGNAL_TO_I_PDU_MAPPING)[0].GetParameter("CodedBitLength").Value, formatProvider);
                            int bitPosition2 = Convert.ToInt32(signalInstanceIElement2.GetParameter("BitPosition").Value, formatProvider);
                            EEndianessType endianess2 = (EEndianessType)signalInstanceIElement2.GetParameter("Endianess").Value;

                            //-> ERROR
                            if (endianess != endianess2)
                            {
                                m_SendMessage(MessageIDList.DM_E_FLEXRAY_SIGNAL_ENDIANESS_NOT_ALLOWED, MessagePriority.Error,
                                   this, new object[] { frameShortName_1 });
                                throw new InvalidDataException();
                            }
                            //check overlapping

                            if (updateBitPosition != -1)
                            {
                                if (signalInstanceIElement2.GetParameter("UpdateBitPosition").Value != null)
                                {
                                    updateBitPosition2 = Convert.ToInt32(signalInstanceIElement2.GetParameter("UpdateBitPosition").Value, formatProvider);
                                    CorrectStartBitPosition(ref updateBitPosition2, 1, endianess2);
                                }

                                // endianess equals endianess2 here, since a mismatch has already
                                // thrown above.
                                CorrectStartBitPosition(ref bitPosition2, Convert.ToInt32(length2), endianess);
                                
                                // This signal's update bit must not fall inside the other signal's
                                // bits.
                                if (CheckOverlapping(bitPosition2, length2, updateBitPosition, 1))
                                {
                                    m_SendMessage(MessageIDList.DM_E_FLEXRAY_SIGNAL_UPDATE_BIT_OVERLAPPING, MessagePriority.Error,
                                        this, new object[] { signalInstanceIElement.GetParameter("FibexId").Value.ToString(),
                                        signalInstanceIElement2.GetParameter("FibexId").Value.ToString(),
                                        frameIElement.GetParameter("FibexId").Value.ToString()});
                                    throw new InvalidDataException();
                                }
                                //check cycle -> ERROR
                                if (updateBitPosition != -1 && 
                                    CheckOverlapping(updateBitPosition, 1, 
                                    updateBitPosition2, 1))
                                {
                                    m_SendMessage(MessageIDList.DM_E_FLEXRAY_PDU_UPDATE_BIT_SIGNAL_OVERLAPPING, MessagePriority.Error,
                                        this, new object[] { signalInstanceIElement.GetParameter("FibexId").Value.ToString(),
                                            signalInstanceIElement2.GetParameter("FibexId").Value.ToString(),
                                            frameIElement.GetParameter("FibexId").Value.ToString()});
                                    throw new InvalidDataException();
                                }
                            }
                        }
                    }
                }
                #endregion
            }
            #endregion
        }
        #endregion
    }
}
