/*
 * Reads FlexRay frame timing from a FIBEX XML description into the ECU network data model, serving
 * as callbacks for a shared FIBEXCommunicationParser. RegisterEvents points the parser's request
 * delegates and events at this class's methods, so the generic parser calls back here to create or
 * find frames, build communication ids and check timings. Each frame is keyed by the slot id, base
 * cycle and cycle repetition read from one ABSOLUTELY-SCHEDULED-TIMING node.
 * CreateFramesWithTheTiming makes one ECUFrame per such node, and ExploreFrame fills its
 * parameters and attaches an absolutely scheduled timing element. Bad input is reported through
 * m_SendMessage and then aborts parsing with an InvalidDataException. RegisterEvents has to run
 * before these callbacks, because ExploreFrame uses the parser it stores.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using torneTec.FlexRayMM.DataManager.ECUNetworkReader.FIBEX;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;

namespace DataManager.InternalDesign.ECUNetworkReader.InternalDesign.FIBEX.FlexRay
{
    /// <summary>
    /// FlexRay specialisation of the FIBEX parser, holding the FlexRay rules for frame identity and
    /// timing.
    /// </summary>
    internal class FIBEXCommunicationParserFlexRay : SpecialisedFIBEXParser
    {
        #region Member Variables

        /// <summary>
        /// Set in RegisterEvents and used by ExploreFrame to hand triggering timing exploration
        /// back to the generic parser.
        /// </summary>
        private FIBEXCommunicationParser m_CommunicationParser;

        #endregion

        #region Constructor

        public FIBEXCommunicationParserFlexRay()
        {
        }

        #endregion

        #region SpecialisedParser Overrides

        /// <summary>
        /// Request delegates are assigned with =, replacing any earlier handler, while
        /// CheckFrameSender and the two Before...Analysis handlers are added with += and run
        /// alongside other subscribers.
        /// </summary>
        protected override void RegisterEvents(ParserInformation parserInfo)
        {
            m_CommunicationParser = parserInfo.m_FIBEXCommunicationParser;
            parserInfo.m_FIBEXCommunicationParser.GetFramesWithTheTimingRequest =
                new FIBEXCommunicationParser.GetFramesWithTheTimingDelegate(GetFramesWithTheTiming);
            parserInfo.m_FIBEXCommunicationParser.CreateFramesWithTheTimingRequest =
                new FIBEXCommunicationParser.CreateFramesWithTheTimingDelegate(CreateFramesWithTheTiming);
            parserInfo.m_FIBEXCommunicationParser.GetAbsloutelyScheduledTimingRequest =
                new FIBEXCommunicationParser.GetAbsloutelyScheduledTimingDelegate(GetAbsloutelyScheduledTiming);
            parserInfo.m_FIBEXCommunicationParser.GetCommunicationIdRequest =
                new FIBEXCommunicationParser.GetCommunicationIdDelegate(GetCommunicationId);
            parserInfo.m_FIBEXCommunicationParser.CheckFrameSenderEvent +=
                new FIBEXCommunicationParser.CheckFrameSenderDelegate(CheckFrameSender);
            parserInfo.m_FIBEXCommunicationParser.BeforeCyclicTimingAnalysisEvent
                +=
                new FIBEXCommunicationParser.BeforeCyclicTimingAnalysisDelegate(
                    BeforeCyclicTimingAnalysis);
            parserInfo.m_FIBEXCommunicationParser.BeforeEventTimingAnalysisEvent +=
                new FIBEXCommunicationParser.BeforeEventTimingAnalysisDelegate(
                    BeforeEventTimingAnalysis);
            parserInfo.m_FIBEXCommunicationParser.AnalyseTimingAgainRequest =
                new FIBEXCommunicationParser.AnalyseTimingAgainDelegate(AnalyseTimingAgain);
        }

        /// <summary>
        /// Rejects a frame that has more than one OutPort parent, unless its content type is one of
        /// the two CCP configured types. The first offending frame ends the loop through the
        /// exception.
        /// </summary>
        public void CheckFrameSender(IList<IElementSuperUser> Frames)
        {
            foreach (IElementSuperUser frame in Frames)
            {
                if ((frame.GetParents(EElementType.OutPort).Count > 1) &&
                    ((EFrameContentType) frame.GetParameter("FrameContentType").Value != EFrameContentType.CCP_RUNTIME_CONFIGURED) &&
                    ((EFrameContentType) frame.GetParameter("FrameContentType").Value != EFrameContentType.CCP_PRE_CONFIGURED))
                {
                    // The error names the frame by its FibexId before the parse is aborted.
                    m_SendMessage(MessageIDList.ID629, MessagePriority.ERROR, this,
                                  frame.GetParameter("FibexId").Value.ToString());
                    throw new System.IO.InvalidDataException();
                }
            }
        }

        /// <summary>
        /// For example, slot 5, base cycle 0 and repetition 4 give "5_0_4".
        /// </summary>
        public string GetCommunicationId(IElement frame)
        {
            //convert the slotId, base cycle and cycle repetition to string and concatenate them
            int slotId = Convert.ToInt32(frame.GetParameter("SlotId").Value);
            int baseCycle = Convert.ToInt32(frame.GetParameter("BaseCycle").Value);
            int cycleRepition = Convert.ToInt32(frame.GetParameter("CycleRepetition").Value);
            return 
                String.Concat(new object[] { slotId, "_", baseCycle, "_", cycleRepition});
        }

        /// <summary>
        /// Looks up frames that already exist for the timings of a frame triggering, instead of
        /// creating them, and returns at most one frame per timing node.
        /// </summary>
        private IList<IElementSuperUser> GetFramesWithTheTiming(XmlNode XmlFrameTriggering, ref int slotIdsCount,
                                                                        string frameId)
        {
            IList<IElementSuperUser> Frames = new List<IElementSuperUser>();
            XmlNodeList XmlAbsolutelyScheduledTimings =
                XmlFrameTriggering.SelectNodes("./fx:TIMINGS/fx:ABSOLUTELY-SCHEDULED-TIMING",
                                               m_XmlNamespaceManager);
            // The count is written before the empty check, so a caller receives 0 just before the
            // exception is thrown.
            slotIdsCount = XmlAbsolutelyScheduledTimings.Count;
            if (XmlAbsolutelyScheduledTimings.Count == 0)
            {
                m_SendMessage(MessageIDList.ID634, MessagePriority.ERROR, this,
                              XmlFrameTriggering.Attributes["ID"].InnerText.Trim());
                throw new System.IO.InvalidDataException();
            }
            int ID, BC, CR;
            int slotId, baseCycle, cycleRepition;
            foreach (XmlNode XmlAbsolutelyScheduledTiming in XmlAbsolutelyScheduledTimings)
            {
                GetAbsloutelyScheduledTiming(XmlAbsolutelyScheduledTiming, out ID, out BC, out CR);

                // Every ECUFrame element is scanned for each timing node, so the work grows as
                // timings times frames.
                foreach (IElementSuperUser Frame in m_ECUNetworkData.GetElements(EElementType.ECUFrame))
                {
                    slotId = Convert.ToInt32(Frame.GetParameter("SlotId").Value);
                    baseCycle = Convert.ToInt32(Frame.GetParameter("BaseCycle").Value);
                    cycleRepition = Convert.ToInt32(Frame.GetParameter("CycleRepetition").Value);
                    // A frame matching on slot, base cycle and repetition is still skipped
                    // (continue) when its id does not contain frameId. This is a substring test,
                    // because created ids have the form frameId_slot_base_repetition. The first
                    // frame that passes both tests is added and ends the scan (break).
                    if ((ID == slotId) && (BC == baseCycle) && (CR == cycleRepition))
                    {
                        if (Frame.Id.Contains(frameId))
                        {
                            Frames.Add(Frame);
                        } else
                        {
                            continue;
                        }

                        break;
                    }
                }
            }

            return Frames;
        }

        /// <summary>
        /// Returns one frame for each timing node of the triggering. If an element with the
        /// composed id already exists, it is reused rather than duplicated, and ExploreFrame runs
        /// only for newly created frames.
        /// </summary>
        public IList<IElementSuperUser> CreateFramesWithTheTiming(XmlNode XmlFrameTriggering, string XmlFrameId,
                                                                         bool exploreTiming)
        {
            IList<IElementSuperUser> Frames = new List<IElementSuperUser>();

            string XmlFrameTriggeringId = XmlFrameTriggering.Attributes["ID"].InnerText.Trim();
            XmlNode XmlFrame;
            // Two failures are reported differently: an id unknown to the dictionary sends ID654
            // with that id, while a known id whose node is null sends ID594.
            if (!m_DictionaryManager.TryGetFIBEXNode(EFIBEXNodeType.Frame, XmlFrameId, out XmlFrame))
            {
                m_SendMessage(MessageIDList.ID654, MessagePriority.ERROR, this, XmlFrameId);
                throw new System.IO.InvalidDataException();
            } else if (XmlFrame == null)
            {
                m_SendMessage(MessageIDList.ID594, MessagePriority.ERROR, this,null);
                throw new System.IO.InvalidDataException();
            }

            XmlNodeList XmlAbsolutelyScheduledTimings =
                XmlFrameTriggering.SelectNodes("./fx:TIMINGS/fx:ABSOLUTELY-SCHEDULED-TIMING",
                                               m_XmlNamespaceManager);
            // A triggering without any absolutely scheduled timing cannot yield a frame, so it is
            // rejected with the triggering id.
            if (XmlAbsolutelyScheduledTimings.Count == 0)
            {
                m_SendMessage(MessageIDList.ID634, MessagePriority.ERROR, this,
                              XmlFrameTriggering.Attributes["ID"].InnerText.Trim());
                throw new System.IO.InvalidDataException();
            }

            int ID, BC, CR;
            string FrameId;

            foreach (XmlNode XmlAbsolutelyScheduledTiming in XmlAbsolutelyScheduledTimings)
            {
                GetAbsloutelyScheduledTiming(XmlAbsolutelyScheduledTiming, out ID, out BC, out CR);
                // For example, XmlFrameId "F1" with slot 12, base cycle 1 and repetition 2 gives
                // "F1_12_1_2".
                FrameId = new StringBuilder().Append(XmlFrameId).Append("_").Append(ID).Append("_").Append(BC).Append(
                    "_").Append(
                        CR).ToString();
                IElementSuperUser Frame;

                if (m_ECUNetworkData.ContainsElement(FrameId))
                {
                    Frame = m_ECUNetworkData.GetElement(FrameId);
                } else
                {
                    Frame = m_ECUNetworkData.CreateElement(FrameId, EElementType.ECUFrame);
                    // FibexId is set before ExploreFrame, which uses it in the payload length
                    // error.
                    Frame.GetParameter("FibexId").Value = XmlFrameId;
                    ExploreFrame(XmlFrame, XmlFrameTriggering, XmlAbsolutelyScheduledTiming, Frame, exploreTiming);
                }
                Frames.Add(Frame);
            }

            return Frames;
        }

        /// <summary>
        /// Fills a new frame from its FIBEX frame node and one timing node, creates its timing
        /// element and, if asked, lets the generic parser explore the triggering timing.
        /// </summary>
        private void ExploreFrame(XmlNode XmlFrame, XmlNode XmlFrameTriggering, XmlNode XmlAbsolutelyScheduledTiming,
                                  IElementSuperUser frame, bool exploreTiming)
        {
            ExploreXmlCommonElementDetails(XmlFrame.FirstChild, frame);

            XmlNode XmlFrameType = XmlFrame.SelectSingleNode("./fx:FRAME-TYPE", m_XmlNamespaceManager);
            // FRAME-TYPE text is mapped to a content type. The XCP values map to the CCP enum
            // members, and any unknown text becomes Undefined.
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
                case "XCP_PRE_CONFIGURED":
                    frame.GetParameter("FrameContentType").Value = EFrameContentType.CCP_PRE_CONFIGURED;
                    break;
                case "XCP_RUNTIME_CONFIGURED":
                    frame.GetParameter("FrameContentType").Value = EFrameContentType.CCP_RUNTIME_CONFIGURED;
                    break;
                case "SERVICE":
                    frame.GetParameter("FrameContentType").Value = EFrameContentType.Service;
                    break;
                default:
                    frame.GetParameter("FrameContentType").Value = EFrameContentType.Undefined;
                    break;
            }

            XmlNode XmlPayloadLength = XmlFrame.SelectSingleNode("./fx:BYTE-LENGTH", m_XmlNamespaceManager);
            frame.GetParameter("PayloadLength").Value =
                Convert.ToInt32(XmlPayloadLength.InnerText.Trim(), m_FormatProvider);

            // The payload is capped at 254 bytes: 254 passes and 255 is reported with ID629 and
            // aborts.
            if (Convert.ToInt32(frame.GetParameter("PayloadLength").Value, m_FormatProvider) > 254)
            {
                m_SendMessage(MessageIDList.ID629, MessagePriority.ERROR, this,
                              frame.GetParameter("FibexId").Value.ToString());
                throw new System.IO.InvalidDataException();
            }

            int SlotId;
            int BaseCycle;
            int CycleRepetition;
            // The same timing node that built the frame id is read again here, so the stored slot,
            // base cycle and repetition match the id's suffix.
            GetAbsloutelyScheduledTiming(XmlAbsolutelyScheduledTiming,
                                         out SlotId, out BaseCycle, out CycleRepetition);

            frame.GetParameter("SlotId").Value = Convert.ToInt32(SlotId, m_FormatProvider);
            frame.GetParameter("BaseCycle").Value = Convert.ToInt32(BaseCycle, m_FormatProvider);
            frame.GetParameter("CycleRepetition").Value = Convert.ToInt32(CycleRepetition, m_FormatProvider);

            // the absolutely scheduled timing of the frame, from which the LPDUs are built (LPDUsCreator)
            IElementSuperUser absolutelyScheduledTiming = m_ECUNetworkData.CreateElement("AST_" + frame.Id, EElementType.ECUAbsolutelyScheduledTiming);
            // The timing element's id is "AST_" plus the frame id, for example "AST_F1_12_1_2",
            // and it is connected to its frame.
            m_ECUNetworkData.ConnectElements(frame.Id, absolutelyScheduledTiming.Id);
            absolutelyScheduledTiming.GetParameter("BaseCycle").Value = BaseCycle;
            absolutelyScheduledTiming.GetParameter("CycleRepetition").Value = CycleRepetition;

            // When exploreTiming is false, no cyclic or event timing is read for this frame. The
            // frame is passed both as the element and as the frame argument.
            if (exploreTiming)
            {
                m_CommunicationParser.ExploreTriggeringTiming(XmlFrameTriggering, frame, frame);
            }
        }

        /// <summary>
        /// Sets the triggering type from the slot id and warns if there is more than one cyclic timing.
        /// </summary>
        public void BeforeCyclicTimingAnalysis(XmlNodeList XmlCyclicTimings, ref EFrameTriggeringType TriggeringType,
                                               IElement frame, XmlNode XmlFrameTriggering)
        {
            // Chooses Static when the slot id is at most the cluster's gNumberOfStaticSlots,
            // otherwise Periodic. For example, with 60 static slots, slot 60 is Static and slot 61
            // is Periodic.
            int slotId = Convert.ToInt32(frame.GetParameter("SlotId").Value);
            string XmlFrameTriggeringId = XmlFrameTriggering.Attributes["ID"].Value.Trim();
            // The cluster id is read from the triggering's grandparent XML node. The element with
            // that id is looked up, and its first Cluster parent holds the static slot count.
            string XmlClusterId = XmlFrameTriggering.ParentNode.ParentNode.Attributes["ID"].Value.Trim();
            IElementSuperUser XmlCluster = m_ECUNetworkData.GetElement(XmlClusterId);
            IElementSuperUser Cluster = (IElementSuperUser) XmlCluster.GetParents(EElementType.Cluster)[0];
            if (slotId <= Convert.ToUInt32(Cluster.GetParameter("gNumberOfStaticSlots").Value, m_FormatProvider))
            {
                TriggeringType = EFrameTriggeringType.Static;
            } else
            {
                TriggeringType = EFrameTriggeringType.Periodic;
            }

            // Several cyclic timings only produce a warning, naming the tag and the triggering,
            // and analysis continues.
            if (XmlCyclicTimings.Count > 1)
            {
                m_SendMessage(MessageIDList.ID631, MessagePriority.WARNING, this, "CYCLIC-TIMING",
                              XmlFrameTriggeringId);
            }
        }

        ///<summary>
        /// Warns if there is more than one event controlled timing and rejects event controlled timing for a static triggering
        /// </summary>
        public void BeforeEventTimingAnalysis(XmlNodeList XmlEventControlledTimings,
                                              EFrameTriggeringType TriggeringType, IElementSuperUser timingElement,
                                              string XmlFrametriggeringId)
        {
            if (XmlEventControlledTimings.Count > 1)
            {
                m_SendMessage(MessageIDList.ID631, MessagePriority.WARNING, this, "EVENT-CONTROLLED-TIMING",
                              XmlFrametriggeringId);
            }
            // Event controlled timing on a static triggering is fatal. The message depends on
            // whether the element is a frame or a subframe, but the exception is thrown for any
            // element type, even when no message was sent.
            if (TriggeringType == EFrameTriggeringType.Static)
            {
                if (timingElement.Type == EElementType.ECUFrame)
                {
                    m_SendMessage(MessageIDList.ID635, MessagePriority.ERROR, this,
                                  timingElement.GetParameter("FibexId").Value.ToString());
                } else if (timingElement.Type == EElementType.ECUSubFrame)
                {
                    m_SendMessage(MessageIDList.ID636, MessagePriority.ERROR, this,
                                  timingElement.GetParameter("FibexId").Value.ToString());
                }
                throw new System.IO.InvalidDataException();
            }
        }

        ///<summary>
        /// Reports that the timings of the frame are analysed again
        /// </summary>
        public void AnalyseTimingAgain(XmlNode XmlFrameTriggering, IElementSuperUser Frame)
        {
            // Only reports warning ID624 with the frame's FibexId. The re-analysis itself is left
            // to the caller.
            m_SendMessage(MessageIDList.ID624, MessagePriority.WARNING, this, "Timings",
                          Frame.GetParameter("FibexId").Value.ToString());
        }

        /// <summary>
        /// Reads slot id, base cycle and cycle repetition from the child elements, matched by local
        /// name and ignoring any others. Missing children leave 0, and a later child overwrites an
        /// earlier one that set the same output.
        /// </summary>
        public void GetAbsloutelyScheduledTiming(XmlNode XmlAbsolutelyScheduledTiming,
                                                 out int ID, out int BC, out int CR)
        {
            ID = 0;
            BC = 0;
            CR = 0;
            foreach (XmlNode XmlChildNode in XmlAbsolutelyScheduledTiming.ChildNodes)
            {
                switch (XmlChildNode.LocalName)
                {
                    case "SLOT-ID":
                        ID = Convert.ToInt32(XmlChildNode.InnerText.Trim(), m_FormatProvider);
                        break;
                    // A CYCLE-COUNTER value becomes the base cycle, and the repetition is set to
                    // the cluster's NumberOfCycles. For example, counter 3 with 64 cycles gives
                    // base 3 and repetition 64, which selects a single cycle of the full cycle
                    // count.
                    case "CYCLE-COUNTER":
                        BC = Convert.ToInt32(XmlChildNode.InnerText.Trim(), m_FormatProvider);
                        // NumberOfCycles is read from the first Cluster element. If it has no
                        // value, the repetition cannot be derived, so ID653 is reported and
                        // parsing stops.
                        if (m_ECUNetworkData.GetElements(EElementType.Cluster)[0].GetParameter("NumberOfCycles").
                                Value == null)
                        {
                            m_SendMessage(MessageIDList.ID653, MessagePriority.ERROR, this, null);
                            throw new System.IO.InvalidDataException();
                        }
                        int numberOfCycles =
                            Convert.ToInt32(
                                m_ECUNetworkData.GetElements(EElementType.Cluster)[0].GetParameter("NumberOfCycles").
                                    Value, m_FormatProvider);
                        CR = numberOfCycles;
                        break;
                    case "BASE-CYCLE":
                        BC = Convert.ToInt32(XmlChildNode.InnerText.Trim(), m_FormatProvider);
                        break;
                    // CYCLE-REPETITION is taken as given. If it follows a CYCLE-COUNTER, it
                    // replaces the repetition derived there.
                    case "CYCLE-REPETITION":
                        CR = Convert.ToInt32(XmlChildNode.InnerText.Trim(), m_FormatProvider);
                        break;
                }
            }
        }

        #endregion
    }
}
