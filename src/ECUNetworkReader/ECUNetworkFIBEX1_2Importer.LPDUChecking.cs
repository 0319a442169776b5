/*
 * Checks an imported FIBEX network in two stages. Before import, CheckInputFile rejects sub-frames
 * that contain further multiplexers, and ValidationHandler turns schema or DTD validation messages
 * into errors. After import, PostLPDUChecking walks each ECU LPDU and checks slot ownership,
 * senders per frame, frame content type rules and payload lengths against the first cluster's
 * parameters. Each failure is reported through m_SendMessage and then an InvalidDataException is
 * thrown, so the first problem found ends the check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using System.IO;
using System.Xml.Schema;

using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using System.Collections;
using torneTec.FlexRayMM.ProjectManager.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.ECUNetworkReader
{
    /// <summary>
    /// This is the worker class to import exiting ECU network intofBus Editor
    /// </summary>
    internal partial class ECUNetworkFIBEX1_2Importer : ECUNetworkFileReaderWorker
    {
        #region Post Checking

        /// <summary>
        /// Performes LPDU checking
        /// </summary>
        private void PostLPDUChecking()
        {
            // The limits are read from the first cluster child only, so at least one cluster must
            // exist under the root element.
            IElement rootElement = m_ECUNetworkData.GetRootElement();

            //gPayloadLengthStatic = number of two byte words in the payload section of a static FlexRay segment
            UInt32 maxStaticPayload = Convert.ToUInt32(rootElement.GetChilds(EElementType.Cluster)[0].GetParameter("gPayloadLengthStatic").Value);

            //gNumberOfStaticSlots = ID of last slot used in the static part of the FlexRay cluster.
            //parameter "SlotId" of frames used in the static segment has to be equal or smaller than gNumberOfStaticSlots
            UInt32 numberOfStaticSlots = (UInt32)rootElement.GetChilds(EElementType.Cluster)[0].GetParameter("gNumberOfStaticSlots").Value; ;

            // Maps a static slot ID to the ECU first seen sending an LPDU in it. It lives outside
            // the loop, so LPDUs are compared with each other. The key is the slot ID alone, so
            // base cycle and cycle repetition do not separate entries here.
            IDictionary<UInt32, IElement> staticSlotDictionary = new Dictionary<UInt32, IElement>();

            // Convert.ToUInt32 throws for values that are negative or not numeric, before any
            // message is sent.
            foreach (IElement lPDU in m_ECUNetworkData.GetElements(EElementType.ECULPDU))
            {
                //PayloadLength
                UInt32 payloadLength = Convert.ToUInt32(lPDU.GetParameter("PayloadLength").Value);

                //SlotID
                UInt32 slotID = Convert.ToUInt32(lPDU.GetParameter("SlotId").Value);

                //BaseCycle
                UInt32 baseCycle = Convert.ToUInt32(lPDU.GetParameter("BaseCycle").Value);

                //CycleRepetitions
                UInt32 cycleRepetition = Convert.ToUInt32(lPDU.GetParameter("CycleRepetition").Value);

                // An LPDU sent through more than one out port is only accepted when its frame
                // carries one of the two CCP content types.
                if (lPDU.GetParents(EElementType.OutPort).Count > 1)
                {
                    // Only the first ECUFrame child decides the content type for this check.
                    IElement frame = lPDU.GetChilds(EElementType.ECUFrame)[0];

                    if ((EFrameContentType)frame.GetParameter("FrameContentType").Value != EFrameContentType.CCP_RUNTIME_CONFIGURED
                        && (EFrameContentType)frame.GetParameter("FrameContentType").Value !=
                        EFrameContentType.CCP_PRE_CONFIGURED)
                    {
                        m_SendMessage(MessageIDList.I833, MessagePriority.Error, this,
                                        " in slot ID: " + slotID + "; BC: " +
                                        baseCycle + "; CR: " + cycleRepetition);

                        throw new InvalidDataException();
                    }
                }

                //Skip this algorithm for dynamic segment frames
                if ((Boolean)lPDU.GetParameter("IsDynamicFlexRayFrame").Value == false )
                {

                    //Fibex allows that a frame is send by mor than one Node.
                    //That is why SlotId, BC CR has to be taken into consideration -> treat one PDU as one node
                    //Does the PDU belong to only one frame
                    if (lPDU.GetParents(EElementType.OutPort).Count == 1)
                    {
                        // The owning ECU is taken as the first ECU parent of the single out port.
                        IElement currentECU = lPDU.GetParents(EElementType.OutPort)[0].GetParents(EElementType.ECU)[0];

                        if (staticSlotDictionary.ContainsKey(slotID))
                        {
                            // Another ECU in an already owned slot is an error unless the frame is
                            // CCP. For example, ECU A claims slot 5, then ECU B sends a normal
                            // frame in slot 5, which raises I833.
                            if (staticSlotDictionary[slotID].Equals(currentECU) == false)
                            {
                                IElement pduInstance = lPDU.GetChilds(EElementType.ECUFrame)[0];

                                if ((EFrameContentType)pduInstance.GetParameter("FrameContentType").Value !=
                                    EFrameContentType.CCP_RUNTIME_CONFIGURED
                                    && (EFrameContentType)pduInstance.GetParameter("FrameContentType").Value !=
                                    EFrameContentType.CCP_PRE_CONFIGURED)
                                {
                                    m_SendMessage(MessageIDList.I833, MessagePriority.Error, this,
                                        "slot ID: " + slotID.ToString());

                                    throw new InvalidDataException();
                                }
                            }
                        }
                        else
                        {
                            // The first ECU seen keeps the slot, and later LPDUs are measured
                            // against it.
                            staticSlotDictionary.Add(slotID, currentECU);
                        }
                    }

                    //Fibex allows that 2 nodes of the same frame are active in the same cycle (multiplexing)
                    //That is why SlotId, BC CR has to be taken into consideration
                    IList<IElement> ECUList = new List<IElement>();
                    // Stays true until the first frame with exactly one out port has been handled.
                    // After that, a new sender ECU is rejected unless the frame is CCP. For
                    // example, senders A, A pass, while A then B with a normal frame fails on B.
                    Boolean wasFalse = true;
                    foreach (IElement pduInstance in lPDU.GetChilds(EElementType.ECUFrame))
                    {
                        // Frames with zero or several out ports are left out of the sender
                        // comparison. They still go through the content type checks below.
                        if (pduInstance.GetParents(EElementType.OutPort).Count == 1)
                        {
                            IElement recipient = pduInstance.GetParents(EElementType.OutPort)[0].GetParents(EElementType.ECU)[0];

                            if (ECUList.Contains(recipient) == false && wasFalse == false &&
                                        (EFrameContentType)pduInstance.GetParameter("FrameContentType").Value !=
                                        EFrameContentType.CCP_RUNTIME_CONFIGURED
                                        && (EFrameContentType)pduInstance.GetParameter("FrameContentType").Value !=
                                        EFrameContentType.CCP_PRE_CONFIGURED)
                            {
                                m_SendMessage(MessageIDList.I833, MessagePriority.Error, this,
                                                    "slot ID: " + slotID + "; BC: " +
                                                    baseCycle + "; CR: " + cycleRepetition);

                                throw new InvalidDataException();
                            }

                            if (ECUList.Contains(recipient) == false)
                            {
                                ECUList.Add(recipient);
                            }

                            if (wasFalse)
                            {
                                wasFalse = false;
                            }
                        }

                        // A pre-configured CCP frame may be neither a sync frame nor a startup
                        // frame.
                        if ((EFrameContentType)pduInstance.GetParameter("FrameContentType").Value ==
                            EFrameContentType.CCP_PRE_CONFIGURED)
                        {
                            if ((Boolean)pduInstance.GetParameter("IsSyncFrame").Value == true ||
                                (Boolean)pduInstance.GetParameter("IsStartUpFrame").Value == true)
                            {
                                //Is the Frame Content Type equals to "normal"? Has this frame extended attributes?
                                m_SendMessage(MessageIDList.E898, MessagePriority.Error, this,
                                    pduInstance.ShortName);

                                throw new InvalidDataException();
                            }
                        }

                        // A frame of either CCP content type must be the only frame of its LPDU.
                        // An LPDU with two frames, one of them runtime-configured, raises E899.
                        if ((EFrameContentType)pduInstance.GetParameter("FrameContentType").Value ==
                            EFrameContentType.CCP_PRE_CONFIGURED ||
                            (EFrameContentType)pduInstance.GetParameter("FrameContentType").Value ==
                            EFrameContentType.CCP_RUNTIME_CONFIGURED)
                        {
                            if (lPDU.GetChilds(EElementType.ECUFrame).Count > 1)
                            {
                                m_SendMessage(MessageIDList.E899, MessagePriority.Error, this,
                                    " slot ID: " + slotID + "; BC: " + baseCycle + "; CR: " + cycleRepetition);
                                throw new InvalidDataException();
                            }
                        }
                    }
                }

                // Static and dynamic limits are chosen by slot ID alone. This also runs for LPDUs
                // flagged as dynamic, because it sits outside the dynamic-frame check above.
                if (slotID <= numberOfStaticSlots)
                {
                    // gPayloadLengthStatic counts two-byte words, so the byte limit is twice that.
                    // For example, 16 words allow 32 bytes, and a payload of 33 fails.
                    if (payloadLength > maxStaticPayload * 2)
                    {
                        // The FibexId of the LPDU's first frame identifies it in the message.
                        m_SendMessage(MessageIDList.I880, MessagePriority.Error, this,
                            lPDU.GetChilds(EElementType.ECUFrame)[0].GetParameter("FibexId").Value.ToString());

                        throw new InvalidDataException();
                    }
                }
                else
                {
                    // Slots above gNumberOfStaticSlots use the fixed limit of 254 instead of the
                    // cluster value.
                    if (payloadLength > 254 /*254 - relates to dynamic segment!!*/)
                    {
                        m_SendMessage(MessageIDList.I881, MessagePriority.Error, this,
                            lPDU.GetChilds(EElementType.ECUFrame)[0].GetParameter("FibexId").Value.ToString());

                        throw new InvalidDataException();
                    }
                }
            }
        }

        #endregion

        #region Pre Checking

        /// <summary>
        /// Check, if the multiplexed frame has a slot
        /// </summary>
        protected override void CheckInputFile(string inputFileName)
        {
            // Matches a MULTIPLEXERS element nested inside a SUB-FRAME of an already multiplexed
            // frame. The fx prefix must be registered in m_XmlNamespaceManager.
            XmlNodeList selectNodes = m_XmlRoot.SelectNodes("/fx:FIBEX/fx:ELEMENTS/fx:FRAMES/fx:FRAME/fx:MULTIPLEXERS/fx:MULTIPLEXER/fx:DATA/fx:SUB-FRAMES/fx:SUB-FRAME/fx:MULTIPLEXERS", m_XmlNamespaceManager);

            if (selectNodes.Count > 0)
            {
                // Six ParentNode steps climb from the inner MULTIPLEXERS through SUB-FRAME,
                // SUB-FRAMES, DATA, MULTIPLEXER and MULTIPLEXERS to the enclosing FRAME. Only the
                // first match is reported.
                XmlNode subFrameElement = selectNodes[0].ParentNode.ParentNode.ParentNode.ParentNode.ParentNode.ParentNode;

                // The frame's ID attribute is trimmed of surrounding whitespace before it is shown
                // in the message.
                String multiplexFrameID = subFrameElement.Attributes["ID"].Value.Trim();
                m_SendMessage(MessageIDList.I875, MessagePriority.Error, this, multiplexFrameID);

                throw new InvalidDataException();
            }
        }

        /// <summary>
        /// Validation can be perfomed either by a XmlSchema or by a DTD
        /// This method handles the messages producussed during the validation
        /// </summary>
        /// <param name="sender">The object on which a validation was invoked</param>
        /// <param name="args">Validation message arguments</param>
        private void ValidationHandler(object sender, ValidationEventArgs args)
        {
            // Every message is reported first, then severity decides whether validation goes on.
            switch (args.Severity)
            {
                case XmlSeverityType.Error:
                    m_SendMessage(MessageIDList.I864, MessagePriority.Error, this, args.Message);

                    // Errors whose text mentions CAS-RX-LOW-MIN are reported but tolerated. Any
                    // other error stops the import.
                    if (args.Message.Contains("CAS-RX-LOW-MIN") == false)
                    {
                        throw new InvalidDataException();
                    }
                    break;
                case XmlSeverityType.Warning:
                    // Warnings are also reported with error priority and stop the import.
                    m_SendMessage(MessageIDList.I865, MessagePriority.Error, this, args.Message);

                    throw new InvalidDataException();
                // XmlSeverityType has only Error and Warning, so this branch does nothing.
                default:
                    break;
            }
        }
        #endregion
    }
}
