/*
 * Reads one FlexRay frame and its triggering from a FIBEX 1.2 XML document into the ECU network
 * data. ExploreFrameTrigerrings finds the FRAME-TRIGGERING node by id, follows its FRAME-REF to
 * the FRAME node, and the first time it sees a frame it creates an ECUFrame element, connects it
 * to the channel and port, and then calls ExploreFrame and ExploreSignalInstances. ExploreFrame
 * sets the content type and payload length, reads the absolutely scheduled timing, creates a
 * timing element, and derives the frame triggering type from the slot and from the optional cyclic
 * and event timings. Each validation failure sends a message through m_SendMessage and throws
 * InvalidDataException, which stops the import.
 */
using System;
using System.IO;
using System.Xml;

using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.ECUNetworkReader
{
    /// <summary>
    /// Imports the ECU network description from FIBEX 1.2 files.
    /// </summary>
    internal partial class ECUNetworkFIBEX1_2Importer : ECUNetworkFileReaderWorker
    {
        #region ECU network

        // Steps into the FRAME element of the FIBEX file and adds the information to the database.
        private void ExploreFrame(XmlNode XmlFrame, XmlNode XmlFrameTriggering, IElementSuperUser frame)
        {
            XmlNodeList xmlNodeList;
            IElementSuperUser cluster;
            int SlotId, BaseCycle, CycleRepetition;

            // Takes the first Channel parent and then that channel's first Cluster parent, so the
            // frame must already be connected to a channel that belongs to a cluster before this
            // method runs.
            cluster = (IElementSuperUser)frame.GetParents(EElementType.Channel)[0].GetParents(EElementType.Cluster)[0];

            // Explore the elements which appear in the XML with the FRAME and in the XML with the FRAME-TRIGGERING.
            ExploreXmlCommonElementDetails(XmlFrame.FirstChild, frame);

            #region FRAME

            XmlNode XmlFrameType = XmlFrame.SelectSingleNode("./fx:FRAME-TYPE", this.m_XmlNamespaceManager);
            // Any FRAME-TYPE text other than the three known values becomes Undefined rather than
            // stopping the import.
            switch (XmlFrameType.InnerText.Trim())
            {
                case "APPLICATION":
                    frame.GetParameter("FrameContentType").Value = EFrameContentType.Application;
                    break;
                case "TPL":
                    frame.GetParameter("FrameContentType").Value = EFrameContentType.TPL;
                    break;
                case "NM":
                    frame.GetParameter("FrameContentType").Value = EFrameContentType.NM;
                    break;
                default:
                    frame.GetParameter("FrameContentType").Value = EFrameContentType.Undefined;
                    break;
            }

            XmlNode XmlByteLength = XmlFrame.SelectSingleNode("./fx:BYTE-LENGTH", this.m_XmlNamespaceManager);
            // BYTE-LENGTH is parsed with the importer's format provider, and the stored value is
            // read back for the range check below.
            frame.GetParameter("PayloadLength").Value = Convert.ToInt32(XmlByteLength.InnerText.Trim(), this.formatProvider);

            // A FlexRay payload holds at most 254 bytes. For example, a BYTE-LENGTH of 256 sends
            // ID_00815 and aborts.
            if (Convert.ToInt32(frame.GetParameter("PayloadLength").Value, this.formatProvider) > 254)
            {
                // Actual payload length is: {0}
                m_SendMessage(MessageIDList.ID_00815, MessagePriority.High, this, frame.Id.ToString());
                throw new InvalidDataException();
            }

            #endregion

            #region FRAME-TRIGGERING

            #region slot, base cycle, cycle repetition

            // SlotId stays 0 if the timing has no SLOT-ID child.
            SlotId = 0;
            XmlNode XmlSlotId;
            xmlNodeList = XmlFrameTriggering.SelectNodes("./fx:TIMINGS/fx:ABSOLUTELY-SCHEDULED-TIMING", this.m_XmlNamespaceManager);
            // Exactly one ABSOLUTELY-SCHEDULED-TIMING is required. Zero or several both abort.
            if (xmlNodeList.Count == 0)
            {
                // The XML element {0} is missing for the frame {1}.
                m_SendMessage(MessageIDList.ID_00809, MessagePriority.High, this, frame.Id.ToString());
                throw new InvalidDataException();
            }
            else if (xmlNodeList.Count > 1)
            {
                // The tag {0} of {1} must only appear once.
                m_SendMessage(MessageIDList.ID_00810, MessagePriority.High, this, "ABSOLUTELY-SCHEDULED-TIMING", frame.Id.ToString());
                throw new InvalidDataException();
            }

            // With neither a base cycle nor a repetition given, the frame starts in cycle 0 and
            // repeats every cycle.
            BaseCycle = 0;
            CycleRepetition = 1;
            // Children are read in document order, so a later CYCLE-COUNTER, BASE-CYCLE or
            // CYCLE-REPETITION overwrites values set by an earlier one.
            foreach (XmlNode XmlAST in xmlNodeList[0].ChildNodes)
            {
                switch (XmlAST.LocalName)
                {
                    case "SLOT-ID":
                        XmlSlotId = XmlAST;
                        frame.GetParameter("SlotId").Value = Convert.ToInt32(XmlSlotId.InnerText.Trim(), this.formatProvider);
                        SlotId = Convert.ToInt32(XmlSlotId.InnerText.Trim(), this.formatProvider);
                        break;
                    // A CYCLE-COUNTER fixes a single cycle. The repetition becomes the cluster's
                    // NumberOfCycles, so the frame recurs once per full counter range. For
                    // example, CYCLE-COUNTER 5 with NumberOfCycles 64 gives BaseCycle 5 and
                    // CycleRepetition 64.
                    case "CYCLE-COUNTER":
                        BaseCycle = Convert.ToInt32(XmlAST.InnerText.Trim(), this.formatProvider);
                        int Cycles;
                        if (frame.
                            GetParents(EElementType.Channel)[0]. // ecuClusterInst
                            GetParents(EElementType.Cluster)[0].        // cluster
                            GetParameter("NumberOfCycles").Value == null) // NumberOfCycles
                        {
                            // Missing 'NumberOfCycles' at the 'PhysicalChannel' element.
                            m_SendMessage(MessageIDList.ID_00807, MessagePriority.High, this, null);
                            throw new InvalidDataException();
                        }
                        Cycles = Convert.ToInt32(
                            frame.
                            GetParents(EElementType.Channel)[0]. // ecuClusterInst
                            GetParents(EElementType.Cluster)[0].        // cluster
                            GetParameter("NumberOfCycles").Value, this.formatProvider); // NumberOfCycles
                        CycleRepetition = Cycles;
                        break;
                    case "BASE-CYCLE":
                        BaseCycle = Convert.ToInt32(XmlAST.InnerText.Trim(), this.formatProvider);
                        break;
                    case "CYCLE-REPETITION":
                        CycleRepetition = Convert.ToInt32(XmlAST.InnerText.Trim(), this.formatProvider);
                        break;
                }
            }

            #endregion

            IElementSuperUser frameTriggering;
            // This first Periodic value is always replaced by the static-segment check below.
            frame.GetParameter("FrameTriggeringType").Value = EFrameTriggeringType.Periodic;
            // The timing element's id combines the frame id, slot, base cycle and repetition. For
            // example, frame F1 in slot 12, base 0, repetition 4 gives AST_F1_12_0_4. The element
            // is then connected as a child of the frame.
            frameTriggering = m_ECUNetworkData.CreateElement("AST_" + frame.Id + "_" + SlotId + "_" + BaseCycle + "_" + CycleRepetition, EElementType.ECUAbsolutelyScheduledTiming);
            this.m_ECUNetworkData.ConnectElements(frame.Id, frameTriggering.Id);
            frameTriggering.GetParameter("BaseCycle").Value = BaseCycle;
            frameTriggering.GetParameter("CycleRepetition").Value = CycleRepetition;
            // Slots up to and including gNumberOfStaticSlots lie in the static segment. With 60
            // static slots, slot 60 is Static and slot 61 is Periodic. A missing SLOT-ID leaves
            // slot 0, which also counts as Static.
            if (SlotId <= Convert.ToUInt32(cluster.GetParameter("gNumberOfStaticSlots").Value, this.formatProvider))
            {
                frame.GetParameter("FrameTriggeringType").Value = EFrameTriggeringType.Static;
            }
            else
            {
                frame.GetParameter("FrameTriggeringType").Value = EFrameTriggeringType.Periodic;
            }

            // A second REPEATING-TIME-RANGE only triggers a low-priority warning, not an abort.
            // All found nodes are still handed to ExploreTimingValueAndTolerance.
            xmlNodeList = XmlFrameTriggering.SelectNodes("./fx:TIMINGS/fx:CYCLIC-TIMING/fx:REPEATING-TIME-RANGE", this.m_XmlNamespaceManager);
            if (xmlNodeList.Count > 0)
            {
                if (xmlNodeList.Count > 1)
                {
                    // The tag {0} of {1} must only appear once.
                    m_SendMessage(MessageIDList.ID_00810, MessagePriority.Low, this, "CYCLIC-TIMING", frame.Id.ToString());
                }
                // A static frame keeps Static. Any other frame with a cyclic timing becomes
                // Predefined.
                if ((EFrameTriggeringType)frame.GetParameter("FrameTriggeringType").Value != EFrameTriggeringType.Static)
                {
                    frame.GetParameter("FrameTriggeringType").Value = EFrameTriggeringType.Predefined;
                }
                ExploreTimingValueAndTolerance(xmlNodeList, frame, "RepeatingTimeRange");
            }

            // This check must follow the cyclic-timing check, because it relies on the Predefined
            // value set there.
            xmlNodeList = XmlFrameTriggering.SelectNodes("./fx:TIMINGS/fx:EVENT-CONTROLLED-TIMING/fx:DEBOUNCE-TIME-RANGE", this.m_XmlNamespaceManager);
            if (xmlNodeList.Count > 0)
            {
                if (xmlNodeList.Count > 1)
                {
                    // The tag {0} of {1} must only appear once.
                    m_SendMessage(MessageIDList.ID_00810, MessagePriority.Low, this, "EVENT-CONTROLLED-TIMING", frame.Id.ToString());
                }
                // A frame in the static segment may not carry an event-controlled timing, so this
                // aborts.
                if ((EFrameTriggeringType)frame.GetParameter("FrameTriggeringType").Value == EFrameTriggeringType.Static)
                {
                    // The Frame {0} is a periodic 'FrameTriggering' and contains the XMLElement 'EVENT-CONTROLLED-TIMING'.
                    m_SendMessage(MessageIDList.ID_00829, MessagePriority.High, this, frame.Id.ToString());
                    throw new InvalidDataException();
                }
                // Cyclic plus event timing gives EventPredefined. A frame with only an event
                // timing, outside the static segment, is set to Periodic.
                if ((EFrameTriggeringType)frame.GetParameter("FrameTriggeringType").Value == EFrameTriggeringType.Predefined)
                {
                    frame.GetParameter("FrameTriggeringType").Value = EFrameTriggeringType.EventPredefined;
                }
                else
                {
                    frame.GetParameter("FrameTriggeringType").Value = EFrameTriggeringType.Periodic;
                }

                ExploreTimingValueAndTolerance(xmlNodeList, frame, "DebounceTimeRange");
            }

            #endregion
        }

        // Steps into the FRAME-TRIGGERING element of the FIBEX file and adds the information to the database.
        private void ExploreFrameTrigerrings(string portId, string channelId, string frameTriggeringId)
        {
            XmlNode XmlFrameTriggering;
            // An id that is not in FrameTriggeringDictionary aborts the import.
            if (!this.FrameTriggeringDictionary.TryGetValue(frameTriggeringId, out XmlFrameTriggering))
            {
                // A 'FRAME-TRIGGERING' with the id {0} could not be found.
                m_SendMessage(MessageIDList.ID_00824, MessagePriority.High, this, null);
                throw new InvalidDataException();
            }

            XmlNode XmlFrameRef = XmlFrameTriggering.SelectSingleNode("./fx:FRAME-REF", this.m_XmlNamespaceManager);
            XmlNode XmlFrame;
            IElementSuperUser frame, port;
            // The ID-REF value serves both as the key into FrameDictionary and as the element id
            // in the network data.
            string Id = XmlFrameRef.Attributes["ID-REF"].InnerText.Trim();
            // Get the FRAME element.
            if (!this.FrameDictionary.TryGetValue(Id, out XmlFrame))
            {
                // A 'FRAME' with the id {0} could not be found.
                m_SendMessage(MessageIDList.ID_00824, MessagePriority.High, this, null);
                throw new InvalidDataException();
            }
            else if (XmlFrame == null)
            {
                // A 'FRAME' with the id {0} could not be found.
                m_SendMessage(MessageIDList.ID_00824, MessagePriority.High, this, null);
                throw new InvalidDataException();
            }

            // On the first sighting, the channel connection must be made before ExploreFrame runs,
            // because ExploreFrame reads the cluster through the frame's channel parent.
            if (!m_ECUNetworkData.ContainsElement(Id))
            {
                frame = m_ECUNetworkData.CreateElement(Id, EElementType.ECUFrame);
                this.m_ECUNetworkData.ConnectElements(channelId, Id);
                this.m_ECUNetworkData.ConnectElements(portId, Id);
                ExploreFrame(XmlFrame, XmlFrameTriggering, frame);

                // Signal instances are explored only once per frame, together with its first
                // triggering.
                ExploreSignalInstances(XmlFrame, frame);
            }
            else
            {
                // The frame was already imported through another port, so only the port link is
                // added. This triggering's timing is not read again.
                port = m_ECUNetworkData.GetElement(portId);
                frame = m_ECUNetworkData.GetElement(Id);
                
                bool IsConnected = false;
                // Scans the port's frame children for this id so the same connection is not made
                // twice.
                foreach (IElementSuperUser Child in port.GetChilds(EElementType.ECUFrame))
                {
                    if (Child.Id == Id)
                    {
                        IsConnected = true;
                    }
                }
                if (!IsConnected)
                {
                    // An out port may only be linked to a frame that has no OutPort parent yet, so
                    // each frame has one sending ECU. In ports can share a frame freely.
                    if (((port.Type == EElementType.OutPort)) && (frame.GetParents(EElementType.OutPort).Count != 0))
                    {
                        // The FRAME with the id {0} is already assigned to another ECU.
                        m_SendMessage(MessageIDList.ID_00833, MessagePriority.High, this, frame.Id.ToString());
                        throw new InvalidDataException();
                    }
                    else
                    {
                        this.m_ECUNetworkData.ConnectElements(portId, Id);
                    }
                }
            }
        }

        #endregion
    }
}
