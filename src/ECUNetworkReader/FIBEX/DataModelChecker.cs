/*
 * Validates and completes an imported network data model: one pass fills in missing frame
 * triggering types, and another enforces structural and bit-layout rules before the import is
 * accepted. CalculateMissingParameter derives each untyped frame's triggering type from the
 * triggering types of the sub-frames under its multiplexers. PostChecking then checks channels,
 * controllers and clusters, each frame's bit ranges, switch codes and signal overlaps, and the
 * uniqueness of names and port assignments. Every critical failure first reports a message through
 * the SendMessage delegate and then throws InvalidDataException, so the first violation stops the
 * whole check. CorrectStartBitPosition converts positions to one common bit numbering so that
 * bounds and overlap comparisons can use plain start-plus-length arithmetic.
 */
using System;
using System.Collections.Generic;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using torneTec.FlexRayMM.DataManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.ECUNetworkReader.FIBEX
{
    /// <summary>
    /// Class for the DataModelChecker
    /// </summary>
    internal class DataModelChecker
    {

        /// <summary>
        /// Reporting callback invoked as (message id, priority, this, detail string). It must be
        /// assigned before either check runs because it is called without a null test. The detail
        /// is usually a FibexId, a channel id, the bus type or null.
        /// </summary>
        private SendMessage m_SendMessage;
        /// <summary>
        /// Model that the checks read and also modify: frames get their triggering type written,
        /// and channels without frames are deleted.
        /// </summary>
        private IDataStructureSuperUser m_ECUNetworkData;
        /// <summary>
        /// Passed to every Convert call that parses parameter values such as lengths, bit positions
        /// and switch codes.
        /// </summary>
        private IFormatProvider m_FormatProvider;

        /// <summary>
        /// Defines the current set of imported channels.
        /// </summary>
        private ImportFilter m_importFilter;

        /// <summary>
        /// Contains the references to the eventhandlers for calculating missing   
        /// parameters
        /// </summary>
        internal delegate void CalculateMissingParameterDelegate();

        /// <summary>
        /// Raised once at the end of CalculateMissingParameter, after every frame has been
        /// processed; it is not raised if a frame fails and an exception is thrown.
        /// </summary>
        internal event CalculateMissingParameterDelegate CalculateMissingParameterEvent;

        /// <summary>
        /// Contains the references to the eventhandlers for executing   
        /// post  operation checks
        /// </summary>
        internal delegate void PostCheckDelegate();
        /// <summary>
        /// Raised only after every check in PostChecking has passed, so subscribers run against a
        /// model that has already been validated.
        /// </summary>
        internal event PostCheckDelegate PostCheckEvent;

        internal delegate int GetMaxPayloadLengthDelegate();
        /// <summary>
        /// Write-only entry point for the payload-limit callback. The callback is invoked without a
        /// null test in PostChecking's bounds checks, so it must be set before any frame with a
        /// multiplexer or signal instance is checked. Its result is multiplied by 8, so it is
        /// treated as a byte count.
        /// </summary>
        internal GetMaxPayloadLengthDelegate GetMaxPayloadLengthRequest { set => GetMaxPayloadLength = value; }
        private GetMaxPayloadLengthDelegate GetMaxPayloadLength;


        /// <summary>
        /// Gets or sets the attribute m_SendMessage
        /// </summary>
        internal SendMessage SendMessage
        {
            get => m_SendMessage;
            set => m_SendMessage = value;
        }


        /// <summary>
        /// Gets or sets the attributem_ECUNetworkData
        /// </summary>
        internal IDataStructureSuperUser ECUNetworkData
        {
            get => m_ECUNetworkData;
            set => m_ECUNetworkData = value;
        }

        /// <summary>
        /// Sets the format provider which is used to convert the numbers 
        ///from their string representation.
        /// </summary>
        public IFormatProvider FormatProvider
        {
            get => m_FormatProvider;
            set => m_FormatProvider = value;
        }

        /// <summary>
        /// Returns the current import filter.
        /// </summary>
        internal ImportFilter ImportFilter { get => m_importFilter; set => m_importFilter = value; }

        /// <summary>
        /// This method calculates missing parameters for frames. E.g. if a 
        /// Frame does not have a FrameTriggeringType defined, it is calculated 
        /// from its PduInstances
        /// </summary>
        public void CalculateMissingParameter()
        {
            //wenn noch kein Triggering Type am FrameElement eingestellt worden ist, wird dieser hier gesetzt, 
            //je nach Eigenschaften des Frames bzw. der im Frame enthaltenen Pdus

            torneTec.FlexRayMM.DataManager.Interfaces.EFrameTriggeringType triggeringTypeFrame;

            // Every ECUFrame is visited, but only frames whose FrameTriggeringType is still null
            // get a derived value; values already set are kept unchanged.
            IList<IElementSuperUser> listFrame = m_ECUNetworkData.GetElements(EElementType.ECUFrame);
            foreach (IElementSuperUser frame in listFrame)
            {
                if (frame.GetParameter("FrameTriggeringType").Value == null)
                {
                    // Start state of a small state machine that folds the triggering types of all
                    // sub-frames, in iteration order, into one frame type.
                    triggeringTypeFrame = EFrameTriggeringType.Undefined;

                    //Alle PduInstances zum Frame holen
                    IList<IElement> tempPduInstance = frame.GetChilds(EElementType.ECUFrameMultiplexer);
                    // Sub-frames are reached through the frame's multiplexers, and their order
                    // matters because each step depends on the state left by the one before.
                    foreach (IElement pduInstance in tempPduInstance)
                    {
                        //Alle Signalinstances
                        IList<IElement> tempSignalInstance = pduInstance.GetChilds(EElementType.ECUSubFrame);
                        foreach (IElement signalInstance in tempSignalInstance)
                        {
                            //FrameTriggeringType am SignalInstance holen
                            torneTec.FlexRayMM.DataManager.Interfaces.EFrameTriggeringType currentTriggeringType =
                                (torneTec.FlexRayMM.DataManager.Interfaces.EFrameTriggeringType)signalInstance.GetParameter("FrameTriggeringType").Value;

                            //nachfolgende Bedingungen entsprechend dynamischer PDUs 
                            //zu Vorliegenden Signalen
                            switch (currentTriggeringType)
                            {
                                //Signal ist dynamisch
                                case EFrameTriggeringType.DynamicTriggered:
                                    {
                                        // A dynamic sub-frame after a cyclic one (state
                                        // Undefined_Dynamic) makes the frame Push_Pull_Triggered,
                                        // and a dynamic sub-frame first makes it Pull_Triggered.
                                        // Example: Dynamic then Cyclic goes Undefined,
                                        // Pull_Triggered, Push_Pull_Triggered.
                                        if (triggeringTypeFrame == EFrameTriggeringType.Undefined_Dynamic)
                                        {
                                            triggeringTypeFrame = EFrameTriggeringType.Push_Pull_Triggered;
                                        }
                                        else if (triggeringTypeFrame == EFrameTriggeringType.Undefined)
                                        {
                                            triggeringTypeFrame = EFrameTriggeringType.Pull_Triggered;
                                        }
                                        break;
                                    }
                                //Signal ist zyklisch
                                case EFrameTriggeringType.CyclicMultipleTriggered:
                                    {
                                        // Mirror of the dynamic case: a cyclic sub-frame after a
                                        // dynamic one gives Push_Pull_Triggered, and a cyclic
                                        // sub-frame first gives Undefined_Dynamic. Example: Cyclic
                                        // then Dynamic goes Undefined, Undefined_Dynamic,
                                        // Push_Pull_Triggered.
                                        if (triggeringTypeFrame == EFrameTriggeringType.Pull_Triggered)
                                        {
                                            triggeringTypeFrame = EFrameTriggeringType.Push_Pull_Triggered;
                                        }
                                        else if (triggeringTypeFrame == EFrameTriggeringType.Undefined)
                                        {
                                            triggeringTypeFrame = EFrameTriggeringType.Undefined_Dynamic;
                                        }
                                        break;
                                    }
                                //Signal ist gemischt mit dynamisch und zyklisch
                                case EFrameTriggeringType.Cyclic_and_Dynamic_Multiple_Triggered:
                                    {
                                        // A sub-frame that is already mixed forces
                                        // Push_Pull_Triggered whatever state came before it.
                                        triggeringTypeFrame = EFrameTriggeringType.Push_Pull_Triggered;
                                        break;
                                    }
                                //Signal ist keins von beiden, undefined
                                default:
                                    {
                                        // Any other sub-frame type resets the state to Undefined
                                        // and discards what earlier sub-frames contributed, so
                                        // only the sub-frames after it decide the result.
                                        triggeringTypeFrame = EFrameTriggeringType.Undefined;
                                        break;
                                    }
                            }
                        }
                    }

                    // Undefined at this point means the frame had no sub-frames at all, or the
                    // last reset was not followed by a dynamic, cyclic or mixed sub-frame; in
                    // either case no type could be derived.
                    if (triggeringTypeFrame == EFrameTriggeringType.Undefined)
                    {
                        m_SendMessage(MessageIDList.M_ID_IMPORT_TRIGGERING_FAILED,
                                      MessagePriority.CRITICAL,
                                      this,
                                      frame.GetParameter("FibexId").Value.ToString());
                        // The throw leaves the remaining frames unprocessed, so frames earlier in
                        // the list may already have their type written while later ones do not.
                        throw new System.IO.InvalidDataException();
                    }

                    //neuen Triggering Type abspeichern
                    frame.GetParameter("FrameTriggeringType").Value = triggeringTypeFrame;
                }


                //wenn Frame keinem Cycle zugeordnet ist, Meldung ausgeben
                if (frame.GetParents(EElementType.Channel).Count == 0)
                {
                    // Runs for every frame, typed or not: a frame with no Channel parent is only
                    // reported at INFO level and stays in the model.
                    m_SendMessage(MessageIDList.M_ID_IMPORT_NO_CYCLE_INFO,
                                  MessagePriority.INFO,
                                  this,
                                  frame.GetParameter("FibexId").Value.ToString());
                }

            }

            // The event is raised only if all frames passed; a null test guards against the case
            // where nothing has subscribed.
            if (CalculateMissingParameterEvent != null)
            {
                CalculateMissingParameterEvent();
            }
        }

        /// <summary>
        /// Performs level 1 and level 2 consistency checks (via exceptions) and 
        ///level 3 checks (via log messages)
        /// </summary>
        public void PostChecking()
        {
            // The frame list is captured before channels are deleted further down, and the
            // per-frame bounds loop below iterates over this captured list.
            IList<IElementSuperUser> listFrame = m_ECUNetworkData.GetElements(EElementType.ECUFrame);
            IList<string> listChannelID = new List<string>();
            // Channel ids are collected once so that each filter entry can be checked against
            // them.
            foreach (IElement channel in m_ECUNetworkData.GetElements(EElementType.Channel))
            {
                listChannelID.Add(channel.Id);
            }

            //check if selected channels are found in FIBEX file
            foreach (string channelID in m_importFilter.ChannelsToImport)
            {
                // Each channel requested by the import filter must exist in the model, otherwise
                // the import fails naming the missing channel id.
                if (!listChannelID.Contains(channelID))
                {
                    m_SendMessage(MessageIDList.M_ID_IMPORT_INVALID_CHANNEL,
                                  MessagePriority.CRITICAL,
                                  this,
                                  channelID);
                    throw new System.IO.InvalidDataException();
                }
            }


            // Level-1 check: at least one channel is required, and the message carries the current
            // bus type as context.
            if (m_ECUNetworkData.GetElements(EElementType.Channel).Count == 0)
            {
                m_SendMessage(MessageIDList.M_ID_IMPORT_NO_CHANNEL,
                              MessagePriority.CRITICAL,
                              this,
                              m_importFilter.CurrentBusType);
                throw new System.IO.InvalidDataException();
            }

            // At least one communication controller is required as well, reported with the bus
            // type.
            if (m_ECUNetworkData.GetElements(EElementType.CommunicationController).Count == 0)
            {
                m_SendMessage(MessageIDList.M_ID_IMPORT_NO_CLUSTER,
                              MessagePriority.CRITICAL,
                              this,
                              m_importFilter.CurrentBusType);
                throw new System.IO.InvalidDataException();
            }

            foreach (IElement channel in m_ECUNetworkData.GetElements(EElementType.Channel))
            {
                if (channel.GetChilds(EElementType.ECUFrame).Count == 0)
                {
                    // A channel with no frames is not an error: it is reported at INFO level and
                    // removed from the model by its id.
                    m_SendMessage(MessageIDList.M_ID_IMPORT_NO_CYCLE,
                                  MessagePriority.INFO,
                                  this,
                                  channel.Id);
                    m_ECUNetworkData.DeleteElement(channel.Id);
                }
            }

            // At least one Cluster element is required; CorrectStartBitPosition also reads the
            // first cluster, so later steps depend on this check passing.
            if (m_ECUNetworkData.GetElements(EElementType.Cluster).Count == 0)
            {
                m_SendMessage(MessageIDList.M_ID_IMPORT_NO_FRAME,
                              MessagePriority.CRITICAL,
                              this,
                              m_importFilter.CurrentBusType.ToString());
                throw new System.IO.InvalidDataException();
            }

            foreach (IElementSuperUser frame in m_ECUNetworkData.GetElements(EElementType.ECUFrame))
            {
                foreach (IElement el in frame.GetChilds(EElementType.ECUFrameMultiplexer))
                {
                    EEndianessType endianessPdu = (EEndianessType)el.GetParameter("Endianess").Value;
                    if (endianessPdu != EEndianessType.Little)
                    {
                        IList<IElement> signalInstances = el.GetChilds(EElementType.ECUSubFrame);
                        foreach (IElement el2 in signalInstances)
                        {
                            EEndianessType endianessSignal = (EEndianessType)el2.GetParameter("Endianess").Value;
                        }
                    }
                }

                IElement[] pdus = new IElement[frame.GetChilds(EElementType.ECUSignalInstance).Count];
                frame.GetChilds(EElementType.ECUSignalInstance).CopyTo(pdus, 0);

                foreach (IElement el in pdus)
                {
                    EEndianessType en1 = (EEndianessType)el.GetParameter("Endianess").Value;
                }
            }

            foreach (IElementSuperUser frame in listFrame)
            {
                // PayloadLength is treated as bytes: every bit range below is compared against
                // overalllength * 8.
                uint overalllength = Convert.ToUInt32(frame.GetParameter("PayloadLength").Value, m_FormatProvider);
                // Cast of the frame's triggering type, which CalculateMissingParameter fills in
                // for frames that lacked it, so that call comes before this one.
                EFrameTriggeringType tmpFibexTy = (EFrameTriggeringType)frame.GetParameter("FrameTriggeringType").Value;

                IList<IElement> pdus = frame.GetChilds(EElementType.ECUFrameMultiplexer);
                // Only the first multiplexer of a frame is checked for length, bounds, switch
                // codes and contained signals.
                if (pdus.Count > 0)
                {
                    uint length = Convert.ToUInt32(pdus[0].GetParameter("Length").Value, m_FormatProvider);
                    // The multiplexer's own field may be at most 32 bits long.
                    if (length > 32)
                    {
                        m_SendMessage(MessageIDList.M_ID_IMPORT_WRONG_SIGNAL_LENGTH,
                                      MessagePriority.CRITICAL,
                                      this,
                                      frame.Id);
                        throw new System.IO.InvalidDataException();
                    }

                    EEndianessType endianess = (EEndianessType)pdus[0].GetParameter("Endianess").Value;
                    uint startBitPosition =
                        Convert.ToUInt32(pdus[0].GetParameter("BitPosition").Value, m_FormatProvider);
                    CorrectStartBitPosition(ref startBitPosition, length, endianess);
                    // The corrected range must end inside the payload and start within the maximum
                    // payload. Example: PayloadLength 8 gives 64 bits; a start of 60 with length 8
                    // ends at 68 > 64 and fails.
                    if ((startBitPosition + length) > overalllength * 8u || startBitPosition > GetMaxPayloadLength() * 8)
                    {
                        m_SendMessage(MessageIDList.M_ID_IMPORT_WRONG_PDUCODEDLENGTH, MessagePriority.CRITICAL, this, frame.GetParameter("FibexId").Value.ToString());
                        throw new System.IO.InvalidDataException();
                    }

                    IList<IElement> subFrames = pdus[0].GetChilds(EElementType.ECUSubFrame);
                    for (int i = 0; i < subFrames.Count; i++)
                    {
                        //Kein Wechsel für dynamische Frames zugelassen
                        if (subFrames[i].GetParameter("FrameTriggeringType").Value != null && (tmpFibexTy != EFrameTriggeringType.Pull_Triggered && tmpFibexTy != EFrameTriggeringType.Push_Pull_Triggered && tmpFibexTy != EFrameTriggeringType.Undefined_Dynamic))
                        {
                            m_SendMessage(MessageIDList.M_ID_IMMPORT_WRONG_FRAMETRIGGERING_TYPE, MessagePriority.CRITICAL, this, frame.GetParameter("FibexId").Value.ToString());
                            throw new System.IO.InvalidDataException();
                        }

                        EEndianessType endianess2 = (EEndianessType)subFrames[i].GetParameter("Endianess").Value;
                        uint length2 = Convert.ToUInt32(subFrames[i].GetParameter("Length").Value, m_FormatProvider);
                        uint startBitPosition2 = Convert.ToUInt32(subFrames[i].GetParameter("BitPosition").Value, m_FormatProvider);
                        CorrectStartBitPosition(ref startBitPosition2, length2, endianess2);
                        // Each sub-frame's corrected range gets the same payload bounds check as
                        // the multiplexer.
                        if ((startBitPosition2 + length2) > overalllength * 8u || startBitPosition2 > GetMaxPayloadLength() * 8)
                        {
                            m_SendMessage(MessageIDList.M_ID_IMPORT_WRONG_PDUCODEDLENGTH, MessagePriority.CRITICAL, this, frame.GetParameter("FibexId").Value.ToString());
                            throw new System.IO.InvalidDataException();
                        }

                        Int32 tmpSwitchCode = Convert.ToInt32(subFrames[i].GetParameter("SwitchCode").Value, m_FormatProvider);

                        // Each switch code is compared with every later one, so any duplicate
                        // fails. Example: codes 1, 2, 1 fail when i = 0 and j = 2.
                        for (int j = i + 1; j < subFrames.Count; j++)
                        {
                            Int32 tmpSwitchCodeNext = Convert.ToInt32(subFrames[j].GetParameter("SwitchCode").Value, m_FormatProvider);
                            if (tmpSwitchCode == tmpSwitchCodeNext)
                            {
                                m_SendMessage(MessageIDList.M_ID_IMPORT_MULITS_MATCH, MessagePriority.CRITICAL, this, frame.GetParameter("FibexId").Value.ToString());
                                throw new System.IO.InvalidDataException();
                            }

                        }



                        // Signal instances under a sub-frame must lie inside the sub-frame's bit
                        // range and must not overlap each other.
                        IList<IElement> cps = subFrames[i].GetChilds(EElementType.ECUSignalInstance);
                        for (int j = 0; j < cps.Count; j++)
                        {
                            EEndianessType endianess3 = (EEndianessType)cps[j].GetParameter("Endianess").Value;
                            // A signal instance's length comes from the CodedBitLength of the
                            // coding under its first parent ECUSignal, not from the instance
                            // itself.
                            uint length3 = Convert.ToUInt32(cps[j].GetParents(EElementType.ECUSignal)[0].GetChilds(EElementType.ECUCoding)[0].GetParameter("CodedBitLength").Value, m_FormatProvider);
                            uint startBitPosition3 = Convert.ToUInt32(cps[j].GetParameter("BitPosition").Value, m_FormatProvider);
                            CorrectStartBitPosition(ref startBitPosition3, length3, endianess3);
                            // Containment check, lower edge: the signal must not start before the
                            // sub-frame. Example: sub-frame start 16, length 8 covers bits 16 to
                            // 23.
                            if (startBitPosition3 < startBitPosition2)
                            {
                                m_SendMessage(MessageIDList.M_ID_IMPORT_WRONG_CPS_BITPOSITION, MessagePriority.CRITICAL, this, frame.GetParameter("FibexId").Value.ToString());
                                throw new System.IO.InvalidDataException();
                            }

                            // Upper edge: a signal at 20 with length 4 ends at 24 and passes,
                            // while a signal at 20 with length 5 ends at 25 and fails.
                            if ((startBitPosition3 + length3) > (length2 + startBitPosition2))
                            {
                                m_SendMessage(MessageIDList.M_ID_IMPORT_WRONG_CPS_BITPOSITION, MessagePriority.CRITICAL, this, frame.GetParameter("FibexId").Value.ToString());
                                throw new System.IO.InvalidDataException();
                            }

                            // Every unordered pair of signals in the sub-frame is tested once,
                            // because k starts after j.
                            for (int k = j + 1; k < cps.Count; k++)
                            {
                                if (CompareSignalsOverlaping((IElementSuperUser)cps[j], (IElementSuperUser)cps[k]))
                                {
                                    m_SendMessage(MessageIDList.M_ID_IMPORT_OVERLAP_SIGNAL,
                                                  MessagePriority.CRITICAL,
                                                  this,
                                                  frame.GetParameter("FibexId").Value.ToString());
                                    throw new System.IO.InvalidDataException();
                                }
                            }
                        }
                    }
                }


                // Signal instances attached directly to the frame get the bounds check, then
                // pairwise and multiplexer overlap checks.
                IList<IElement> data2 = frame.GetChilds(EElementType.ECUSignalInstance);
                for (int i = 0; i < data2.Count; i++)
                {
                    EEndianessType endianess4 = (EEndianessType)data2[i].GetParameter("Endianess").Value;
                    uint length4 = Convert.ToUInt32(data2[i].GetParents(EElementType.ECUSignal)[0].GetChilds(EElementType.ECUCoding)[0].GetParameter("CodedBitLength").Value, m_FormatProvider);
                    uint startBitPosition4 = Convert.ToUInt32(data2[i].GetParameter("BitPosition").Value, m_FormatProvider);
                    CorrectStartBitPosition(ref startBitPosition4, length4, endianess4);
                    if ((startBitPosition4 + length4) > overalllength * 8u || startBitPosition4 > GetMaxPayloadLength() * 8)
                    {
                        m_SendMessage(MessageIDList.M_ID_IMPORT_WRONG_PDUCODEDLENGTH, MessagePriority.CRITICAL, this, frame.GetParameter("FibexId").Value.ToString());
                        throw new System.IO.InvalidDataException();
                    }

                    for (int j = i + 1; j < data2.Count; j++)
                    {
                        // A later signal that belongs to a sub-frame is skipped, because it was
                        // already checked within its sub-frame and may legitimately share bits
                        // with signals of other switch codes.
                        if (data2[j].GetParents(EElementType.ECUSubFrame).Count != 0)
                        {
                            continue; //überspringen dieses Signals, da CPS liegen in der Regel im Signal
                        }
                        if (CompareSignalsOverlaping((IElementSuperUser)data2[j], (IElementSuperUser)data2[i]))
                        {
                            m_SendMessage(MessageIDList.M_ID_IMPORT_OVERLAP_SIGNAL,
                                          MessagePriority.CRITICAL,
                                          this,
                                          frame.GetParameter("FibexId").Value.ToString());
                            throw new System.IO.InvalidDataException();
                        }
                    }

                    IList<IElement> implRep = frame.GetChilds(EElementType.ECUFrameMultiplexer);
                    // Each direct signal also must not overlap the first multiplexer's field.
                    if (implRep.Count != 0 && CompareSignalsOverlaping((IElementSuperUser)data2[i], (IElementSuperUser)implRep[0]))
                    {
                        m_SendMessage(MessageIDList.M_ID_IMPORT_OVERLAP_SIGNAL,
                                      MessagePriority.CRITICAL,
                                      this,
                                      frame.GetParameter("FibexId").Value.ToString());
                        throw new System.IO.InvalidDataException();
                    }

                }
            }

            //ECU Name must not be equal
            IList<IElementSuperUser> ecu = m_ECUNetworkData.GetElements(EElementType.ECU);
            for (int q = 0; q < ecu.Count; q++)
            {
                for (int w = (q + 1); w < ecu.Count; w++)
                {

                    // string.CompareTo uses a culture-sensitive comparison, and a result of 0
                    // means two ECUs share a ShortName. Each pair is tested once.
                    if (ecu[q].GetParameter("ShortName").Value.ToString().CompareTo(
                        ecu[w].GetParameter("ShortName").Value.ToString()) == 0)
                    {
                        // The message carries no detail string, so the duplicated name is not
                        // reported.
                        m_SendMessage(MessageIDList.M_ID_IMPORT_ECU_OVERLAP, MessagePriority.CRITICAL, this, null);
                        throw new System.IO.InvalidDataException();
                    }
                }
            }

            //Controller Name must not be equal
            IList<IElementSuperUser> controllers = m_ECUNetworkData.GetElements(EElementType.CommunicationController);
            for (int f = 0; f < controllers.Count; f++)
            {
                for (int u = (f + 1); u < controllers.Count; u++)
                {
                    if (controllers[f].GetParameter("ShortName").Value.ToString().CompareTo(
                        controllers[u].GetParameter("ShortName").Value.ToString()) == 0)
                    {

                        // Duplicate controller names are reported with the same message id as
                        // duplicate ECU names.
                        m_SendMessage(MessageIDList.M_ID_IMPORT_ECU_OVERLAP, MessagePriority.CRITICAL, this, null);
                        throw new System.IO.InvalidDataException();
                    }
                }
                // A frame must not be reachable from two different OutPorts of the same
                // controller, and every pair of ports (t, u with u > t) is compared.
                IList<IElement> connector = controllers[f].GetChilds(EElementType.OutPort);
                for (int t = 0; t < connector.Count; t++)
                {
                    foreach (IElement ele in connector[t].GetChilds(EElementType.ECUFrame))
                    {
                        for (int u = (t + 1); u < connector.Count; u++)
                        {
                            foreach (IElement otherEle in connector[u].GetChilds(EElementType.ECUFrame))
                            {
                                // == on the IElement interface type is reference equality, so only
                                // the same element object under two ports counts as a duplicate.
                                if (ele == otherEle)
                                {
                                    m_SendMessage(MessageIDList.M_ID_IMPORT_CONNECTOR_MULITS,
                                                  MessagePriority.CRITICAL,
                                                  this,
                                                  ele.GetParameter("FibexId").Value.ToString());
                                    throw new System.IO.InvalidDataException();
                                }
                            }
                        }
                    }
                }
            }

            // Subscribers run only after every check above has passed, and a null test guards
            // against no subscribers.
            if (PostCheckEvent != null)
            {
                PostCheckEvent();
            }
        } //end PostChecking()

        #region Helper Methods

        /// <summary>
        /// removes a frame from importlist and datastructure
        /// </summary>
        /// <param name="Frame">The frame to remove</param>
        public void RemoveFrame(IElement Frame)
        { m_ECUNetworkData.DeleteElement(Frame.Id); }

        /// <summary>
        /// Tries to convert a byteOrder into a IntelNumeration and if it works it 
        /// corrects the start bitposition
        /// </summary>
        /// <param name="positionToBeCorrected">
        ///Monotone or sawotooth number to convert
        ///to monotone if in fact a sawotooth is inserted
        ///</param>
        /// <param name="elementLength">
        ///only used for little endianness to extend the bitposition unto the length
        ///</param>
        /// <param name="endianes">
        ///determines the endianess that is used for correcting the bit garbing
        ///</param>
        public void CorrectStartBitPosition(ref uint positionToBeCorrected,
                                            UInt32 elementLength,
                                            EEndianessType endianes)
        {
            // The counting policy always comes from the first Cluster under the root element, so
            // the model must contain one. Only Strobed with Little and Monotone with Big change
            // the position; every other combination leaves it as given.
            EBitCountingPolicyType tmp = (EBitCountingPolicyType)m_ECUNetworkData.GetRootElement().GetChilds(EElementType.Cluster)[0].GetParameter("BitCountingPolicy").Value;

            switch (tmp)
            {
                case EBitCountingPolicyType.Strobed:
                    switch (endianes)
                    {
                        case EEndianessType.Little:
                        {
                            // The position is mirrored within its byte and moved back by length
                            // minus 1. Example: position 0, length 3 becomes 7 - 3 + 1 = 5.
                            positionToBeCorrected = ConvertSawtoothVSMonotone(
                                positionToBeCorrected) - elementLength + 1;
                            break;
                        }
                    }
                    break;

                case EBitCountingPolicyType.Monotone:
                    switch (endianes)
                    {
                        case EEndianessType.Big:
                        {
                            positionToBeCorrected = ConvertSawtoothVSMonotone(
                                    positionToBeCorrected) - elementLength + 1;
                            break;
                        }
                    }
                    break;
            }
        }

        //converts a monotone to a sawtooth unit or vs
        private static uint ConvertSawtoothVSMonotone(uint positionToBeConverted)
        {
            // Mirrors a bit index within its byte (0↔7, 1↔6, ...) and keeps the byte offset, so
            // applying it twice returns the input. Example: 10 gives (10 - 2) + (8 - 3) = 13.
            uint conversion = (positionToBeConverted - (positionToBeConverted % 8)) + ((8 - ((positionToBeConverted % 8) + 1)));
            return conversion;
        }
        #endregion

        #region 2 to 1 Compare  

        /*
         * Compares two given Signals
         * checks whether there is a bitmask and returns either 
         * true if there is an overlaping or false if there exists no overlaping
         * Moreover it checks for the endianess
         */
        public bool CompareSignalsOverlaping(IElementSuperUser signal1,
                                             IElementSuperUser signal2)
        {

            uint tmpStartBitPositionElem, tmpStartBitPositionElem2;
            // The same correction is applied to both elements before comparing, so both ranges use
            // one numbering.
            tmpStartBitPositionElem = Convert.ToUInt32(signal1.GetParameter("BitPosition").Value, m_FormatProvider);
            uint tmpLengthElem1 = 0, tmpLengthElem2 = 0;
            // Length depends on the element type: signal instances take the CodedBitLength of
            // their parent signal's coding, and multiplexers take their own parameter. Any other
            // type keeps length 0.
            if (signal1.Type == EElementType.ECUSignalInstance)
            {
                tmpLengthElem1 = Convert.ToUInt32(signal1.GetParents(EElementType.ECUSignal)[0].GetChilds(EElementType.ECUCoding)[0].GetParameter("CodedBitLength").Value, m_FormatProvider);
            }
            else if (signal1.Type == EElementType.ECUFrameMultiplexer)
            {
                tmpLengthElem1 = Convert.ToUInt32(signal1.GetParameter("CodedBitLength").Value, m_FormatProvider);
            }
            tmpStartBitPositionElem2 = Convert.ToUInt32(signal2.GetParameter("BitPosition").Value, m_FormatProvider);

            if (signal2.Type == EElementType.ECUSignalInstance)
            {
                tmpLengthElem2 = Convert.ToUInt32(signal2.GetParents(EElementType.ECUSignal)[0].GetChilds(EElementType.ECUCoding)[0].GetParameter("CodedBitLength").Value, m_FormatProvider);
            }
            else if (signal2.Type == EElementType.ECUFrameMultiplexer)
            {
                tmpLengthElem2 = Convert.ToUInt32(signal2.GetParameter("Length").Value, m_FormatProvider);
            }

            EEndianessType tmpEndianness = (EEndianessType)signal1.GetParameter("Endianess").Value;
            EEndianessType tmpEndianness2 = (EEndianessType)signal2.GetParameter("Endianess").Value;
            CorrectStartBitPosition(ref tmpStartBitPositionElem,
                                    tmpLengthElem1,
                                    tmpEndianness);
            CorrectStartBitPosition(ref tmpStartBitPositionElem2,
                                    tmpLengthElem2,
                                    tmpEndianness2);


            bool overlap = false;

            // The ranges are half-open, [start, start + length). Example: start 8 with length 4
            // and start 10 overlap because 12 > 10, while start 8 with length 2 and start 10 only
            // touch because 10 > 10 is false.
            if (tmpStartBitPositionElem > tmpStartBitPositionElem2)
            {
                overlap = ((tmpStartBitPositionElem2 + tmpLengthElem2) > tmpStartBitPositionElem);
            }
            else
            {
                overlap = ((tmpStartBitPositionElem + tmpLengthElem1) > tmpStartBitPositionElem2);
            }

            return overlap;
        }
        #endregion
    }
}
