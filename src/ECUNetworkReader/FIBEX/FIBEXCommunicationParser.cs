#region Imported Namespaces

// System namespaces
using System;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;

using torneTec.FlexRayMM.MessageManager.Interfaces;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;

#endregion Imported Namespaces

#region Namespace Definition

namespace torneTec.FlexRayMM.DataManager.ECUNetworkReader.FIBEX
{
#endregion Namespace Definition

    #region FIBEXCommunicationParser

    internal class FIBEXCommunicationParser : FIBEXParser
    {
    #region Class Constructors
        public FIBEXCommunicationParser()
        {
        }
    #endregion Class Constructors

    #region Public Methods

        /// <summary>
        /// This method is used to explore the Signal Instances
        /// </summary>
        /// <param name="XmlFrameTriggering">Xml Frame triggering</param>
        /// <param name="signalInstanceId">Signal Instance id</param>
        /// <param name="portId">Port id</param>
        /// <param name="channelId">Channel id</param>
        /// <param name="signalId">Signal id</param>
        public void ExploreSignalInstance(XmlNode XmlFrameTriggering, string signalInstanceId, string portId, string channelId, string signalId, string XmlPortId)
        {
            // Links one FIBEX signal instance, reached through one frame triggering, to a port. It
            // finds the FIBEX frame behind the triggering and makes sure the frame elements exist
            // and carry timing. It ties those frames to the channel, then finds or creates one
            // signal-instance element per frame and connects frame and instance to the port. A
            // null signalId accepts every ordered signal of a signal group, while a non-null one
            // accepts only the matching ordered signal. A referenced node missing from the
            // dictionary sends a message and throws InvalidDataException.
            XmlNode XmlFrameRef;
            IList<IElementSuperUser> Frames;
            IElementSuperUser SignalInstance;
            XmlNode XmlSignalInstance;

            // The trimmed triggering id is later compared against each frame's FrameTriggeringId
            // list, to tell whether this triggering's timing has already been read onto that
            // frame.
            string XmlFrameTriggeringId = XmlFrameTriggering.Attributes["ID"].Value.Trim();
            string test;

            // GetFramesWithTheTiming fills this through ref with the number of slots the
            // triggering expects. When it differs from the number of frames returned, the whole
            // frame list is replaced by newly created frames.
            int SlotIdsCount = 0;
            Boolean CyclicCheck = false;

            // A triggering refers either to a whole frame (FRAME-REF) or to a sub-frame
            // (SUB-FRAME-REF). CyclicCheck records which case applies and is passed to
            // CreateFramesWithTheTiming as its exploreTiming flag.
            XmlFrameRef = XmlFrameTriggering.SelectSingleNode(@"./fx:FRAME-REF", m_XmlNamespaceManager);

            if (XmlFrameRef != null)
            {
               CyclicCheck = true;
                test = XmlFrameRef.Attributes["ID-REF"].InnerText.Trim();
            }
            else
            {
                CyclicCheck = false;
                // With no FRAME-REF present, a SUB-FRAME-REF is expected, and its ID-REF must name
                // a sub-frame known to the dictionary manager.
                XmlFrameRef = XmlFrameTriggering.SelectSingleNode(@"./fx:SUB-FRAME-REF", m_XmlNamespaceManager);

                string test1 = XmlFrameRef.Attributes["ID-REF"].InnerText.Trim();
                if (!m_DictionaryManager.ContainsFIBEXNode(EFIBEXNodeType.SubFrame, test1))
                {
                    m_SendMessage(MessageIDList.Message0824, MessagePriority.Low, this, null);
                    throw new System.IO.InvalidDataException();
                }

                // The builder is shared by every method of the class, so it is cleared first and
                // turned into a string as soon as the XPath is complete, before any other call can
                // reuse it.
                m_StringBld.Length = 0;
                m_StringBld.Append("/fx:FIBEX/fx:ELEMENTS/fx:FRAMES/fx:FRAME/fx:MULTIPLEXERS/fx:MULTIPLEXER/fx:DATA/fx:SUB-FRAMES/fx:SUB-FRAME[normalize-space(@ID) = '");
                m_StringBld.Append(test1);
                m_StringBld.Append("']");
                XmlNode sub = m_XmlRoot.SelectSingleNode(m_StringBld.ToString(), m_XmlNamespaceManager);
                // Climbs five levels from the SUB-FRAME through SUB-FRAMES, DATA, MULTIPLEXER and
                // MULTIPLEXERS to the FRAME that owns the sub-frame. That frame's ID then serves
                // as the frame id for the lookups below, just as in the FRAME-REF branch.
                XmlFrameRef = sub.ParentNode.ParentNode.ParentNode.ParentNode.ParentNode;
                test = XmlFrameRef.Attributes["ID"].InnerText.Trim();
            }

            // At this point test holds the FIBEX frame id in both branches, so the frame lookup
            // and creation delegates do not need to know which kind of reference the triggering
            // used.
            Frames = GetFramesWithTheTiming(XmlFrameTriggering, ref SlotIdsCount, test);

            // With no matching frame elements yet, they are created, and the loop below is
            // skipped. Inside this method, timing for freshly created frames therefore comes only
            // from whatever the creation delegate does.
            if (Frames.Count == 0)
            {
                Frames = CreateFramesWithTheTiming(XmlFrameTriggering, test, CyclicCheck);
            }
            else
            {
                // Example: the triggering expects 3 slots but only 2 frames are found, so the 2
                // are discarded in favour of a newly created set. The timing loop then runs over
                // the created frames.
                if (SlotIdsCount != Frames.Count)
                {
                    Frames = CreateFramesWithTheTiming(XmlFrameTriggering, test, CyclicCheck);
                }
                foreach (IElementSuperUser Frame in Frames)
                {
                    // For a whole-frame triggering, the timing hangs on the frame itself, and the
                    // frame is also passed as its own owner. A null FrameTriggeringType means no
                    // timing was read yet. Otherwise AnalyseTimingAgain runs only for a triggering
                    // id not yet in the frame's list, so the same triggering is not analysed
                    // twice.
                    if (XmlFrameTriggering.SelectSingleNode(@"./fx:FRAME-REF", m_XmlNamespaceManager) != null)
                    {
                        if (Frame.GetParameter("FrameTriggeringType").Value == null)
                        {
                            ExploreTriggeringTiming(XmlFrameTriggering, Frame, Frame);
                        }
                        else
                        {
                            // The cast relies on FrameTriggeringId holding an IList<string>, which
                            // is the list that ExploreTriggeringTiming appends each analysed
                            // triggering id to.
                            IList<string> ids = (IList<string>)Frame.GetParameter("FrameTriggeringId").Value;
                            if ((!(ids.Contains(XmlFrameTriggeringId))) && AnalyseTimingAgain != null)
                            {
                                AnalyseTimingAgain(XmlFrameTriggering, Frame);
                            }
                        }
                    }
                    else
                    {
                        // For a sub-frame triggering, the timing belongs to the sub-frame element
                        // with the matching FibexId inside the frame's multiplexers. The owning
                        // frame is passed as the third argument so the timing hooks see it.
                        XmlNode XmlSubFrameRef = XmlFrameTriggering.SelectSingleNode(@"./fx:SUB-FRAME-REF", m_XmlNamespaceManager);
                        string XmlSubFrameId = XmlSubFrameRef.Attributes["ID-REF"].InnerText.Trim();

                        if (!m_DictionaryManager.ContainsFIBEXNode(EFIBEXNodeType.SubFrame, XmlSubFrameId))
                        {
                            m_SendMessage(MessageIDList.Message0824, MessagePriority.Low, this, null);
                            throw new System.IO.InvalidDataException();
                        }

                        foreach (IElement MultiPlexer in Frame.GetChilds(EElementType.ECUFrameMultiplexer))
                        {

                            foreach (IElement subFrame in MultiPlexer.GetChilds(EElementType.ECUSubFrame))
                            {
                                if (((string)subFrame.GetParameter("FibexId").Value).Equals(XmlSubFrameId))
                                {
                                    if (subFrame.GetParameter("FrameTriggeringType").Value == null)
                                    {
                                        ExploreTriggeringTiming(XmlFrameTriggering, (IElementSuperUser)subFrame, Frame);
                                    }
                                    else
                                    {
                                        IList<string> ids = (IList<string>)subFrame.GetParameter("FrameTriggeringId").Value;
                                        if (!(ids.Contains(XmlFrameTriggeringId)))
                                        {
                                            // A sub-frame already typed by a different triggering
                                            // only gets a high-priority message here. No exception
                                            // is thrown, and no second timing analysis is done.
                                            m_SendMessage(MessageIDList.Message0879, MessagePriority.High, this, "Timings", ((string)subFrame.GetParameter("FibexId").Value).ToString());
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }

            // This optional hook receives the final frame list before any channel or port links
            // are made, so it sees frames whether they were found or just created.
            if (CheckFrameSender != null)
            {
                CheckFrameSender(Frames);
            }

            // the frames are sent on the channel of the port
            foreach (IElementSuperUser Frame in Frames)
            {
                // The channel's parents are checked first so that a frame already on the channel
                // is not connected to it a second time.
                if (!Frame.GetParents(EElementType.Channel).Contains(m_ECUNetworkData.GetElement(channelId)))
                {
                    m_ECUNetworkData.ConnectElements(channelId, Frame.Id);
                }
            }

            // The signal instance node must both be in the dictionary and be non-null. Either
            // failure sends a message and aborts the whole exploration.
            if (!m_DictionaryManager.TryGetFIBEXNode(EFIBEXNodeType.SignalInstance, signalInstanceId, out XmlSignalInstance))
            {
                m_SendMessage(MessageIDList.Message0907, MessagePriority.Low, this, signalInstanceId);
                throw new System.IO.InvalidDataException();
            }

            if (XmlSignalInstance == null)
            {
                m_SendMessage(MessageIDList.Message0824, MessagePriority.Low, this, null);
                throw new System.IO.InvalidDataException();
            }

            XmlNode XmlSignalGroup = null;
            XmlNode XmlSignalGroupRef;

            // Child positions decide which node is the reference. When the first child is
            // SEQUENCE-NUMBER, it is the second child. Otherwise it is the third child, after the
            // bit position and byte-order children. That node is either a SIGNAL-GROUP-REF or the
            // signal reference later passed on as XmlSignalRef.
            XmlSignalGroupRef = XmlSignalInstance.FirstChild;
            if (XmlSignalGroupRef.LocalName == "SEQUENCE-NUMBER")
            {
                XmlSignalGroupRef = XmlSignalInstance.FirstChild.NextSibling;
            }
            else
            {
                XmlSignalGroupRef = XmlSignalInstance.FirstChild.NextSibling.NextSibling;
            }
            // Only a signal group reference loads XmlSignalGroup. Otherwise it stays null, and the
            // plain per-signal path below is used.
            if (XmlSignalGroupRef.LocalName == "SIGNAL-GROUP-REF")
            {
                if (!m_DictionaryManager.TryGetFIBEXNode(EFIBEXNodeType.SignalGroup, XmlSignalGroupRef.Attributes["ID-REF"].Value.Trim(), out XmlSignalGroup))
                {
                    m_SendMessage(MessageIDList.Message0824, MessagePriority.Low, this, null);
                    throw new System.IO.InvalidDataException();
                }
                if (XmlSignalGroup == null)
                {
                    m_SendMessage(MessageIDList.Message0824, MessagePriority.Low, this, null);
                    throw new System.IO.InvalidDataException();
                }
            }

            foreach (IElementSuperUser Frame in Frames)
            {
                // On the signal-group path, one signal-instance element is made per accepted
                // ordered signal and keyed with the group id. With a group of 3 signals and a null
                // signalId, that gives 3 elements per frame. The continue then skips the plain
                // path for this frame.
                if (XmlSignalGroup != null)
                {
                    /*
                     * This block is to handle the case where ordered signals are referred by the signalgroup.
                     * In this case it is required to identify the correct ordered signal.
                     */

                    XmlNodeList XmlOrderedSignals = XmlSignalGroup.SelectNodes("./fx:ORDERED-SIGNALS/fx:ORDERED-SIGNAL", m_XmlNamespaceManager);
                    foreach (XmlNode XmlOrderedSignal in XmlOrderedSignals)
                    {
                        // An ordered signal's last child is taken as its SIGNAL-REF, and the
                        // signal it names must already be known to the dictionary manager.
                        string XmlSignalId = XmlOrderedSignal.LastChild.Attributes["ID-REF"].Value.Trim();
                        if (!m_DictionaryManager.ContainsFIBEXNode(EFIBEXNodeType.Signal, XmlSignalId))
                        {
                            m_SendMessage(MessageIDList.Message0906, MessagePriority.Low, this, XmlSignalId);
                            throw new System.IO.InvalidDataException();
                        }

                        // This reads as: signalId is set and equal, or signalId is null. A null
                        // signalId accepts every ordered signal of the group.
                        if ((signalId != null) && XmlSignalId.Equals(signalId) || signalId == null)
                        {
                            SignalInstance = GetSignalInstanceWithTheTiming(XmlFrameTriggering, signalInstanceId, Frame, XmlOrderedSignal.LastChild, XmlSignalGroup);
                            if (SignalInstance == null)
                            {
                                SignalInstance = CreateSignalInstancesWithTheTiming(XmlFrameTriggering, signalInstanceId, Frame, XmlOrderedSignal.LastChild, XmlSignalGroup, XmlPortId);
                            }
                            // The frame is attached to the port only if it is not already one of
                            // the port's ECUFrame children.
                            if (!(m_ECUNetworkData.GetElement(portId).GetChilds(EElementType.ECUFrame).Contains(Frame)))
                            {
                                m_ECUNetworkData.ConnectElements(portId, Frame.Id);
                            }  
                            m_ECUNetworkData.ConnectElements(portId, SignalInstance.Id);
                        }
                    }
                    continue;
                }

                // On the plain path, XmlSignalGroupRef holds the signal reference and
                // XmlSignalGroup is null, so the element key gets no group suffix.
                SignalInstance = GetSignalInstanceWithTheTiming(XmlFrameTriggering, signalInstanceId, Frame, XmlSignalGroupRef, XmlSignalGroup);
                if (SignalInstance == null)
                {
                    SignalInstance = CreateSignalInstancesWithTheTiming(XmlFrameTriggering, signalInstanceId, Frame, XmlSignalGroupRef, XmlSignalGroup, XmlPortId);
                }
                if (!(m_ECUNetworkData.GetElement(portId).GetChilds(EElementType.ECUFrame).Contains(Frame)))
                {
                    m_ECUNetworkData.ConnectElements(portId, Frame.Id);
                }
                // Both links are guarded, so calling this again for the same port, frame and
                // instance adds no second connection.
                if (!(m_ECUNetworkData.GetElement(portId).GetChilds(EElementType.ECUSignalInstance).Contains(SignalInstance)))
                {
                    m_ECUNetworkData.ConnectElements(portId, SignalInstance.Id);
                }              
            }             
        }

        /// <summary>
        /// This method identifies the signal instance referred by FIBEX signal instance id.
        /// </summary>
        /// <param name="XmlSignalInstanceId">Xml Signal Instance id</param>
        /// <param name="frame">FIBEX frame</param>
        /// <param name="XmlSignalRef">Xml signal ref</param>
        /// <param name="XmlSignalGroup">Xml signal group</param>
        /// <returns></returns>
        private IElementSuperUser GetSignalInstanceWithTheTiming(XmlNode XmlFrameTriggering, string XmlSignalInstanceId, IElementSuperUser frame, XmlNode XmlSignalRef, XmlNode XmlSignalGroup)
        {
            // Finds an existing signal-instance element by the same key that
            // CreateSignalInstancesWithTheTiming builds. It returns null when there is none, which
            // tells the caller to create one. The referenced signal is validated first, and an
            // unknown signal throws.
            IElementSuperUser SignalInstance = null;
            string FrameTriggeringId;
            string ELEMENT_SIGNAL_INSTANCE;
            string SignalGroupShortName;

            FrameTriggeringId = XmlFrameTriggering.Attributes["ID"].InnerText.Trim();

            string XmlSignalId = XmlSignalRef.Attributes["ID-REF"].Value.Trim();

            if (!m_DictionaryManager.ContainsFIBEXNode(EFIBEXNodeType.Signal, XmlSignalId))
            {
                m_SendMessage(MessageIDList.Message0906, MessagePriority.Low, this, XmlSignalId);
                throw new System.IO.InvalidDataException();
            }

            // The key joins the instance id, the frame's communication id and, inside a group, the
            // group id with underscores. For example, "SI1", "C7" and group "SG1" give
            // "SI1_C7_SG1". This must match the key built at creation, or a lookup would miss and
            // a second element would be created.
            ELEMENT_SIGNAL_INSTANCE = XmlSignalInstanceId + "_" + GetCommunicationId(frame);

            if (XmlSignalGroup != null)
            {
                SignalGroupShortName = XmlSignalGroup.Attributes["ID"].Value.Trim();
                ELEMENT_SIGNAL_INSTANCE = ELEMENT_SIGNAL_INSTANCE + "_" + SignalGroupShortName;
            }

            if (m_ECUNetworkData.ContainsElement(ELEMENT_SIGNAL_INSTANCE))
            {
                SignalInstance = m_ECUNetworkData.GetElement(ELEMENT_SIGNAL_INSTANCE);
            }

            return SignalInstance;
        }

        /// <summary>
        /// This method creates Signal Instances
        /// </summary>
        /// <param name="XmlSignalInstanceId">Xml Signal Instance Id</param>
        /// <param name="frame">FIBEX frame</param>
        /// <param name="XmlSignalRef">Xml Signal ref</param>
        /// <returns></returns>
        private IElementSuperUser CreateSignalInstancesWithTheTiming(XmlNode XmlFrameTriggering, string XmlSignalInstanceId, IElementSuperUser frame, XmlNode XmlSignalRef, XmlNode XmlSignalGroup, string XmlPortId)
        {
            // Creates the signal-instance element under the frame and stores its FIBEX id.
            // ExploreSignalInstances then fills in position, signal, coding and sub-frame. An
            // unknown instance or an unknown referenced signal sends a message and throws.
            IElementSuperUser SignalInstance = null;
            XmlNode XmlSignalInstance;
            string FrameTriggeringId;
            string SignalGroupShortName;
            string ELEMENT_SIGNAL_INSTANCE;


            FrameTriggeringId = XmlFrameTriggering.Attributes["ID"].InnerText.Trim();

            if (!m_DictionaryManager.TryGetFIBEXNode(EFIBEXNodeType.SignalInstance, XmlSignalInstanceId, out XmlSignalInstance))
            {
                m_SendMessage(MessageIDList.Message0907, MessagePriority.Low, this, XmlSignalInstanceId);
                throw new System.IO.InvalidDataException();
            }
            if (XmlSignalInstance == null)
            {
                m_SendMessage(MessageIDList.Message0824, MessagePriority.Low, this, null);
                throw new System.IO.InvalidDataException();
            }


            string XmlSignalId = XmlSignalRef.Attributes["ID-REF"].Value.Trim();

            if (!m_DictionaryManager.ContainsFIBEXNode(EFIBEXNodeType.Signal, XmlSignalId))
            {
                m_SendMessage(MessageIDList.Message0906, MessagePriority.Low, this, XmlSignalId);
                throw new System.IO.InvalidDataException();
            }

            // This uses the same key scheme as GetSignalInstanceWithTheTiming. Callers look the
            // key up first and create the element only on a miss.
            ELEMENT_SIGNAL_INSTANCE = XmlSignalInstanceId + "_" + GetCommunicationId(frame);

            if (XmlSignalGroup != null)
            {
                SignalGroupShortName = XmlSignalGroup.Attributes["ID"].Value.Trim();
                ELEMENT_SIGNAL_INSTANCE = ELEMENT_SIGNAL_INSTANCE + "_" + SignalGroupShortName;
            }

            SignalInstance = m_ECUNetworkData.CreateElement(ELEMENT_SIGNAL_INSTANCE, EElementType.ECUSignalInstance);
            SignalInstance.GetParameter("FibexId").Value = XmlSignalInstanceId;
            // The instance is linked to the frame before ExploreSignalInstances runs. That method
            // then attaches the signal and any sub-frame to the same instance.
            m_ECUNetworkData.ConnectElements(frame.Id, SignalInstance.Id);

            this.ExploreSignalInstances(XmlFrameTriggering, XmlSignalInstance, SignalInstance, frame, XmlSignalRef, XmlSignalGroup, XmlPortId);            

            return SignalInstance;
        }

       
        /// <summary>
        /// Reads the TIMINGS of a frame triggering into timing elements under timingElement and
        /// derives a triggering type. The type starts as Cyclic, and a hook may change it. Each
        /// cyclic timing makes it Predefined unless it is Static. Each event timing turns
        /// Predefined into EventPredefined and any other type into Spontaneous. Any request timing
        /// sets it to Spontaneous. For example, one cyclic plus one event timing goes
        /// Cyclic→Predefined→EventPredefined, while an event timing alone gives Spontaneous. The
        /// type and the triggering id are then stored on timingElement.
        /// </summary>
        public void ExploreTriggeringTiming(XmlNode XmlFrameTriggering, IElementSuperUser timingElement, IElement frame)
        {
            EFrameTriggeringType FrameTriggeringType;
            XmlNodeList XmlCyclicTimings;
            XmlNodeList XmlEventControlledTimings;
            XmlNodeList XmlRequestControlledTimings;

            IElementSuperUser CylicTiming;
            IElementSuperUser EventControlled;
            IElementSuperUser RequestControlled;

            string XmlframeTriggeringId = XmlFrameTriggering.Attributes["ID"].Value.Trim();

            // With no TIMINGS entries at all, this starting value is what gets stored, so the
            // element ends up Cyclic.
            FrameTriggeringType = EFrameTriggeringType.Cyclic;

            XmlCyclicTimings = XmlFrameTriggering.SelectNodes(@"./fx:TIMINGS/fx:CYCLIC-TIMING", m_XmlNamespaceManager);
            // The hook gets the type by ref and may replace the start value. A Static value set
            // here survives the cyclic loop, which only upgrades non-Static types.
            if (BeforeCyclicTimingAnalysis != null)
            {
                BeforeCyclicTimingAnalysis(XmlCyclicTimings, ref FrameTriggeringType, frame, XmlFrameTriggering);
            }
            //Cyclic Timing
            foreach (XmlNode XmlCyclicTiming in XmlCyclicTimings)
            {
                if (FrameTriggeringType != EFrameTriggeringType.Static)
                {
                    FrameTriggeringType = EFrameTriggeringType.Predefined;
                }
                // Each timing element gets a fresh GUID as its id, so every XML timing yields its
                // own element even when two timings carry equal values.
                CylicTiming = m_ECUNetworkData.CreateElement(System.Guid.NewGuid().ToString(), EElementType.ECUCyclicTiming);

                m_ECUNetworkData.ConnectElements(timingElement.Id, CylicTiming.Id);

                // A cyclic timing fills a repeating range and a starting range. A missing range
                // node passes null, which leaves those parameters unset.
                ExploreTimingValueAndTolerance(XmlCyclicTiming.SelectSingleNode(@"./fx:REPEATING-TIME-RANGE", m_XmlNamespaceManager), CylicTiming, "RepeatingTimeRange");
                ExploreTimingValueAndTolerance(XmlCyclicTiming.SelectSingleNode(@"./fx:STARTING-TIME-RANGE", m_XmlNamespaceManager), CylicTiming, "StartingTimeRange");
            }

            XmlEventControlledTimings = XmlFrameTriggering.SelectNodes(@"./fx:TIMINGS/fx:EVENT-CONTROLLED-TIMING", m_XmlNamespaceManager);
            //Event Controlled Timing           
            foreach (XmlNode XmlEventControlledTiming in XmlEventControlledTimings)
            {
                // The event hook is invoked once per event timing. Each call receives the whole
                // event list and the type as it stands before that timing changes it.
                if (BeforeEventTimingAnalysis != null)
                {
                    BeforeEventTimingAnalysis(XmlEventControlledTimings, FrameTriggeringType, timingElement, XmlframeTriggeringId);
                }
                if (FrameTriggeringType == EFrameTriggeringType.Predefined)
                {
                    FrameTriggeringType = EFrameTriggeringType.EventPredefined;
                }
                else
                {
                    FrameTriggeringType = EFrameTriggeringType.Spontaneous;
                }
                EventControlled = m_ECUNetworkData.CreateElement(System.Guid.NewGuid().ToString(), EElementType.ECUEventControlledTiming);
                m_ECUNetworkData.ConnectElements(timingElement.Id, EventControlled.Id);

                ExploreTimingValueAndTolerance(XmlEventControlledTiming.SelectSingleNode(@"./fx:DEBOUNCE-TIME-RANGE", m_XmlNamespaceManager), EventControlled, "DebounceTimeRange");
            }

            XmlRequestControlledTimings = XmlFrameTriggering.SelectNodes(@"./fx:TIMINGS/fx:REQUEST-CONTROLLED-TIMING", m_XmlNamespaceManager);
            //Request Controlled Timings           
            foreach (XmlNode XmlRequestControlledTiming in XmlRequestControlledTimings)
            {
                // A request-controlled timing sets Spontaneous regardless of any cyclic or event
                // timings read before it, because request timings are processed last.
                FrameTriggeringType = EFrameTriggeringType.Spontaneous;
                RequestControlled = m_ECUNetworkData.CreateElement(System.Guid.NewGuid().ToString(), EElementType.ECURequestControlledTiming);
                m_ECUNetworkData.ConnectElements(timingElement.Id, RequestControlled.Id);

                ExploreTimingValueAndTolerance(XmlRequestControlledTiming.SelectSingleNode(@"./fx:RESPONSE-TIME-RANGE", m_XmlNamespaceManager), RequestControlled, "ResponseTimeRange");
            }

            // Stored before the triggering id is recorded. ExploreSignalInstance uses a non-null
            // type to recognise an element whose timing was already read.
            timingElement.GetParameter("FrameTriggeringType").Value = FrameTriggeringType;

            {
                // This id list is what ExploreSignalInstance checks before re-analysing. When the
                // parameter holds null, the id is simply not recorded.
                IList<string> ids = (IList<string>)timingElement.GetParameter("FrameTriggeringId").Value;

                if (ids != null)
                {
                    ids.Add(XmlframeTriggeringId);
                }
            }

        }

        /// <summary>
        /// This method is used to explore the Signal Instances
        /// </summary>
        /// <param name="XmlSignalInstance">Signal instance</param>
        /// <param name="signalInstance">UML signal instance</param>
        /// <param name="frame">UML frame</param>
        /// <param name="XmlSignalRef">Xml Signal ref</param>
        /// <param name="XmlSignalGroup">Xml Signal group</param>
        private void ExploreSignalInstances(XmlNode XmlFrameTriggering, XmlNode XmlSignalInstance, IElement signalInstance, IElement frame, XmlNode XmlSignalRef, XmlNode XmlSignalGroup, string XmlPortId)
        {
            // Fills a newly created signal-instance element. It checks that the instance belongs
            // to the frame, then reads its bit position and byte order, taken from the ordered
            // signal and offset by the instance position when inside a group. It creates the
            // signal and its coding once per id and converts the position by the cluster's
            // bit-counting policy. When the instance references a sub-frame, it also wires in the
            // sub-frame and its multiplexer element.
            IElementSuperUser Signal;
            XmlNode XmlSignal;
            string codingId;
            IElementSuperUser Coding;
            XmlNode XmlCoding;
            XmlNode XmlDefaultValue;
            IElementSuperUser tempSubFrame;
            XmlNode XmlTempSubFrameRef;
            XmlNode XmlRefSubFrame;
            string signalInstanceId;
            string ELEMENT_TEMPSUBFRAME;
            IElementSuperUser SubFrame;
            XmlNode XmlSubFrame;
            XmlNode XmlSwitchCode;
            string XmlSubFrameId;
            
            uint offset = 0;
            uint actPos;
            EEndianessType SigInstcEndianess;
            uint SigInstcLength;
            EEndianessType actEndianess;
            string XmlframeTriggeringId = null;

            XmlframeTriggeringId = XmlFrameTriggering.Attributes["ID"].InnerText.Trim();
            string XmlSignalInstanceId = XmlSignalInstance.Attributes["ID"].InnerText.Trim();

            // The instance node sits in SIGNAL-INSTANCES under its FRAME. The grandparent's ID
            // must equal the frame element's FibexId; otherwise the triggering, instance and port
            // ids are reported and parsing stops.
            if (!(XmlSignalInstance.ParentNode.ParentNode.Attributes["ID"].Value.Equals(((string)frame.GetParameter("FibexId").Value).ToString())))
            {
                m_SendMessage(MessageIDList.Message0877, MessagePriority.Low, this, XmlframeTriggeringId, XmlSignalInstanceId, XmlPortId);
                throw new System.IO.InvalidDataException();
            }

            signalInstance.GetParameter("ShortName").Value = "";

            // The first child is read as the bit position. In the group case, this value becomes
            // the offset of the group inside the frame.
            actPos = System.Convert.ToUInt32(XmlSignalInstance.FirstChild.InnerText.Trim(), m_FormatProvider);

            // In the group case, the instance's position becomes the offset, and its byte order
            // becomes the group-endianness argument. The ordered signal's first and second
            // children give the signal's own position within the group and the byte order stored
            // on the instance. Example under the Strobed policy: a group at bit 16 with a
            // little-endian signal at 3 ends at bit 19.
            if (XmlSignalGroup != null)
            {
                if (XmlSignalRef.ParentNode.FirstChild.LocalName == "SEQUENCE-NUMBER")
                {
                    m_SendMessage(MessageIDList.Message0830, MessagePriority.Low, this, ((string)frame.GetParameter("FibexId").Value).ToString());
                    throw new System.IO.InvalidDataException();
                }
                offset = actPos;
                // A byte-order text of "true" or "1" means big-endian. Any other text, including
                // "false" and "0", gives little-endian.
                if (((XmlSignalInstance.FirstChild.NextSibling.InnerText.Trim() == "true") || (XmlSignalInstance.FirstChild.NextSibling.InnerText.Trim() == "1")))
                {
                    SigInstcEndianess = EEndianessType.Big;
                }
                else
                {
                    SigInstcEndianess = EEndianessType.Little;
                }
                m_StringBld.Length = 0;
                m_StringBld.Append("./fx:ORDERED-SIGNALS/fx:ORDERED-SIGNAL/fx:SIGNAL-REF[normalize-space(@ID-REF) = '");
                m_StringBld.Append(XmlSignalRef.Attributes["ID-REF"].Value);
                m_StringBld.Append("']");
                actPos = System.Convert.ToUInt32(XmlSignalRef.ParentNode.FirstChild.InnerText.Trim(), m_FormatProvider);
                if (((XmlSignalRef.ParentNode.FirstChild.NextSibling.InnerText.Trim() == "true") || (XmlSignalRef.ParentNode.FirstChild.NextSibling.InnerText.Trim() == "1")))
                {
                    signalInstance.GetParameter("Endianess").Value = EEndianessType.Big;
                }
                else
                {
                    signalInstance.GetParameter("Endianess").Value = EEndianessType.Little;
                }
            }
            else
            {
                // Without a group, the instance's own byte order is both stored and used as the
                // first endianness argument. The two arguments therefore agree, and the offset
                // stays 0.
                if (((XmlSignalInstance.FirstChild.NextSibling.InnerText.Trim() == "true") || (XmlSignalInstance.FirstChild.NextSibling.InnerText.Trim() == "1")))
                {
                    signalInstance.GetParameter("Endianess").Value = EEndianessType.Big;
                    SigInstcEndianess = EEndianessType.Big;
                }
                else
                {
                    signalInstance.GetParameter("Endianess").Value = EEndianessType.Little;
                    SigInstcEndianess = EEndianessType.Little;
                }
            }

            // Signal instances whose first child is SEQUENCE-NUMBER are rejected with a message
            // naming the frame.
            if (XmlSignalInstance.FirstChild.LocalName == "SEQUENCE-NUMBER")
            {
                m_SendMessage(MessageIDList.Message0830, MessagePriority.Low, this, ((string)frame.GetParameter("FibexId").Value).ToString());
                throw new System.IO.InvalidDataException();
            }

            string XmlSignalId = XmlSignalRef.Attributes["ID-REF"].InnerText.Trim();

            // Signal elements are keyed by the raw FIBEX signal id and shared by every instance of
            // that signal. Only the first instance creates the element and reads its short name,
            // default value and coding.
            if (!m_ECUNetworkData.ContainsElement(XmlSignalId))
            {
                Signal = m_ECUNetworkData.CreateElement(XmlSignalId, EElementType.ECUSignal);
                Signal.GetParameter("FibexId").Value = XmlSignalId;

                if (!m_DictionaryManager.TryGetFIBEXNode(EFIBEXNodeType.Signal, XmlSignalId, out XmlSignal))
                {
                    m_SendMessage(MessageIDList.Message0906, MessagePriority.Low, this, XmlSignalId);
                    throw new System.IO.InvalidDataException();
                }

                ExploreXmlCommonElementDetails(XmlSignal.FirstChild, Signal); //Name = ShortName

                XmlDefaultValue = XmlSignal.SelectSingleNode(@"./fx:DEFAULT-VALUE", m_XmlNamespaceManager);
                if (XmlDefaultValue != null)
                {
                    // The default value is a coded number parsed with m_FormatProvider; for
                    // example, "12" becomes 12.0.
                    Signal.GetParameter("CodedDefaultValue").Value = System.Convert.ToDouble(XmlDefaultValue.InnerText, m_FormatProvider);
                }

                // The coding id comes from the CODING-REF's ID-REF. Codings are shared as well, so
                // m_FIBEXProcessingInfoParser explores a coding only when its element is first
                // created.
                codingId = XmlSignal.SelectSingleNode(@"./fx:CODING-REF/@ID-REF", m_XmlNamespaceManager).InnerText.Trim();

                if (!m_DictionaryManager.TryGetFIBEXNode(EFIBEXNodeType.Coding, codingId, out XmlCoding))
                {
                    m_SendMessage(MessageIDList.Message0824, MessagePriority.Low, this, null);
                    throw new System.IO.InvalidDataException();
                }

                if (!m_ECUNetworkData.ContainsElement(codingId))
                {
                    Coding = m_ECUNetworkData.CreateElement(codingId, EElementType.ECUCoding);
                    Coding.GetParameter("FibexId").Value = codingId;
                    m_FIBEXProcessingInfoParser.ExploreCoding(XmlCoding, Coding);
                }
                m_ECUNetworkData.ConnectElements(XmlSignalId, codingId);
            }
            else
            {
                if (!m_DictionaryManager.TryGetFIBEXNode(EFIBEXNodeType.Signal, XmlSignalId, out XmlSignal))
                {
                    m_SendMessage(MessageIDList.Message0906, MessagePriority.Low, this, XmlSignalId);
                    throw new System.IO.InvalidDataException();
                }
            }

            // Every instance of the signal becomes a child of the one shared signal element.
            m_ECUNetworkData.ConnectElements(XmlSignalId, signalInstance.Id);

            Signal = m_ECUNetworkData.GetElement(XmlSignalId);

            // The signal's first ECUCoding child supplies CodedBitLength, which becomes the
            // element length handed to the position conversion.
            IElementSuperUser Frame = (IElementSuperUser)Signal.GetChilds(EElementType.ECUCoding)[0];

            SigInstcLength = System.Convert.ToUInt32(Frame.GetParameter("CodedBitLength").Value, m_FormatProvider);
            actEndianess = (EEndianessType)signalInstance.GetParameter("Endianess").Value;

            // The last argument is true only for group instances. Without a group, the offset is 0
            // and both endianness arguments are equal, so every policy branch leaves the position
            // as read. For example, 5 stays 5.
            CalculateAbsolutePosition(ref actPos, offset, SigInstcLength, SigInstcEndianess, actEndianess, !(XmlSignalGroup == null));

            signalInstance.GetParameter("BitPosition").Value = actPos;

            // The fourth child is the instance's optional SUB-FRAME-REF. It is null when the
            // instance has only three children.
            XmlNode XmlSubFrameNode = XmlSignalInstance.FirstChild.NextSibling.NextSibling.NextSibling;
            // When the triggering targets a sub-frame, the instance must reference that same
            // sub-frame. A missing or different reference is reported with the triggering,
            // instance and port ids, and parsing stops.
            XmlSubFrame = XmlFrameTriggering.SelectSingleNode(@"./fx:SUB-FRAME-REF", m_XmlNamespaceManager);
            if (XmlSubFrame != null)
            {
                if (!(m_DictionaryManager.ContainsFIBEXNode(EFIBEXNodeType.SubFrame, XmlSubFrame.Attributes["ID-REF"].Value.Trim())))
                {
                    m_SendMessage(MessageIDList.Message0824, MessagePriority.Low, this, null);
                    throw new System.IO.InvalidDataException();
                }

                if (XmlSubFrameNode != null)
                {
                    if (!(XmlSubFrameNode.Attributes["ID-REF"].Value.Trim().Equals(XmlSubFrame.Attributes["ID-REF"].Value.Trim())))
                    {
                        m_SendMessage(MessageIDList.Message0877, MessagePriority.Low, this, XmlframeTriggeringId, XmlSignalInstanceId, XmlPortId);
                        throw new System.IO.InvalidDataException();
                    }
                   
                }
                else
                {
                    m_SendMessage(MessageIDList.Message0877, MessagePriority.Low, this, XmlframeTriggeringId, XmlSignalInstanceId, XmlPortId);
                    throw new System.IO.InvalidDataException();
                }

            }
            if (XmlSubFrameNode != null)
            {
                XmlSubFrameId = XmlSubFrameNode.Attributes["ID-REF"].Value.Trim();
                // The sub-frame element key joins the sub-frame id and the communication id, so a
                // sub-frame gets one element per communication id.
                ELEMENT_TEMPSUBFRAME = XmlSubFrameId + "_" + GetCommunicationId(frame);
                if (!m_ECUNetworkData.ContainsElement(ELEMENT_TEMPSUBFRAME))
                {
                    tempSubFrame = m_ECUNetworkData.CreateElement(ELEMENT_TEMPSUBFRAME, EElementType.ECUSubFrame);
                    tempSubFrame.GetParameter("FibexId").Value = XmlSubFrameId;

                    if (!m_DictionaryManager.TryGetFIBEXNode(EFIBEXNodeType.SubFrame, XmlSubFrameId, out XmlRefSubFrame))
                    {
                        m_SendMessage(MessageIDList.Message0824, MessagePriority.Low, this, null);
                        throw new System.IO.InvalidDataException();
                    }

                    // Climbs from SUB-FRAME through SUB-FRAMES and DATA to MULTIPLEXER.
                    XmlTempSubFrameRef = XmlRefSubFrame.ParentNode.ParentNode.ParentNode;

                    // The enclosing MULTIPLEXERS node may hold only one child. A second child
                    // raises a message naming the frame, and parsing stops.
                    if (XmlTempSubFrameRef.ParentNode.ChildNodes.Count > 1)
                    {
                        m_SendMessage(MessageIDList.Message0826, MessagePriority.Low, this, ((string)frame.GetParameter("FibexId").Value).ToString());
                        throw new System.IO.InvalidDataException();
                    }

                    // The multiplexer's first child supplies the id for the multiplexer element,
                    // its own first child supplies the short name, and its BIT-LENGTH child
                    // supplies the layout. The element is keyed like the sub-frame and shared by
                    // every sub-frame of that multiplexer.
                    signalInstanceId = XmlTempSubFrameRef.FirstChild.Attributes["ID"].Value.Trim();
                    ELEMENT_TEMPSUBFRAME = signalInstanceId + "_" + GetCommunicationId(frame);

                    if (!m_ECUNetworkData.ContainsElement(ELEMENT_TEMPSUBFRAME))
                    {
                        SubFrame = m_ECUNetworkData.CreateElement(ELEMENT_TEMPSUBFRAME, EElementType.ECUFrameMultiplexer);
                        SubFrame.GetParameter("FibexId").Value = signalInstanceId;
                        m_ECUNetworkData.ConnectElements(frame.Id, SubFrame.Id);
                        SubFrame.GetParameter("ShortName").Value = XmlTempSubFrameRef.FirstChild.FirstChild.InnerText.Trim();
                        XmlTempSubFrameRef = XmlTempSubFrameRef.FirstChild.SelectSingleNode(@"./ho:BIT-LENGTH", m_XmlNamespaceManager);
                        ExploreLayoutDetails(XmlTempSubFrameRef, SubFrame);
                    }
                    else
                    {
                        SubFrame = m_ECUNetworkData.GetElement(ELEMENT_TEMPSUBFRAME);
                    }
                    m_ECUNetworkData.ConnectElements(SubFrame.Id, tempSubFrame.Id);

                    // For a sub-frame triggering, the timing is read onto the sub-frame element
                    // with the frame as owner. For a whole-frame triggering whose frame is already
                    // typed Spontaneous or Cyclic, the multiplexed content is rejected. A null
                    // type or any other type passes.
                    if (XmlFrameTriggering.SelectSingleNode(@"./fx:SUB-FRAME-REF", m_XmlNamespaceManager) != null)
                    {
                        ExploreTriggeringTiming(XmlFrameTriggering, tempSubFrame, frame);
                    }
                    else if (frame.GetParameter("FrameTriggeringType").Value != null)
                    {
                        if (((EFrameTriggeringType)frame.GetParameter("FrameTriggeringType").Value == EFrameTriggeringType.Spontaneous) || ((EFrameTriggeringType)frame.GetParameter("FrameTriggeringType").Value == EFrameTriggeringType.Cyclic))
                        {
                            m_SendMessage(MessageIDList.Message0873, MessagePriority.Low, this, ((string)frame.GetParameter("FibexId").Value).ToString());
                            throw new System.IO.InvalidDataException();
                        }
                    }

                    ExploreXmlCommonElementDetails(XmlRefSubFrame.FirstChild, tempSubFrame);//Name = ShortName

                    XmlSwitchCode = XmlRefSubFrame.SelectSingleNode(@"./fx:SWITCH-CODE", m_XmlNamespaceManager);
                    // SWITCH-CODE is parsed as an integer with m_FormatProvider and stored as
                    // SwitchCode on the sub-frame element.
                    tempSubFrame.GetParameter("SwitchCode").Value = System.Convert.ToInt32(XmlSwitchCode.InnerText.Trim(), m_FormatProvider);

                    // Goes from SWITCH-CODE up to SUB-FRAME and then SUB-FRAMES, and reads the
                    // sibling just before SUB-FRAMES as the sub-frame layout. ExploreLayoutDetails
                    // requires that node's previous sibling to be IS-HIGH-LOW-BYTE-ORDER.
                    XmlRefSubFrame = XmlSwitchCode.ParentNode.ParentNode.PreviousSibling;
                    ExploreLayoutDetails(XmlRefSubFrame, tempSubFrame);
                }
                else
                {
                    if (!m_DictionaryManager.TryGetFIBEXNode(EFIBEXNodeType.SubFrame, XmlSubFrameId, out XmlRefSubFrame))
                    {
                        m_SendMessage(MessageIDList.Message0824, MessagePriority.Low, this, null);
                        throw new System.IO.InvalidDataException();
                    }
                    // For an existing sub-frame element, only the dictionary check is repeated and
                    // the element is reused. Each signal instance then becomes its child.
                    tempSubFrame = m_ECUNetworkData.GetElement(ELEMENT_TEMPSUBFRAME);
                }
                m_ECUNetworkData.ConnectElements(tempSubFrame.Id, signalInstance.Id);
            }
           
        }

        /// <summary>
        /// Walks a port's children in document order. A FRAME-TRIGGERING-REF sets the current
        /// triggering. A SIGNAL-INSTANCE-REFS list that follows it limits exploration to the listed
        /// instances. A triggering reference not followed by such a list explores every signal
        /// instance of its frame or sub-frame. Children with other names are skipped.
        /// </summary>
        public void ExploreECUPort(XmlNode XmlECUPort, string channelId, IElementSuperUser Port)
        {
            // Holds the last resolved triggering across loop iterations, so a SIGNAL-INSTANCE-REFS
            // list uses the triggering reference that precedes it.
            XmlNode XmlFrameTriggering=null;
            
            string XmlPortId = XmlECUPort.Attributes["ID"].Value.Trim();

            foreach (XmlNode XmlECUData in XmlECUPort)
            {
                switch (XmlECUData.LocalName)
                {
                    case "FRAME-TRIGGERING-REF":
                        string frameTriggeringId = XmlECUData.Attributes["ID-REF"].InnerText.Trim();
                        if (!m_DictionaryManager.TryGetFIBEXNode(EFIBEXNodeType.FrameTriggering, frameTriggeringId, out XmlFrameTriggering))
                        {
                            m_SendMessage(MessageIDList.Message0824, MessagePriority.Low, this, null);
                            throw new System.IO.InvalidDataException();
                        }
                        break;

                    case "SIGNAL-INSTANCE-REFS":
                        foreach (XmlNode SignalRef in XmlECUData.ChildNodes)
                        {
                            if (SignalRef.LocalName == "SIGNAL-INSTANCE-REF")
                            {
                                 string signalInstanceId;

                                 signalInstanceId = SignalRef.Attributes["ID-REF"].Value.Trim();

                                 // A null signalId passes every ordered signal of a referenced
                                 // signal group into the exploration.
                                 ExploreSignalInstance(XmlFrameTriggering,signalInstanceId, Port.Id, channelId, null, XmlPortId);                                
                            }
                        }           
                        // The continue skips the explore-all check below, which therefore runs
                        // only after a FRAME-TRIGGERING-REF.
                        continue;

                    default:
                        continue;
                }

                // Example: a triggering reference followed by SIGNAL-INSTANCE-REFS explores only
                // the listed instances. A triggering reference that is last, or is followed by
                // another triggering reference, explores every instance its frame holds.
                if (XmlECUData.NextSibling != null)
                {
                    if (XmlECUData.NextSibling.LocalName != "SIGNAL-INSTANCE-REFS")
                    {
                        this.ExploreAllSignalInstances(XmlFrameTriggering, Port.Id, channelId, XmlPortId);
                    }
                }
                else
                {
                    this.ExploreAllSignalInstances(XmlFrameTriggering, Port.Id, channelId, XmlPortId);
                }
            }           
        }

        /// <summary>
        /// Gathers the ids of signal instances that carry a signal. The first query finds frame
        /// instances whose SIGNAL-REF names it directly. The second finds instances that reference
        /// any signal group listing it among its ordered signals. The list is created anew on each
        /// call, so a signal used nowhere yields an empty list, not null. If a group lists the
        /// signal more than once, its instances are added once per listing.
        /// </summary>
        public void CollectSignalInstances(string XmlSignalId, out IList<string> SignalInstanceIds)
        {
            SignalInstanceIds = new List<string>();

            m_StringBld.Length = 0;
            m_StringBld.Append("/fx:FIBEX/fx:ELEMENTS/fx:FRAMES/fx:FRAME/fx:SIGNAL-INSTANCES/fx:SIGNAL-INSTANCE/fx:SIGNAL-REF[normalize-space(@ID-REF) = '");
            m_StringBld.Append(XmlSignalId);
            m_StringBld.Append("']");

            XmlNodeList SignalRef = m_XmlRoot.SelectNodes(m_StringBld.ToString(), m_XmlNamespaceManager);

            foreach (XmlNode tempNode in SignalRef)
            {
                // The parent of each SIGNAL-REF is the SIGNAL-INSTANCE whose ID is collected.
                SignalInstanceIds.Add(tempNode.ParentNode.Attributes["ID"].Value.Trim());
            }

            m_StringBld.Length = 0;
            m_StringBld.Append("/fx:FIBEX/fx:REQUIREMENTS/fx:SIGNAL-GROUPS/fx:SIGNAL-GROUP/fx:ORDERED-SIGNALS/fx:ORDERED-SIGNAL/fx:SIGNAL-REF[normalize-space(@ID-REF) = '");
            m_StringBld.Append(XmlSignalId);
            m_StringBld.Append("']");

            // Group memberships are searched under REQUIREMENTS/SIGNAL-GROUPS. Each hit leads to a
            // second query for the instances that reference that group.
            XmlNodeList SignalGroupSignalRef = m_XmlRoot.SelectNodes(m_StringBld.ToString(), m_XmlNamespaceManager);

            foreach (XmlNode tempNode in SignalGroupSignalRef)
            {
                m_StringBld.Length = 0;
                m_StringBld.Append("/fx:FIBEX/fx:ELEMENTS/fx:FRAMES/fx:FRAME/fx:SIGNAL-INSTANCES/fx:SIGNAL-INSTANCE/fx:SIGNAL-GROUP-REF[normalize-space(@ID-REF) = '");
                // Three levels up from SIGNAL-REF (ORDERED-SIGNAL, ORDERED-SIGNALS) is the
                // SIGNAL-GROUP, whose ID drives the per-group query. The builder is rebuilt on
                // every pass because it was cleared for the previous query.
                m_StringBld.Append(tempNode.ParentNode.ParentNode.ParentNode.Attributes["ID"].Value.Trim());
                m_StringBld.Append("']");

                SignalRef = m_XmlRoot.SelectNodes(m_StringBld.ToString(), m_XmlNamespaceManager);

                foreach (XmlNode signalNode in SignalRef)
                {
                    SignalInstanceIds.Add(signalNode.ParentNode.Attributes["ID"].Value.Trim());
                }
            }
        }
    #endregion Public Methods

    #region Structures internal
        /// <summary>
        /// Returns existing frame elements for a triggering and FIBEX frame id, and reports through
        /// ref how many slots the triggering expects.
        /// </summary>
        internal delegate IList<IElementSuperUser> GetFramesWithTheTimingDelegate(XmlNode XmlFrameTriggering, ref int slotIdsCount, string frameId);
        /// <summary>
        /// Creates frame elements for a triggering. The bool carries whether the triggering refers
        /// to a whole frame (true) or to a sub-frame (false).
        /// </summary>
        internal delegate IList<IElementSuperUser> CreateFramesWithTheTimingDelegate(XmlNode XmlFrameTriggering, string XmlFrameId, bool exploreTiming);

        internal delegate void GetAbsloutelyScheduledTimingDelegate(XmlNode XmlAbsolutelyScheduledTiming, out int ID, out int BC, out int CR);
        /// <summary>
        /// Gives the communication id appended to signal-instance, sub-frame and multiplexer keys,
        /// so the same FIBEX node gets separate elements per communication id.
        /// </summary>
        internal delegate string GetCommunicationIdDelegate(IElement frame);
        internal delegate void AnalyseTimingAgainDelegate(XmlNode XmlFrameTriggering, IElementSuperUser Frame);
        internal delegate void CheckFrameSenderDelegate(IList<IElementSuperUser> Frames);
        internal delegate void BeforeCyclicTimingAnalysisDelegate(XmlNodeList XmlEventControlledTimings, ref EFrameTriggeringType TriggeringType, IElement frame,XmlNode XmlFrametriggering);
        internal delegate void BeforeEventTimingAnalysisDelegate(XmlNodeList XmlEventControlledTimings, EFrameTriggeringType TriggeringType, IElementSuperUser timingElement,string XmlFrametriggeringId);          
    #endregion Structures internal

    #region Properties internal

        /// <summary>
        /// These are set-only injection points. ExploreSignalInstance and its helpers call the
        /// frame lookup, frame creation and communication-id delegates without null checks, so
        /// those must be set before parsing. AnalyseTimingAgain is optional, because it is checked
        /// for null.
        /// </summary>
        internal GetFramesWithTheTimingDelegate GetFramesWithTheTimingRequest { set { GetFramesWithTheTiming = value; } }
        internal CreateFramesWithTheTimingDelegate CreateFramesWithTheTimingRequest { set { CreateFramesWithTheTiming = value; } }
        internal GetAbsloutelyScheduledTimingDelegate GetAbsloutelyScheduledTimingRequest { set { GetAbsloutelyScheduledTiming = value; } }
        internal GetCommunicationIdDelegate GetCommunicationIdRequest { set { GetCommunicationId = value; } }
        internal AnalyseTimingAgainDelegate AnalyseTimingAgainRequest { set { AnalyseTimingAgain = value; } }    
        
        #endregion Properties internal

    #region Variables internal

        private GetFramesWithTheTimingDelegate GetFramesWithTheTiming;
        private CreateFramesWithTheTimingDelegate CreateFramesWithTheTiming;
        private GetAbsloutelyScheduledTimingDelegate GetAbsloutelyScheduledTiming;
        private GetCommunicationIdDelegate GetCommunicationId;
        private AnalyseTimingAgainDelegate AnalyseTimingAgain;
        private CheckFrameSenderDelegate CheckFrameSender;
        private BeforeCyclicTimingAnalysisDelegate BeforeCyclicTimingAnalysis;
        private BeforeEventTimingAnalysisDelegate BeforeEventTimingAnalysis;
    #endregion Variables internal

    #region Events internal
        /// <summary>
        /// These events wrap private multicast fields so that other code can subscribe and
        /// unsubscribe, while only this class invokes them. Each call site checks for null, so a
        /// step with no subscriber is skipped.
        /// </summary>
        internal event CheckFrameSenderDelegate CheckFrameSenderEvent
        {
            add
            {
                CheckFrameSender += value;
            }
            remove
            {
                CheckFrameSender -= value;
            }

        }
        internal event BeforeCyclicTimingAnalysisDelegate BeforeCyclicTimingAnalysisEvent 
        {
            add
            {
                BeforeCyclicTimingAnalysis += value;
            }
            remove
            {
                BeforeCyclicTimingAnalysis -= value;
            }

        }
        internal event BeforeEventTimingAnalysisDelegate BeforeEventTimingAnalysisEvent
        {
            add
            {
                BeforeEventTimingAnalysis += value;
            }
            remove
            {
                BeforeEventTimingAnalysis -= value;
            }
        }   
    #endregion Events internal

    #region Public Methods

        /// <summary>
        /// This method is used to parse the FIBEX timing tolerances
        /// </summary>
        /// <param name="duration">Duration</param>
        /// <returns></returns>
        private double ParseDuration(string duration)
        {
            // Accepts an ISO 8601 duration of the form PT<number>S, with case-insensitive prefix
            // and suffix, and returns the number in seconds. For example, "PT0.005S" gives 0.005.
            // Other endings, such as "PT1M", send a message and throw InvalidDataException.
            if ((duration[duration.Length - 1] != 'S') && (duration[duration.Length - 1] != 's'))
            {
                m_SendMessage(MessageIDList.Message0822, MessagePriority.Low, this, null);
                throw new System.IO.InvalidDataException();
            }

            // Upper-casing with a fixed en-US culture keeps the "PT" check independent of the
            // current culture.
            if (duration.ToUpper(CultureInfo.GetCultureInfo("en-US")).Substring(0, 2) != "PT")
            {
                m_SendMessage(MessageIDList.Message0822, MessagePriority.Low, this, null);
                throw new System.IO.InvalidDataException();
            }

            // Strips the two-character "PT" prefix and then the trailing S. The remaining number
            // is parsed with m_FormatProvider.
            duration = duration.Remove(0, 2);
            duration = duration.Remove(duration.Length - 1);
            return (System.Convert.ToDouble(duration, m_FormatProvider)); // Unit is sec
        }

        /// <summary>
        /// This method is used to calculte the absolut position of the element
        /// </summary>
        /// <param name="PositionToBeCorrected">Position to be corrected, up to which value to be corrected</param>
        /// <param name="ShiftPosition">Position to be shifted with</param>
        /// <param name="ElementLength">Element length</param>
        /// <param name="SigGrpEndianess">Signal group endianess</param>
        /// <param name="SigInstcEndianess">Signal instance endianess</param>
        private void CalculateAbsolutePosition(ref uint positionToBeCorrected, uint shiftPosition, uint elementLength, EEndianessType signalGroupEndianess, EEndianessType signalInstanceEndianess, Boolean ConsiderSignalGroup)
        {
            // Adjusts a bit position according to the cluster's bit-counting policy. Under
            // Strobed, a little-endian instance adds the offset, and a big-endian instance inside
            // a group is summed in mirrored form. Under Monotone, a big-endian instance adds the
            // offset, and a little-endian instance inside a group is mirrored. The two
            // group-endianness branches apply the same rule. Example, Strobed, big-endian, offset
            // 8 and position 3: mirror(8)=15, mirror(3)=4, their sum is 19, and mirror(19)=20.
            EBitCountingPolicyType GlobalPolicy;

            // The policy comes from the first Cluster child of the root element, so at least one
            // cluster must exist before positions are computed.
            GlobalPolicy = (EBitCountingPolicyType)m_ECUNetworkData.GetRootElement().GetChilds(EElementType.Cluster)[0].GetParameter("BitCountingPolicy").Value;
            switch (GlobalPolicy)
            {
                case EBitCountingPolicyType.Strobed: //Sawtooth
                    switch (signalGroupEndianess)
                    {
                        case EEndianessType.Little:
                            switch (signalInstanceEndianess)
                            {
                                case EEndianessType.Little:
                                    positionToBeCorrected = positionToBeCorrected + shiftPosition;
                                    break;
                                case EEndianessType.Big:
                                    if (ConsiderSignalGroup)
                                    {
                                        positionToBeCorrected = ConvertSawtoothVSMonotone(ConvertSawtoothVSMonotone(shiftPosition) + ConvertSawtoothVSMonotone(positionToBeCorrected));
                                    }
                                    break;
                            }
                            break;
                        case EEndianessType.Big:
                            switch (signalInstanceEndianess)
                            {
                                case EEndianessType.Little:
                                    positionToBeCorrected = positionToBeCorrected + shiftPosition;
                                    break;
                                case EEndianessType.Big:
                               
                                    if (ConsiderSignalGroup)
                                    {
                                        positionToBeCorrected = ConvertSawtoothVSMonotone(ConvertSawtoothVSMonotone(shiftPosition) + ConvertSawtoothVSMonotone(positionToBeCorrected));
                                    }
                                    break;
                            }
                            break;
                    }
                    break;
                case  EBitCountingPolicyType.Monotone: //Monetone
                    switch (signalGroupEndianess)
                    {
                        case EEndianessType.Little:
                            switch (signalInstanceEndianess)
                            {
                                case EEndianessType.Little:
                                    if (ConsiderSignalGroup)
                                    {
                                        positionToBeCorrected = ConvertSawtoothVSMonotone(ConvertSawtoothVSMonotone(shiftPosition) + ConvertSawtoothVSMonotone(positionToBeCorrected));
                                    }
                                    break;
                                case EEndianessType.Big:
                                    positionToBeCorrected = positionToBeCorrected + shiftPosition;
                                    break;
                            }
                            break;
                        case EEndianessType.Big:
                            switch (signalInstanceEndianess)
                            {
                                case EEndianessType.Little:
                                   if (ConsiderSignalGroup)
                                    {
                                        positionToBeCorrected = ConvertSawtoothVSMonotone(ConvertSawtoothVSMonotone(shiftPosition) + ConvertSawtoothVSMonotone(positionToBeCorrected));
                                    }
                                    break;
                                case EEndianessType.Big:
                               
                                    positionToBeCorrected = positionToBeCorrected + shiftPosition;
                                    break;
                            }
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// This method converts the absolute position in Sawtooth to Monotone
        /// </summary>
        /// <param name="positionToBeConverted">Position to be converted</param>
        /// <returns></returns>
        static uint ConvertSawtoothVSMonotone(uint positionToBeConverted)
        {
            // Mirrors a bit index within its byte and keeps the byte: n - n%8 + (7 - n%8). For
            // example, 10 gives 8 + 5 = 13, and 13 gives 8 + 2 = 10, so applying it twice returns
            // the original value.
            uint modValue = positionToBeConverted - (positionToBeConverted % 8) + (8 - ((positionToBeConverted % 8) + 1));
            return (modValue);
        }

        /// <summary>
        /// This method is used to calculate the Frame level details
        /// </summary>
        /// <param name="bitLength">Bit Length</param>
        /// <param name="frameElement">UML frame</param>
        private void ExploreLayoutDetails(XmlNode bitLength, IElementSuperUser frameElement)
        {
            uint Length;
            uint BitPosition;
            EEndianessType Endianess;
            XmlNode XmlEndianess;

            // The node passed in is taken as BIT-LENGTH. Its previous sibling must be
            // IS-HIGH-LOW-BYTE-ORDER, and the sibling before that is read as the bit position. Any
            // other layout sends a message naming the element's FibexId and throws.
            if (bitLength.PreviousSibling.LocalName == "IS-HIGH-LOW-BYTE-ORDER")
            {
                Length = System.Convert.ToUInt32(bitLength.InnerText.Trim(), m_FormatProvider);
                BitPosition = System.Convert.ToUInt32(bitLength.PreviousSibling.PreviousSibling.InnerText.Trim(), m_FormatProvider);

                XmlEndianess = bitLength.PreviousSibling;
                // As elsewhere in the class, "true" or "1" selects big-endian and every other text
                // selects little-endian.
                if (((XmlEndianess.InnerText.Trim() == "true") || (XmlEndianess.InnerText.Trim() == "1")))
                {
                    Endianess = EEndianessType.Big;
                }
                else
                {
                    Endianess = EEndianessType.Little;
                }

                frameElement.GetParameter("Endianess").Value = Endianess;
                frameElement.GetParameter("Length").Value = Length;

                frameElement.GetParameter("BitPosition").Value = BitPosition;

            }
            else
            {
                m_SendMessage(MessageIDList.Message0830, MessagePriority.Low, this, ((string)frameElement.GetParameter("FibexId").Value).ToString());
                throw new System.IO.InvalidDataException();
            }
           
        }   
    #endregion Public Methods

    #region Private Methods

        /// <summary>
        /// This method is used to explore the Signal Instances
        /// </summary>
        /// <param name="XmlFrameTriggering">Xml Frame triggering</param>
        /// <param name="portId">Port id</param>
        /// <param name="channelId">Channel id</param>
        /// <param name="XmlPortId">Xml Port id</param>
        private void ExploreAllSignalInstances(XmlNode XmlFrameTriggering, string portId, string channelId, string XmlPortId)
        {
            // Explores every signal instance reachable through a triggering. For a frame
            // reference, these are all SIGNAL-INSTANCE children of the referenced frame. For a
            // sub-frame reference, these are the signal instances whose SUB-FRAME-REF names that
            // sub-frame, after the owning frame is located and checked in the dictionary. Each
            // instance goes to ExploreSignalInstance with a null signalId.
            XmlNode XmlFrameRef = XmlFrameTriggering.SelectSingleNode(@"./fx:FRAME-REF", m_XmlNamespaceManager);
            XmlNodeList XmlSignalInstances;

            if (XmlFrameRef != null)
            {
                string XmlFrameId = XmlFrameRef.Attributes["ID-REF"].Value.Trim();
                XmlNode XmlFrame;
                if (!m_DictionaryManager.TryGetFIBEXNode(EFIBEXNodeType.Frame, XmlFrameId, out XmlFrame))
                {
                    m_SendMessage(MessageIDList.Message0905, MessagePriority.Low, this, XmlFrameId);
                    throw new System.IO.InvalidDataException();
                }

                XmlSignalInstances = XmlFrame.SelectNodes(@"./fx:SIGNAL-INSTANCES/fx:SIGNAL-INSTANCE", m_XmlNamespaceManager);

                foreach (XmlNode SignalInstance in XmlSignalInstances)
                {
                    ExploreSignalInstance(XmlFrameTriggering, SignalInstance.Attributes["ID"].Value.Trim(), portId, channelId, null, XmlPortId);
                }
            }
            else
            {
                XmlFrameRef = XmlFrameTriggering.SelectSingleNode(@"./fx:SUB-FRAME-REF", m_XmlNamespaceManager);

                string XmlSubFrameId = XmlFrameRef.Attributes["ID-REF"].InnerText.Trim();

                if (!m_DictionaryManager.ContainsFIBEXNode(EFIBEXNodeType.SubFrame, XmlSubFrameId))
                {
                    m_SendMessage(MessageIDList.Message0824, MessagePriority.Low, this, null);
                    throw new System.IO.InvalidDataException();
                }

                m_StringBld.Length = 0;
                m_StringBld.Append("/fx:FIBEX/fx:ELEMENTS/fx:FRAMES/fx:FRAME/fx:MULTIPLEXERS/fx:MULTIPLEXER/fx:DATA/fx:SUB-FRAMES/fx:SUB-FRAME[normalize-space(@ID) = '");
                m_StringBld.Append(XmlSubFrameId);
                m_StringBld.Append("']");
                XmlNode Subframe = m_XmlRoot.SelectSingleNode(m_StringBld.ToString(), m_XmlNamespaceManager);
                // This is the same five-level climb from SUB-FRAME to its owning FRAME that
                // ExploreSignalInstance performs.
                XmlFrameRef = Subframe.ParentNode.ParentNode.ParentNode.ParentNode.ParentNode;
                string XmlFrameId = XmlFrameRef.Attributes["ID"].InnerText.Trim();
                XmlNode XmlFrame;
                if (!m_DictionaryManager.TryGetFIBEXNode(EFIBEXNodeType.Frame, XmlFrameId, out XmlFrame))
                {
                    m_SendMessage(MessageIDList.Message0905, MessagePriority.Low, this, XmlFrameId);
                    throw new System.IO.InvalidDataException();
                }

                m_StringBld.Length = 0;
                m_StringBld.Append("/fx:FIBEX/fx:ELEMENTS/fx:FRAMES/fx:FRAME/fx:SIGNAL-INSTANCES/fx:SIGNAL-INSTANCE/fx:SUB-FRAME-REF[normalize-space(@ID-REF) = '");
                m_StringBld.Append(XmlSubFrameId);
                m_StringBld.Append("']");               
                XmlNodeList XmlSubframes = XmlFrame.SelectNodes(m_StringBld.ToString(), m_XmlNamespaceManager);

                foreach (XmlNode Subf in XmlSubframes)
                {
                    // The parent of each matching SUB-FRAME-REF is the SIGNAL-INSTANCE whose ID is
                    // explored.
                    ExploreSignalInstance(XmlFrameTriggering, Subf.ParentNode.Attributes["ID"].Value.Trim(), portId, channelId, null, XmlPortId);
                }
            }
        }
    #endregion Private Methods
    
        /// <summary>
        /// This methid is used to explore the timings
        /// </summary>
        /// <param name="XmlTiming">Xml Timing</param>
        /// <param name="timingElement">UML timing</param>
        /// <param name="timingType">Timing Type</param>
        public void ExploreTimingValueAndTolerance(XmlNode XmlTiming, IElementSuperUser timingElement, string timingType)
        {
            // Writes a timing range onto an element using parameter names built from timingType.
            // VALUE goes into timingType itself, in seconds. A RELATIVE tolerance goes into
            // timingType + "ToleranceRelative" as an integer. Any other first tolerance child goes
            // into timingType + "ToleranceAbsolute" as a duration. Example: "RepeatingTimeRange"
            // with tolerance text "PT0.001S" sets RepeatingTimeRangeToleranceAbsolute to 0.001. A
            // null node leaves the element unchanged.
            m_StringBld.Length = 0;
            m_StringBld.Append(timingType);
            m_StringBld.Append("Tolerance");

            if (XmlTiming != null)
            {
                // Children may come in any order, and child names other than VALUE and TOLERANCE
                // are ignored.
                foreach (XmlNode XmlTimingData in XmlTiming.ChildNodes)
                {
                    switch (XmlTimingData.LocalName)
                    {
                        case "VALUE":
                            timingElement.GetParameter(timingType).Value = ParseDuration(XmlTimingData.InnerText.Trim());
                            break;
                        case "TOLERANCE":
                            // Only the first child of TOLERANCE is examined, and it decides
                            // between the relative and absolute parameter names.
                            if (XmlTimingData.ChildNodes[0].LocalName == "RELATIVE")
                            {
                                m_StringBld.Length = 0;
                                m_StringBld.Append(timingType);
                                m_StringBld.Append("Tolerance");
                                m_StringBld.Append("Relative");
                                timingElement.GetParameter(m_StringBld.ToString()).Value = System.Convert.ToInt32(XmlTimingData.ChildNodes[0].InnerText.Trim(), m_FormatProvider);
                            }
                            else
                            {
                                m_StringBld.Length = 0;
                                m_StringBld.Append(timingType);
                                m_StringBld.Append("Tolerance");
                                m_StringBld.Append("Absolute");
                                timingElement.GetParameter(m_StringBld.ToString()).Value = ParseDuration(XmlTimingData.ChildNodes[0].InnerText.Trim());
                            }
                            break;
                    }
                }
            }
        }
	}

#endregion Class FIBEXCommunicationParser

#region Namespace Close
}
#endregion Namespace Close
