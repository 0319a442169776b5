/*
 * Walks the ECU ports of a FIBEX 2.0 document and turns their frame triggerings and signal
 * instances into connected elements in m_ECUNetworkData. ExploreECUPort reads a port's children in
 * document order: a frame triggering reference leads either to ExploreAllSignalInstances or, when
 * explicit signal-instance references follow it, to ExploreSignalInstance for each of them. Both
 * paths resolve the frame, directly or through the multiplexed frame that encloses a sub-frame,
 * reuse frame and signal-instance elements with matching timing or create them, and connect them
 * to the port. A missing lookup entry raises an alert through m_SendMessage and aborts with
 * InvalidDataException. CollectSignalInstances gathers the IDs of the signal instances that refer
 * to a signal directly or through a signal group. XPath queries are built in the shared StringBld,
 * which each query clears first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using torneTec.FlexRayMM.ProjectManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.ECUNetworkReader
{
    internal partial class ECUNetworkFIBEX2_0Importer : ECUNetworkFileReaderWorker
    {
        #region Private function

        /// <summary>
        /// Explore a signal instance.
        /// </summary>
        /// <param name="XmlFrameTriggering"></param>
        /// <param name="signalInstanceId"> signal instance id to be explored</param>
        /// <param name="portId"> original signal port id</param>
        /// <param name="channelId"> channel id of the signal port</param>
        /// <param name="signalId">signal id that are associated with the signal instance, can be null</param>
        /// <param name="XmlPortId">xml id of the port that is used to create the element id</param>
        private void ExploreSignalInstance(XmlNode XmlFrameTriggering, string signalInstanceId, string portId, string channelId, string signalId, string XmlPortId)
        {
            XmlNode xmlFrameHelperContent;
            IList<IElementSuperUser> Frames;
            XmlNode signalInstance;
            Boolean isFrame;
            // The trimmed triggering ID is compared below with the FrameTriggeringId stored on
            // existing timings, so that a timing taken from a different triggering is reported.
            string frameTriggerId = XmlFrameTriggering.Attributes["ID"].Value.Trim();
            int currentCount = 0;
            // A triggering points at either a whole frame (FRAME-REF) or a sub-frame of a
            // multiplexer (SUB-FRAME-REF). isFrame records which case applies and is passed on
            // when frames are created.
            xmlFrameHelperContent = XmlFrameTriggering.SelectSingleNode("./fx:FRAME-REF", m_XmlNamespaceManager);
            string frameId;
            XmlNode subFrame;
            if (null != xmlFrameHelperContent)
            {
                isFrame = true;
                frameId = xmlFrameHelperContent.Attributes["ID-REF"].InnerText.Trim();
            }
            else
            {
                isFrame = false;
                // With no FRAME-REF, a SUB-FRAME-REF child is required here; its ID-REF must
                // already be indexed in SubFramesDictionary.
                xmlFrameHelperContent = XmlFrameTriggering.SelectSingleNode("./fx:SUB-FRAME-REF", m_XmlNamespaceManager);
                string subFrameIdRef = xmlFrameHelperContent.Attributes["ID-REF"].InnerText.Trim();

                //check if subframe is available in the dictionary
                if (!SubFramesDictionary.ContainsKey(subFrameIdRef))
                {
                    m_SendMessage(MessageIDList.TheSpecifiedFIBEXImportObjectDoesNotExist, MessagePriority.Alert, this,null);
                    throw new InvalidDataException();
                }

                //SelectSingleNode is needed, performance plus because in SubFramesDictionary are subframes that are never used in a multiplexer
                StringBld.Length = 0;
                // normalize-space on the attribute lets the query match IDs written with
                // surrounding blanks, the same way the .Trim() calls treat IDs read from the
                // document.
                StringBld.Append("/fx:FIBEX/fx:ELEMENTS/fx:FRAMES/fx:FRAME/fx:MULTIPLEXERS/fx:MULTIPLEXER/fx:DATA/fx:SUB-FRAMES/fx:SUB-FRAME[normalize-space(@ID) = '");
                StringBld.Append(subFrameIdRef);
                StringBld.Append("']");
                subFrame = m_XmlRoot.SelectSingleNode(StringBld.ToString(), m_XmlNamespaceManager);

                // The five steps go from SUB-FRAME through SUB-FRAMES, DATA, MULTIPLEXER and
                // MULTIPLEXERS to the FRAME that owns the sub-frame. The timings are then looked
                // up under that frame's ID.
                xmlFrameHelperContent = subFrame.ParentNode.ParentNode.ParentNode.ParentNode.ParentNode;
                frameId = xmlFrameHelperContent.Attributes["ID"].InnerText.Trim();
            }

            // currentCount is filled by reference and compared with the number of returned frames.
            // An empty result creates new frames. A non-empty result whose count disagrees with
            // currentCount is rebuilt, and the rebuilt set still goes through the timing loop
            // below.
            Frames = GetFramesWithTheTiming(XmlFrameTriggering, ref currentCount, frameId);
            //Create new ones
            if (0 == Frames.Count)
            {
                Frames = CreateFramesWithTheTiming(XmlFrameTriggering, frameId, channelId, isFrame);
            }
            else
            {
                //special case for ease of use edit example, the projekt was saved with an other ease of use edit version
                if (currentCount != Frames.Count)
                {
                    Frames = CreateFramesWithTheTiming(XmlFrameTriggering, frameId, channelId, isFrame);
                }
                foreach (IElementSuperUser helperFrame in Frames)
                {
                    // This test repeats the FRAME-REF check from the top for each frame and gives
                    // the same result every time, so all frames take the same branch.
                    if (null != XmlFrameTriggering.SelectSingleNode("./fx:FRAME-REF", m_XmlNamespaceManager))
                    {
                        // A FrameTriggeringType of null marks a timing that has not yet been bound
                        // to a triggering, so its timing is read from this triggering. A bound
                        // timing from another triggering ID is only reported.
                        int currentSlotId = Convert.ToInt32(helperFrame.GetParameter("SlotId").Value);

                        //normal frame
                        if (helperFrame.GetParameter("FrameTriggeringType").Value == null) //null -> is a normal frame timing
                        {
                            ExploreTriggeringTiming(XmlFrameTriggering, helperFrame, currentSlotId);
                        }
                        else if (!frameTriggerId.Equals(helperFrame.GetParameter("FrameTriggeringId").Value.ToString()))
                        {
                            m_SendMessage(MessageIDList.SomeFrameTimingsAreMissingTheseAreComplemented, MessagePriority.Critical, this, new object[] { "Timings", helperFrame.GetParameter("FibexId").Value.ToString() });
                        }
                    }
                    else
                    {
                        // The sub-frame ID is read again from the triggering and checked against
                        // SubFramesDictionary, because the inner loop compares it with each
                        // sub-frame timing's FibexId.
                        subFrame = XmlFrameTriggering.SelectSingleNode("./fx:SUB-FRAME-REF", m_XmlNamespaceManager);
                        string subFrameIdRef = subFrame.Attributes["ID-REF"].InnerText.Trim();

                        if (!SubFramesDictionary.ContainsKey(subFrameIdRef))
                        {
                            m_SendMessage(MessageIDList.TheSpecifiedFIBEXImportObjectDoesNotExist, MessagePriority.Alert, this,null);
                            throw new InvalidDataException();
                        }

                        int currentSlotId = Convert.ToInt32(helperFrame.GetParameter("SlotId").Value);
                        // Only sub-frame children of the frame's multiplexers whose FibexId equals
                        // the referenced sub-frame are examined. Other sub-frames of the same
                        // multiplexer keep their timings untouched.
                        foreach (IElement temp in helperFrame.GetChilds(EElementType.Multiplexer))
                        {
                            foreach (IElement subFrameTiming in temp.GetChilds(EElementType.SubFrame))
                            {
                                if (subFrameTiming.GetParameter("FibexId").Value.Equals(subFrameIdRef))
                                {
                                    if (subFrameTiming.GetParameter("FrameTriggeringType").Value == null) //null -> is a normal frame timing
                                    {
                                        ExploreTriggeringTiming(XmlFrameTriggering, (IElementSuperUser)subFrameTiming, currentSlotId);
                                    }
                                    else if (!frameTriggerId.Equals(subFrameTiming.GetParameter("FrameTriggeringId").Value.ToString()))
                                    {
                                        // As in the whole-frame case, a sub-frame timing that is
                                        // already bound to another triggering is reported as
                                        // Critical and left unchanged.
                                        m_SendMessage(MessageIDList.SubFrameTimingsAreMissingTheseAreComplemented, MessagePriority.Critical, this, new object[] { "Timings", subFrameTiming.GetParameter("FibexId").Value.ToString() });
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // A frame with more than one parent port is shared between ports. Only static- and
            // dynamic-segment frames may be shared; any other content type aborts the import after
            // the alert.
            foreach (IElementSuperUser temphelper in Frames)
            {
                //check, only static and dynamic segment frames are allowed to be multiplexed
                if (temphelper.GetParents(EElementType.Port).Count > 1 && ((EFrameContentType)temphelper.GetParameter(EDParameter.FrameContentType.ToString()).Value) != EFrameContentType.StaticSegmentFrame
                    && ((EFrameContentType)temphelper.GetParameter(EDParameter.FrameContentType.ToString()).Value) != EFrameContentType.DynamicSegmentFrame)
                {
                    m_SendMessage(MessageIDList.MultiplexedIControlPortFrameIsDetectedTheseMessagesAreComplemented, MessagePriority.Alert, this, new object[] { temphelper.GetParameter(EDParameter.FibexId.ToString()).Value.ToString() });
                    throw new InvalidDataException();
                }

            }

            //step 3:
            //signal timings
            if (!SignalInstanceDictionary.TryGetValue(signalInstanceId,out signalInstance))
            {
                // The signal instance ID must have been indexed in SignalInstanceDictionary
                // beforehand; a missing key stops the import.
                m_SendMessage(MessageIDList.TheSpecifiedFIBEXImportObjectDoesNotExist, MessagePriority.Alert, this,null);
                throw new InvalidDataException();
            }
            if (null == signalInstance)
            {
                // A key that maps to a null node is treated the same as a missing key.
                m_SendMessage(MessageIDList.TheSpecifiedFIBEXImportObjectDoesNotExist, MessagePriority.Alert, this,null);
                throw new InvalidDataException();
            }
            {
                IElementSuperUser signal;
                XmlNode signalGroup = null;

                // The reference node that follows is chosen by position among the children, not by
                // name.
                XmlNode temp = signalInstance.FirstChild; //first child is always the sequence number, inside the xsd

                //sequence number is optional
                if (temp.LocalName == "SEQUENCE-NUMBER")
                {
                    // When the first child is SEQUENCE-NUMBER, the second child is taken.
                    // Otherwise the third child is taken, skipping two nodes.
                    temp = signalInstance.FirstChild.NextSibling;
                }
                else
                {
                    temp = signalInstance.FirstChild.NextSibling.NextSibling;
                }

                // A SIGNAL-GROUP-REF switches to group mode: signalGroup stays non-null and every
                // ordered signal of the group becomes a signal instance below. Otherwise
                // signalGroup stays null and temp itself is the signal reference.
                if (temp.LocalName == "SIGNAL-GROUP-REF")
                {
                    if (!this.SignalGroupDictionary.TryGetValue(temp.Attributes["ID-REF"].Value.Trim(), out signalGroup))
                    {
                        m_SendMessage(MessageIDList.TheSpecifiedFIBEXImportObjectDoesNotExist, MessagePriority.Alert, this,null);
                        throw new InvalidDataException();
                    }
                    if (null == signalGroup)
                    {
                        m_SendMessage(MessageIDList.TheSpecifiedFIBEXImportObjectDoesNotExist, MessagePriority.Alert, this,null);
                        throw new InvalidDataException();
                    }
                }

                // Signal instances are resolved once per frame, so a triggering that produced
                // several frame timings yields one signal instance per frame.
                foreach (IElementSuperUser helperFrame in Frames)
                {
                    if (null != signalGroup)
                    {
                        // Only ORDERED-SIGNAL entries inside ORDERED-SIGNALS are taken, in
                        // document order.
                        XmlNodeList xmlSignalList = signalGroup.SelectNodes("./fx:ORDERED-SIGNALS/fx:ORDERED-SIGNAL", m_XmlNamespaceManager);

                        foreach (XmlNode xmlSignal in xmlSignalList)
                        {
                            // The last child of each ORDERED-SIGNAL holds the ID-REF of the
                            // signal. When signalId is given, only that signal is processed; a
                            // null signalId processes every signal in the group.
                            string currentSignalId = xmlSignal.LastChild.Attributes["ID-REF"].Value.Trim();

                            //check if signal is available in the dictionary
                            if (!SignalDictionary.ContainsKey(currentSignalId))
                            {
                                m_SendMessage(MessageIDList.TheSpecifiedFIBEXImportObjectDoesNotExist, MessagePriority.Alert, this,null);
                                throw new InvalidDataException();
                            }


                            //filter only on one signal
                            if ((null != signalId && currentSignalId.Equals(signalId)) || (null == signalId))
                            {
                                //look if signal instacne timing allready exists
                                signal = GetSignalInstanceWithTheTiming(XmlFrameTriggering, signalInstanceId, helperFrame, xmlSignal.LastChild, signalGroup);
                                //create new ones
                                if (signal == null)
                                {
                                    // No existing instance with matching timing was found for this
                                    // frame, so one is created. XmlPortId is passed on to build
                                    // the element ID.
                                    signal = CreateSignalInstancesWithTheTiming(XmlFrameTriggering, signalInstanceId, helperFrame, xmlSignal.LastChild,
                                        signalGroup, XmlPortId);
                                }

                                //connection single port, many signal instances
                                if (!m_ECUNetworkData.GetElement(portId).GetChilds(EElementType.Frame).Contains(helperFrame))
                                {
                                    // The frame is connected to the port once, even though several
                                    // signal instances of the same frame pass through here.
                                    m_ECUNetworkData.ConnectElements(portId, helperFrame.Id);
                                }
                                // In group mode the signal instance is connected without first
                                // checking the port's existing SignalInstance children, unlike the
                                // single-signal branch below.
                                m_ECUNetworkData.ConnectElements(portId, signal.Id);
                            }
                        }
                    }
                    else
                    {
                        // Without a group, temp is the signal reference node chosen above, and it
                        // is used directly to find or create the instance.
                        signal = GetSignalInstanceWithTheTiming(XmlFrameTriggering, signalInstanceId, helperFrame, temp, signalGroup);
                        if (signal == null)
                        {
                            signal = CreateSignalInstancesWithTheTiming(XmlFrameTriggering, signalInstanceId, helperFrame, temp, signalGroup,
                                XmlPortId);
                        }

                        //connection single port, many signal instances
                        if (!m_ECUNetworkData.GetElement(portId).GetChilds(EElementType.Frame).Contains(helperFrame))
                        {
                            m_ECUNetworkData.ConnectElements(portId, helperFrame.Id);
                        }
                        // The port is connected to the signal instance only if it is not already
                        // among the port's SignalInstance children.
                        if (!m_ECUNetworkData.GetElement(portId).GetChilds(EElementType.SignalInstance).Contains(signal))
                        {
                            m_ECUNetworkData.ConnectElements(portId, signal.Id);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// explore all signal instances that are assigned to a given frame triggering
        /// </summary>
        /// <param name="XmlFrameTriggering"></param>
        /// <param name="portId">port, can be null</param>
        /// <param name="channelId">channel that is used to create the element id</param>
        /// <param name="XmlPortId">xml id of the port that is used to create the element id</param>
        private void ExploreAllSignalInstances(XmlNode XmlFrameTriggering, string portId, string channelId, string XmlPortId)
        {
            // Holds either the frame's own SIGNAL-INSTANCE nodes or, in the sub-frame case, the
            // matching SUB-FRAME-REF nodes.
            XmlNodeList xmlSignalInstances;

            // A FRAME-REF child selects the whole-frame path. Otherwise the triggering is treated
            // as a sub-frame triggering.
            XmlNode xmlFrameDescription = XmlFrameTriggering.SelectSingleNode("./fx:FRAME-REF", m_XmlNamespaceManager);
            XmlNode xmlFrame;
            string frameDescriptionId;
            IList<IElementSuperUser> Frames;
            int currentCount;

            XmlNodeList xmlFrameHelper;
            //case no signal instances are available, create ports with the signals from the frame directly
            if (null != xmlFrameDescription)
            {
                // The frame must already be indexed in FrameDictionary; the node found there is
                // the source of the signal-instance list.
                frameDescriptionId = xmlFrameDescription.Attributes["ID-REF"].Value.Trim();

                //check if frame is available in the dictionary
                if (!FrameDictionary.TryGetValue(frameDescriptionId,out xmlFrame))
                {
                    m_SendMessage(MessageIDList.TheSpecifiedFIBEXImportObjectDoesNotExist, MessagePriority.Alert, this,null);
                    throw new InvalidDataException();
                }
                // The query is relative to the frame node, so only this frame's own signal
                // instances are returned.
                xmlSignalInstances = xmlFrame.SelectNodes("./fx:SIGNAL-INSTANCES/fx:SIGNAL-INSTANCE", m_XmlNamespaceManager);

                //case, a frame has no signal instances, create here signal instances from the frame
                if (0 == xmlSignalInstances.Count)
                {
                    // A frame without signal instances still gets frame timings connected to the
                    // port, so the port refers to the frame even though no signal instance can be
                    // attached.
                    currentCount = 0;
                    Frames = GetFramesWithTheTiming(XmlFrameTriggering, ref currentCount, frameDescriptionId);

                    //Create new ones
                    if (0 == Frames.Count || Frames.Count != currentCount)
                    {
                        // Frames are rebuilt when none exist or when their count differs from the
                        // currentCount returned by the lookup. isFrame is true because this branch
                        // always follows a FRAME-REF.
                        Frames = CreateFramesWithTheTiming(XmlFrameTriggering, frameDescriptionId, channelId, true);
                    }

                    foreach (IElementSuperUser temp in Frames)
                    {
                        // The port is connected before the sharing check, so GetParents counts
                        // this port among the frame's parent ports.
                        m_ECUNetworkData.ConnectElements(portId, temp.Id);

                        //check, only static and dynamic segment frames are allowed to be multiplexed
                        if (temp.GetParents(EElementType.Port).Count > 1 && ((EFrameContentType)temp.GetParameter(EDParameter.FrameContentType.ToString()).Value) != EFrameContentType.StaticSegmentFrame
                            && ((EFrameContentType)temp.GetParameter(EDParameter.FrameContentType.ToString()).Value) != EFrameContentType.DynamicSegmentFrame)
                        {
                            m_SendMessage(MessageIDList.MultiplexedIControlPortFrameIsDetectedTheseMessagesAreComplemented, MessagePriority.Alert, this, new object[] { temp.GetParameter(EDParameter.FibexId.ToString()).Value.ToString() });
                            throw new InvalidDataException();
                        }
                    }
                }

                // When the frame had no signal instances this loop does nothing. Otherwise each
                // instance is explored with a null signalId, which includes every signal of a
                // signal group.
                foreach (XmlNode signalinstance in xmlSignalInstances)
                {
                    ExploreSignalInstance(XmlFrameTriggering, signalinstance.Attributes["ID"].Value.Trim(), portId, channelId, null, XmlPortId);
                }
            }
            else
            {
                // This is the sub-frame path; the triggering must carry a SUB-FRAME-REF whose
                // ID-REF is indexed in SubFramesDictionary.
                xmlFrameDescription = XmlFrameTriggering.SelectSingleNode("./fx:SUB-FRAME-REF", m_XmlNamespaceManager);
                string subFrameIdRef = xmlFrameDescription.Attributes["ID-REF"].InnerText.Trim();

                //check if subframe is available in the dictionary
                if (!SubFramesDictionary.ContainsKey(subFrameIdRef))
                {
                    m_SendMessage(MessageIDList.TheSpecifiedFIBEXImportObjectDoesNotExist, MessagePriority.Alert, this,null);
                    throw new InvalidDataException();
                }

                //SelectSingleNode is needed, performance plus because in SubFramesDictionary are subframes that are never used in a multiplexer
                StringBld.Length = 0;
                StringBld.Append("/fx:FIBEX/fx:ELEMENTS/fx:FRAMES/fx:FRAME/fx:MULTIPLEXERS/fx:MULTIPLEXER/fx:DATA/fx:SUB-FRAMES/fx:SUB-FRAME[normalize-space(@ID) = '");
                StringBld.Append(subFrameIdRef);
                StringBld.Append("']");
                XmlNode subFrame = m_XmlRoot.SelectSingleNode(StringBld.ToString(), m_XmlNamespaceManager);

                // The owning FRAME is found five parent levels above the SUB-FRAME, as in
                // ExploreSignalInstance, and must also be present in FrameDictionary.
                xmlFrameDescription = subFrame.ParentNode.ParentNode.ParentNode.ParentNode.ParentNode;
                frameDescriptionId = xmlFrameDescription.Attributes["ID"].InnerText.Trim();

                //check if frame is available in the dictionary
                if (!FrameDictionary.TryGetValue(frameDescriptionId, out xmlFrame))
                {
                    m_SendMessage(MessageIDList.TheSpecifiedFIBEXImportObjectDoesNotExist, MessagePriority.Alert, this,null);
                    throw new InvalidDataException();
                }

                //search all signal instances that use this subframe
                StringBld.Length = 0;
                StringBld.Append("/fx:FIBEX/fx:ELEMENTS/fx:FRAMES/fx:FRAME/fx:SIGNAL-INSTANCES/fx:SIGNAL-INSTANCE/fx:SUB-FRAME-REF[normalize-space(@ID-REF) = '");
                StringBld.Append(subFrameIdRef);
                StringBld.Append("']");
                // The expression begins at the document root, so although it is run on xmlFrame it
                // matches SUB-FRAME-REF nodes under the signal instances of every frame in the
                // document.
                xmlFrameHelper = xmlFrame.SelectNodes(StringBld.ToString(), m_XmlNamespaceManager);

                foreach (XmlNode helperNode in xmlFrameHelper)
                {
                    // The parent of each SUB-FRAME-REF is its SIGNAL-INSTANCE, whose ID is passed
                    // on for exploration.
                    ExploreSignalInstance(XmlFrameTriggering, helperNode.ParentNode.Attributes["ID"].Value.Trim(), portId, channelId, null, XmlPortId);
                }
            }
        }

        /// <summary>
        /// Exlpores the ecu port and its signal instances
        /// </summary>
        /// <param name="XmlECUPort"> the ecu port that have to be explored</param>
        /// <param name="channelId">the channel that is used to create the element id</param>
        /// <param name="Port"> the port that is associated with ecu port</param>
        private void ExploreECUPort(XmlNode XmlECUPort, string channelId, IElementSuperUser Port)
        {
            // This holds the most recently resolved frame triggering. A SIGNAL-INSTANCE-REFS
            // element uses the triggering resolved from the FRAME-TRIGGERING-REF before it, so the
            // children are handled strictly in document order.
            XmlNode frameTriggeringCache = null;
            string xmlId = XmlECUPort.Attributes["ID"].Value.Trim();
            //normal frame timing
            foreach (XmlNode xmlTemp in XmlECUPort)
            {
                // Children other than the two handled names are ignored.
                switch (xmlTemp.LocalName)
                {
                    case "FRAME-TRIGGERING-REF":
                        {
                            string helperFrameTriggeringId = xmlTemp.Attributes["ID-REF"].InnerText.Trim();

                            //check if frame triggering is available in the dictionary
                            if (!FrameTriggeringDictionary.TryGetValue(helperFrameTriggeringId,out frameTriggeringCache))
                            {
                                m_SendMessage(MessageIDList.TheSpecifiedFIBEXImportObjectDoesNotExist, MessagePriority.Alert, this,null);
                                throw new InvalidDataException();
                            }
                            // When SIGNAL-INSTANCE-REFS follows directly, only the listed
                            // instances are explored in the next case. When it does not follow, or
                            // the reference is the last child, every signal instance of the
                            // triggering is explored.
                            if (xmlTemp.NextSibling != null)
                            {
                                if (xmlTemp.NextSibling.LocalName != "SIGNAL-INSTANCE-REFS")
                                {
                                    ExploreAllSignalInstances(frameTriggeringCache, Port.Id, channelId, xmlId);
                                }
                            }
                            else
                            {
                                ExploreAllSignalInstances(frameTriggeringCache, Port.Id, channelId, xmlId);
                            }
                            break;
                        }
                    case "SIGNAL-INSTANCE-REFS":
                        // Only SIGNAL-INSTANCE-REF children are used; any other child node, such
                        // as a comment, is skipped.
                        foreach (XmlNode signalInstance in xmlTemp.ChildNodes)
                        {
                            if (signalInstance.LocalName == "SIGNAL-INSTANCE-REF")
                            {
                                string signalInstanceRefId = signalInstance.Attributes["ID-REF"].Value.Trim();

                                // signalId is null, so an instance that refers to a signal group
                                // produces instances for all the group's signals.
                                ExploreSignalInstance(frameTriggeringCache, signalInstanceRefId,
                                    Port.Id, channelId, null, xmlId);
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// collect all signal instances that USES the signal
        /// </summary>
        /// <param name="XmlSignalId">input signal id</param>
        /// <param name="SignalInstanceIds">signal instances</param>
        private void CollectSignalInstances(string XmlSignalId, out IList<string> SignalInstanceIds)
        {
            // The list is always created, so callers get an empty list rather than null when the
            // signal is unused.
            SignalInstanceIds = new List<string>();
            StringBld.Length = 0;
            // The first query finds direct references: each SIGNAL-REF under a frame's
            // SIGNAL-INSTANCE whose ID-REF equals XmlSignalId.
            StringBld.Append("/fx:FIBEX/fx:ELEMENTS/fx:FRAMES/fx:FRAME/fx:SIGNAL-INSTANCES/fx:SIGNAL-INSTANCE/fx:SIGNAL-REF[normalize-space(@ID-REF) = '");
            StringBld.Append(XmlSignalId);
            StringBld.Append("']");
            XmlNodeList signalInstanceRefs = m_XmlRoot.SelectNodes(StringBld.ToString(), m_XmlNamespaceManager);
            foreach (XmlNode temp in signalInstanceRefs)
            {
                // The parent of the SIGNAL-REF is the SIGNAL-INSTANCE, and its trimmed ID is
                // stored.
                SignalInstanceIds.Add(temp.ParentNode.Attributes["ID"].Value.Trim());
            }

            //search in the signal groups
            StringBld.Length = 0;
            // The second query finds the signal groups that list the signal among their ordered
            // signals.
            StringBld.Append("/fx:FIBEX/fx:REQUIREMENTS/fx:SIGNAL-GROUPS/fx:SIGNAL-GROUP/fx:ORDERED-SIGNALS/fx:ORDERED-SIGNAL/fx:SIGNAL-REF[normalize-space(@ID-REF) = '");
            StringBld.Append(XmlSignalId);
            StringBld.Append("']");
            XmlNodeList signalRefs = m_XmlRoot.SelectNodes(StringBld.ToString(), m_XmlNamespaceManager);
            if (0 != signalRefs.Count)
            {
                foreach (XmlNode signal in signalRefs)
                {
                    StringBld.Length = 0;
                    StringBld.Append("/fx:FIBEX/fx:ELEMENTS/fx:FRAMES/fx:FRAME/fx:SIGNAL-INSTANCES/fx:SIGNAL-INSTANCE/fx:SIGNAL-GROUP-REF[normalize-space(@ID-REF) = '");
                    // Three parent steps lead from SIGNAL-REF through ORDERED-SIGNAL and
                    // ORDERED-SIGNALS to SIGNAL-GROUP. The group's ID is then matched against
                    // SIGNAL-GROUP-REF entries of signal instances.
                    StringBld.Append(signal.ParentNode.ParentNode.ParentNode.Attributes["ID"].Value.Trim());
                    StringBld.Append("']");
                    signalInstanceRefs = m_XmlRoot.SelectNodes(StringBld.ToString(), m_XmlNamespaceManager);
                    foreach (XmlNode temp in signalInstanceRefs)
                    {
                        // The result is a list, not a set. An instance reached through a direct
                        // reference and through a group, or through one group that names the
                        // signal twice, is added once for each match.
                        SignalInstanceIds.Add(temp.ParentNode.Attributes["ID"].Value.Trim());
                    }
                }
            }
        }



        #endregion
    }
}
