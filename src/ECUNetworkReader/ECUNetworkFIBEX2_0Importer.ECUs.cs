/*
 * Builds the FlexRay ECU part of the network model from a FIBEX 2.0 XML document: controllers, the
 * ECUs that own them, their diagnostic addresses, and each ECU connector's links to a channel, a
 * controller, wake-up channels and ports. ExploreECUs is the entry point: it hands every FlexRay
 * controller node to ExploreCC, which creates the controller element and, once per ECU, the owning
 * ECU element, and then walks each collected ECU's connectors through ExploreECUConnector. A
 * connector ties the ECU to its channel's cluster and the controller to the channel, then creates
 * send and receive ports that ExploreECUPort and ExploreSignalInstance fill. All elements go into
 * the shared m_ECUNetworkData store, and XPath queries are built in the shared StringBld. Each
 * broken reference detected here is reported through m_SendMessage and then aborts the import with
 * InvalidDataException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;

namespace torneTec.FlexRayMM.DataManager.ECUNetworkReader
{
    internal partial class ECUNetworkFIBEX2_0Importer : ECUNetworkFileReaderWorker
    {
        /// <summary>
        /// Processes one CONNECTOR of an ECU and returns true only if its channel is already a
        /// Channel element in the network data. It returns false, without creating anything, when
        /// the channel exists only in the XML. The connector's first child is read as the channel
        /// reference and the sibling after it as the controller reference, so child order matters.
        /// </summary>
        private bool ExploreECUConnector(string ECUId, XmlNode XmlECUConnector)
        {
            string controllerId = null;
            string connectorId = XmlECUConnector.Attributes["ID"].Value.Trim();
            bool result = false;
            // The channel reference is taken positionally as the first child, not looked up by
            // name.
            XmlNode channelRefNode = XmlECUConnector.FirstChild;
            string channelId = channelRefNode.Attributes["ID-REF"].InnerText.Trim();
            // The last child is checked later for a WAKE-UP-CHANNEL flag; it is only honoured when
            // it is the final child of the connector.
            XmlNode lastNode = XmlECUConnector.LastChild;
            IElement ecu = m_ECUNetworkData.GetElement(ECUId);
            // Channels are created before this runs, so the ID lookup tells an imported channel
            // apart from one that is only declared in the file (handled in the else branch).
            if (m_ECUNetworkData.ContainsElement(channelId))
            {
                if (m_ECUNetworkData.GetElement(channelId).Type != EElementType.Channel)
                {
                    m_SendMessage(MessageIDList.DataManager_FIBEX20_InvalidReference, MessagePriority.Error, this, null);
                    throw new InvalidDataException();
                }
                result = true;
                XmlNode controllerRefNode = channelRefNode.NextSibling;
                // The channel must belong to exactly one cluster; zero or several parents make the
                // ECU's cluster ambiguous, so both cases abort.
                IList<IElement> clusters = m_ECUNetworkData.GetElement(channelId).GetParents(EElementType.Cluster);
                if (clusters.Count > 1 || clusters.Count == 0)
                {
                    m_SendMessage(MessageIDList.DataManager_FIBEX20_ReferenceECUConfigurationNotUnique, MessagePriority.Error, this, channelId);
                    throw new InvalidDataException();
                }
                // Several connectors of one ECU can point into the same cluster, so the ECU is
                // linked to the cluster only the first time to avoid a duplicate connection.
                if (!ecu.GetParents(EElementType.Cluster).Contains(clusters[0]))
                {
                    m_ECUNetworkData.ConnectElements(clusters[0].Id, ECUId);
                }
                // A connector whose channel reference has no following sibling has no controller,
                // and that is reported as a missing controller reference in the else branch.
                if (controllerRefNode != null)
                {
                    // The node after the channel reference must be CONTROLLER-REF; any other
                    // element there is treated the same as a missing controller reference.
                    if (controllerRefNode.LocalName != "CONTROLLER-REF")
                    {
                        m_SendMessage(MessageIDList.DataManager_FIBEX20_NodeControllerReferenceMissing, MessagePriority.Error, this, ecu.ShortName.ToString());
                        throw new InvalidDataException();
                    }
                    controllerId = controllerRefNode.Attributes["ID-REF"].InnerText.Trim();
                    if (!m_ECUNetworkData.ContainsElement(controllerId))
                    {
                        m_SendMessage(MessageIDList.DataManager_FIBEX20_InvalidReference, MessagePriority.Error, this, null);
                        throw new InvalidDataException();
                    }
                    if (m_ECUNetworkData.GetElement(controllerId).Type != EElementType.Controller)
                    {
                        m_SendMessage(MessageIDList.DataManager_FIBEX20_InvalidReference, MessagePriority.Error, this, null);
                        throw new InvalidDataException();
                    }
                    IElementSuperUser controller = m_ECUNetworkData.GetElement(controllerId);
                    // The controller must be owned by this same ECU; only its first ECU parent is
                    // compared, and an ordinal CompareTo result other than 0 means a connector is
                    // borrowing another ECU's controller.
                    if (controller.GetParents(EElementType.ECU)[0].Id.CompareTo(ecu.Id) != 0)
                    {
                        m_SendMessage(MessageIDList.DataManager_FIBEX20_InvalidReferenceECUUsage, MessagePriority.Error, this, ECUId);
                        throw new InvalidDataException();
                    }
                    // Connects the controller to the channel once; a second connector naming the
                    // same channel and controller adds no duplicate link.
                    if (!controller.GetParents(EElementType.Channel).Contains(m_ECUNetworkData.GetElement(channelId)))
                    {
                        m_ECUNetworkData.ConnectElements(channelId, controllerId);
                    }
                    // Both the literal "true" and "1" count as set; any other text, such as
                    // "false" or "0", leaves the wake-up channels untouched.
                    if (lastNode.LocalName == "WAKE-UP-CHANNEL" && (lastNode.InnerText.Trim() == "true" || lastNode.InnerText.Trim() == "1"))
                    {
                        StringBuilder wakeupChannels = new StringBuilder();
                        string channelName = m_ECUNetworkData.GetElement(channelId).GetParameter("FlexRayChannelName").Value.ToString();
                        // pWakeupChannel is kept as a concatenation of channel names; the builder
                        // starts from its current value so names from earlier connectors are kept.
                        wakeupChannels.Length = 0;
                        wakeupChannels.Append(controller.GetParameter("pWakeupChannel").Value);
                        // Appends the name only if it is not already a substring, e.g. current
                        // value "A" and channel name "B" give "AB", while a repeat of "A" leaves
                        // "A".
                        if (!wakeupChannels.ToString().Contains(channelName))
                        {
                            wakeupChannels.Append(channelName);
                            controller.GetParameter("pWakeupChannel").Value = wakeupChannels.ToString();
                        }
                    }
                }
                else
                {
                    m_SendMessage(MessageIDList.DataManager_FIBEX20_NodeControllerReferenceMissing, MessagePriority.Error, this, ecu.ShortName.ToString());
                    throw new InvalidDataException();
                }
                // All OUTPUT-PORT nodes of one connector share a single SendPort element, created
                // from the first port's ID and linked to both the ECU and the controller.
                XmlNodeList outputPorts = XmlECUConnector.SelectNodes("./fx:OUTPUTS/fx:OUTPUT-PORT", m_XmlNamespaceManager);
                IElementSuperUser sendPort = null;
                foreach (XmlNode outputPort in outputPorts)
                {
                    // Only the first output port creates the element; later ports are merged into
                    // it by ExploreECUPort.
                    if (sendPort == null)
                    {
                        string sendPortId = outputPort.Attributes["ID"].InnerText.Trim();
                        sendPort = m_ECUNetworkData.CreateElement(sendPortId, EElementType.SendPort);
                        sendPort.GetParameter("FibexId").Value = sendPortId;
                        m_ECUNetworkData.ConnectElements(ECUId, sendPort.Id);
                        m_ECUNetworkData.ConnectElements(controllerId, sendPort.Id);
                    }
                    ExploreECUPort(outputPort, channelId, sendPort);
                }
                // Output port references without any inline output port cannot be resolved here;
                // the message is a warning but the import still stops.
                if (outputPorts.Count == 0 && XmlECUConnector.SelectNodes("./fx:OUTPUTS/fx:OUTPUT-PORT-REF", m_XmlNamespaceManager).Count > 0)
                {
                    m_SendMessage(MessageIDList.DataManager_FIBEX20_ECUSendPortMissing, MessagePriority.Warning, this, connectorId);
                    throw new InvalidDataException();
                }
                // Input ports follow the same rule as output ports: one ReceivePort per connector,
                // named after the first INPUT-PORT.
                XmlNodeList inputPorts = XmlECUConnector.SelectNodes("./fx:INPUTS/fx:INPUT-PORT", m_XmlNamespaceManager);
                IElementSuperUser receivePort = null;
                foreach (XmlNode inputPort in inputPorts)
                {
                    if (receivePort == null)
                    {
                        string receivePortId = inputPort.Attributes["ID"].InnerText.Trim();
                        receivePort = m_ECUNetworkData.CreateElement(receivePortId, EElementType.ReceivePort);
                        receivePort.GetParameter("FibexId").Value = receivePortId;
                        m_ECUNetworkData.ConnectElements(ECUId, receivePort.Id);
                        m_ECUNetworkData.ConnectElements(controllerId, receivePort.Id);
                    }
                    ExploreECUPort(inputPort, channelId, receivePort);
                }
                // INPUT-PORT-REF entries point at function input ports collected earlier in
                // FctnInputPortDictionary; each is resolved to a signal and then to the frame
                // triggerings that carry it.
                XmlNodeList inputPortRefs = XmlECUConnector.SelectNodes("./fx:INPUTS/fx:INPUT-PORT-REF", m_XmlNamespaceManager);
                foreach (XmlNode inputPortRef in inputPortRefs)
                {
                    string inputPortId = inputPortRef.Attributes["ID-REF"].InnerText.Trim();
                    string ownerConnectorId = XmlECUConnector.Attributes["ID"].Value.Trim();
                    // An unknown port ID aborts the import; the lookup depends on
                    // FctnInputPortDictionary having been filled before ECUs are explored.
                    if (!FctnInputPortDictionary.TryGetValue(inputPortId, out XmlNode portNode))
                    {
                        m_SendMessage(MessageIDList.DataManager_FIBEX20_InvalidReference, MessagePriority.Error, this, null);
                        throw new InvalidDataException();
                    }
                    XmlNode signalRef = portNode.SelectSingleNode("./fx:SIGNAL-REF", m_XmlNamespaceManager);
                    string signalId = signalRef.Attributes["ID-REF"].InnerText.Trim();
                    if (!SignalDictionary.ContainsKey(signalId))
                    {
                        m_SendMessage(MessageIDList.DataManager_FIBEX20_InvalidReference, MessagePriority.Error, this, null);
                        throw new InvalidDataException();
                    }
                    // If the connector had no inline INPUT-PORT, a receive port is created from
                    // the first reference, e.g. connector "C1", port "P1", signal "S1" give the ID
                    // "C1_P1_S1"; later references reuse it.
                    if (receivePort == null)
                    {
                        string generatedPortId = ownerConnectorId + "_" + inputPortId + "_" + signalId;
                        receivePort = m_ECUNetworkData.CreateElement(generatedPortId, EElementType.ReceivePort);
                        receivePort.GetParameter("FibexId").Value = generatedPortId;
                        m_ECUNetworkData.ConnectElements(ECUId, receivePort.Id);
                        m_ECUNetworkData.ConnectElements(controllerId, receivePort.Id);
                    }
                    IList<string> signalInstanceIds = new List<string>();
                    // Every instance of the signal is gathered, since one signal can be carried in
                    // several frames.
                    CollectSignalInstances(signalId, out signalInstanceIds);
                    IList<XmlNode> frameTriggerings = new List<XmlNode>();
                    string subFrameId = null;
                    foreach (string signalInstanceId in signalInstanceIds)
                    {
                        // Each collected instance ID must be present in SignalInstanceDictionary,
                        // otherwise the reference is broken.
                        if (!SignalInstanceDictionary.TryGetValue(signalInstanceId, out XmlNode signalInstanceNode))
                        {
                            m_SendMessage(MessageIDList.DataManager_FIBEX20_InvalidReference, MessagePriority.Error, this, null);
                            throw new InvalidDataException();
                        }
                        // A signal instance sits two levels below its frame element, so the
                        // grandparent supplies the frame ID.
                        XmlNode frameNode = signalInstanceNode.ParentNode.ParentNode;
                        string frameId = frameNode.Attributes["ID"].Value.Trim();
                        // A sub-frame reference is optional; when present it must name a known
                        // sub-frame and adds the triggerings of that sub-frame as well.
                        XmlNode subFrameRef = signalInstanceNode.SelectSingleNode("./fx:SUB-FRAME-REF", m_XmlNamespaceManager);
                        if (subFrameRef != null)
                        {
                            subFrameId = subFrameRef.Attributes["ID-REF"].Value.Trim();
                            if (!SubFramesDictionary.ContainsKey(subFrameId))
                            {
                                m_SendMessage(MessageIDList.DataManager_FIBEX20_InvalidReference, MessagePriority.Error, this, null);
                                throw new InvalidDataException();
                            }
                        }
                        // The shared builder is cleared before every query because it keeps text
                        // from earlier use.
                        StringBld.Length = 0;
                        // Finds every FRAME-REF whose whitespace-normalised ID-REF equals the
                        // frame ID on any channel; its parent FRAME-TRIGGERING is the node passed
                        // on.
                        StringBld.Append("/fx:FIBEX/fx:ELEMENTS/fx:CHANNELS/fx:CHANNEL/fx:FRAME-TRIGGERINGS/fx:FRAME-TRIGGERING/fx:FRAME-REF[normalize-space(@ID-REF) = '");
                        StringBld.Append(frameId);
                        StringBld.Append("']");
                        XmlNodeList triggeringRefs = m_XmlRoot.SelectNodes(StringBld.ToString(), m_XmlNamespaceManager);
                        foreach (XmlNode frameRef in triggeringRefs)
                        {
                            frameTriggerings.Add(frameRef.ParentNode);
                        }
                        // subFrameId is declared outside the loop but is only read here when this
                        // instance's own sub-frame reference was found.
                        if (subFrameRef != null)
                        {
                            StringBld.Length = 0;
                            StringBld.Append("/fx:FIBEX/fx:ELEMENTS/fx:CHANNELS/fx:CHANNEL/fx:FRAME-TRIGGERINGS/fx:FRAME-TRIGGERING/fx:SUB-FRAME-REF[normalize-space(@ID-REF) = '");
                            StringBld.Append(subFrameId);
                            StringBld.Append("']");
                            triggeringRefs = m_XmlRoot.SelectNodes(StringBld.ToString(), m_XmlNamespaceManager);
                            foreach (XmlNode subFrameTriggeringRef in triggeringRefs)
                            {
                                frameTriggerings.Add(subFrameTriggeringRef.ParentNode);
                            }
                        }
                        // Each triggering, whether from the frame or the sub-frame, is handed to
                        // ExploreSignalInstance together with the receive port and the IDs needed
                        // to link the signal.
                        foreach (XmlNode frameTriggering in frameTriggerings)
                        {
                            ExploreSignalInstance(frameTriggering, signalInstanceId, receivePort.Id, channelId, signalId, inputPortId);
                        }
                        // The list is emptied per signal instance so triggerings of one instance
                        // are not explored again for the next.
                        frameTriggerings.Clear();
                    }
                }
            }
            else
            {
                // The channel is not in the network data, so the XML is searched for a CHANNEL
                // with that normalised ID to decide between a dangling reference and a channel
                // that was simply not imported.
                StringBld.Length = 0;
                StringBld.Append("/fx:FIBEX/fx:ELEMENTS/fx:CHANNELS/fx:CHANNEL[normalize-space(@ID) = '");
                StringBld.Append(channelId);
                StringBld.Append("']");
                if (m_XmlRoot.SelectSingleNode(StringBld.ToString(), m_XmlNamespaceManager) == null)
                {
                    m_SendMessage(MessageIDList.DataManager_FIBEX20_InvalidReference, MessagePriority.Error, this, null);
                    throw new InvalidDataException();
                }
                // A channel present in the file but absent from the data makes the connector count
                // as not configured; nothing was created for it.
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Reads the children of a DIAGNOSTIC-ADDRESSES node into the given ECU: the response
        /// address becomes an ECU parameter and each diagnostic address becomes its own child
        /// element.
        /// </summary>
        private void ExploreDiagnosticAddresses(XmlNode XmlDiagnosticAddresses, IElementSuperUser ECU)
        {
            IElementSuperUser diagnosticAddress = null;
            int addressIndex = 0;
            // Children with other names are ignored by the switch below.
            foreach (XmlNode addressNode in XmlDiagnosticAddresses)
            {
                switch (addressNode.LocalName)
                {
                    // If several RESPONSE-ADDRESS entries exist, the last one wins; a value that
                    // is not a valid Int32 makes Convert throw.
                    case "RESPONSE-ADDRESS":
                        ECU.GetParameter("ResponseAddress").Value = Convert.ToInt32(addressNode.InnerText.Trim(), formatProvider);
                        break;
                    case "DIAGNOSTIC-ADDRESS":
                        {
                            // IDs are made unique per ECU by a running counter, e.g. ECU "E1"
                            // yields "DiagnosticAddressE10", then "DiagnosticAddressE11"; the
                            // counter is advanced only for diagnostic addresses.
                            diagnosticAddress = m_ECUNetworkData.CreateElement("DiagnosticAddress" + ECU.Id + addressIndex++, EElementType.DiagnosticAddress);
                            diagnosticAddress.GetParameter("FibexId").Value = null;
                            m_ECUNetworkData.ConnectElements(ECU.Id, diagnosticAddress.Id);
                            diagnosticAddress.GetParameter("DiagnosticAddress").Value = Convert.ToInt32(addressNode.InnerText.Trim(), formatProvider);
                            // An ADDRESSING value outside the four known ones leaves
                            // DiagnosticAddressType at whatever default the element holds.
                            switch (addressNode.Attributes["ADDRESSING"].Value.Trim())
                            {
                                case "PHYSICAL":
                                    diagnosticAddress.GetParameter("DiagnosticAddressType").Value = EDiagnosticAddressType.Physical;
                                    break;
                                case "FUNCTIONAL":
                                    diagnosticAddress.GetParameter("DiagnosticAddressType").Value = EDiagnosticAddressType.Functional;
                                    break;
                                case "TESTER":
                                    diagnosticAddress.GetParameter("DiagnosticAddressType").Value = EDiagnosticAddressType.Tester;
                                    break;
                                case "OTHER":
                                    diagnosticAddress.GetParameter("DiagnosticAddressType").Value = EDiagnosticAddressType.Other;
                                    break;
                            }
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Creates a Controller element from a FlexRay controller node, copies its configuration
        /// children into parameters, and then makes sure the owning ECU element exists and is
        /// connected to it. The owning ECU node is added to XmlECUList so ExploreECUs can walk its
        /// connectors afterwards.
        /// </summary>
        private void ExploreCC(XmlNode XmlCC, List<XmlNode> XmlECUList)
        {
            string controllerId = XmlCC.Attributes["ID"].InnerText.Trim();
            IElementSuperUser controller = m_ECUNetworkData.CreateElement(controllerId, EElementType.Controller);
            controller.GetParameter("FibexId").Value = controllerId;
            // Only child elements whose names are listed below set a parameter; unknown children
            // are ignored.
            foreach (XmlNode childNode in XmlCC.ChildNodes)
            {
                // Children with empty or whitespace-only text are skipped before the switch; an
                // element whose only content is an empty child element is skipped too.
                if (childNode.InnerText.Trim().Length == 0)
                {
                    continue;
                }
                switch (childNode.LocalName)
                {
                    case "SHORT-NAME":
                        ExploreXmlCommonElementDetails(childNode, controller);
                        break;
                    // The first child's name selects the mode: STARTUP-SYNC marks the key slot for
                    // startup and sync, SYNC for sync only, and NONE for neither; only the first
                    // two carry a slot ID.
                    case "KEY-SLOT-USAGE":
                        {
                            string localName;
                            // Any other first child name leaves all three key slot parameters
                            // unchanged.
                            if ((localName = childNode.FirstChild.LocalName) != null)
                            {
                                if (!(localName == "STARTUP-SYNC"))
                                {
                                    if (localName == "NONE")
                                    {
                                        controller.GetParameter("pKeySlotUsedForStartup").Value = false;
                                        controller.GetParameter("pKeySlotUsedForSync").Value = false;
                                    }
                                    else if (localName == "SYNC")
                                    {
                                        controller.GetParameter("pKeySlotId").Value = Convert.ToUInt32(childNode.FirstChild.InnerText.Trim(), formatProvider);
                                        controller.GetParameter("pKeySlotUsedForStartup").Value = false;
                                        controller.GetParameter("pKeySlotUsedForSync").Value = true;
                                    }
                                }
                                else
                                {
                                    controller.GetParameter("pKeySlotId").Value = Convert.ToUInt32(childNode.FirstChild.InnerText.Trim(), formatProvider);
                                    controller.GetParameter("pKeySlotUsedForStartup").Value = true;
                                    controller.GetParameter("pKeySlotUsedForSync").Value = true;
                                }
                            }
                        }
                        break;
                    case "MAX-DYNAMIC-PAYLOAD-LENGTH":
                        // These values are parsed with Convert.ToUInt32 using formatProvider, so
                        // non-numeric or negative text throws and stops the import.
                        controller.GetParameter("pPayloadLengthDynMax").Value = Convert.ToUInt32(childNode.InnerText.Trim(), formatProvider);
                        break;
                    case "CLUSTER-DRIFT-DAMPING":
                        controller.GetParameter("pClusterDriftDamping").Value = Convert.ToUInt32(childNode.InnerText.Trim(), formatProvider);
                        break;
                    case "MAX-DRIFT":
                        controller.GetParameter("pdMaxDrift").Value = Convert.ToUInt32(childNode.InnerText.Trim(), formatProvider);
                        break;
                    case "EXTERN-OFFSET-CORRECTION":
                        controller.GetParameter("pExternOffsetCorrection").Value = Convert.ToUInt32(childNode.InnerText.Trim(), formatProvider);
                        break;
                    case "EXTERN-RATE-CORRECTION":
                        controller.GetParameter("pExternRateCorrection").Value = Convert.ToUInt32(childNode.InnerText.Trim(), formatProvider);
                        break;
                    case "LATEST-TX":
                        controller.GetParameter("pLatestTx").Value = Convert.ToUInt32(childNode.InnerText.Trim(), formatProvider);
                        break;
                    case "MICRO-PER-CYCLE":
                        controller.GetParameter("pMicroPerCycle").Value = Convert.ToUInt32(childNode.InnerText.Trim(), formatProvider);
                        break;
                    case "OFFSET-CORRECTION-OUT":
                        controller.GetParameter("pOffsetCorrectionOut").Value = Convert.ToUInt32(childNode.InnerText.Trim(), formatProvider);
                        break;
                    case "RATE-CORRECTION-OUT":
                        controller.GetParameter("pRateCorrectionOut").Value = Convert.ToUInt32(childNode.InnerText.Trim(), formatProvider);
                        break;
                    case "DELAY-COMPENSATION-A":
                        controller.GetParameter("pDelayCompensationA").Value = Convert.ToUInt32(childNode.InnerText.Trim(), formatProvider);
                        break;
                    case "DELAY-COMPENSATION-B":
                        controller.GetParameter("pDelayCompensationB").Value = Convert.ToUInt32(childNode.InnerText.Trim(), formatProvider);
                        break;
                    case "WAKE-UP-PATTERN":
                        controller.GetParameter("pWakeupPattern").Value = Convert.ToUInt32(childNode.InnerText.Trim(), formatProvider);
                        break;
                    case "MICRO-PER-MACRO-NOM":
                        controller.GetParameter("pMicroPerMacroNom").Value = Convert.ToUInt32(childNode.InnerText.Trim(), formatProvider);
                        break;
                    case "MICROTICK":
                        // MICROTICK is the only fractional value here and is parsed as a double
                        // instead of an unsigned integer.
                        controller.GetParameter("pdMicrotick").Value = Convert.ToDouble(childNode.InnerText.Trim(), formatProvider);
                        break;
                    case "LISTEN-TIMEOUT":
                        controller.GetParameter("pdListenTimeout").Value = Convert.ToUInt32(childNode.InnerText.Trim(), formatProvider);
                        break;
                    case "MACRO-INITIAL-OFFSET-A":
                        controller.GetParameter("pMacroInitialOffsetA").Value = Convert.ToUInt32(childNode.InnerText.Trim(), formatProvider);
                        break;
                    case "MACRO-INITIAL-OFFSET-B":
                        controller.GetParameter("pMacroInitialOffsetB").Value = Convert.ToUInt32(childNode.InnerText.Trim(), formatProvider);
                        break;
                    case "MICRO-INITIAL-OFFSET-A":
                        controller.GetParameter("pMicroInitialOffsetA").Value = Convert.ToUInt32(childNode.InnerText.Trim(), formatProvider);
                        break;
                    case "MICRO-INITIAL-OFFSET-B":
                        controller.GetParameter("pMicroInitialOffsetB").Value = Convert.ToUInt32(childNode.InnerText.Trim(), formatProvider);
                        break;
                    case "ACCEPTED-STARTUP-RANGE":
                        controller.GetParameter("pdAcceptedStartupRange").Value = Convert.ToUInt32(childNode.InnerText.Trim(), formatProvider);
                        break;
                    case "DECODING-CORRECTION":
                        controller.GetParameter("pDecodingCorrection").Value = Convert.ToUInt32(childNode.InnerText.Trim(), formatProvider);
                        break;
                    case "SAMPLES-PER-MICROTICK":
                        controller.GetParameter("pSamplesPerMicrotick").Value = Convert.ToUInt32(childNode.InnerText.Trim(), formatProvider);
                        break;
                    // Without a FIBEX+ importer the manufacturer extension is ignored.
                    case "MANUFACTURER-EXTENSION":
                        if (m_FIBEXPlusImporter == null)
                        {
                            break;
                        }
                        // A successfully parsed extension sets IsLeadingColdStarter; a failed
                        // parse only produces an information message and the controller is still
                        // kept.
                        if (m_FIBEXPlusImporter.ParseControllerExtension(childNode, out bool bIsLeadingColdStarter))
                        {
                            controller.GetParameter("IsLeadingColdStarter").Value = bIsLeadingColdStarter;
                            break;
                        }
                        m_SendMessage(MessageIDList.DataManager_FIBEXPLUS_InvalidFlexrayCCExtension, MessagePriority.Information, this, controller.GetParameter("FibexId").Value.ToString());
                        break;
                }
            }
            // A controller node sits in ECU/CONTROLLERS/CONTROLLER, so its grandparent is the
            // owning ECU node.
            XmlNode ecuNode = XmlCC.ParentNode.ParentNode;
            // An ECU with several controllers is reached once per controller, so it is added to
            // the list only once to keep its connectors from being processed twice.
            if (!XmlECUList.Contains(ecuNode))
            {
                XmlECUList.Add(ecuNode);
            }
            string ecuId = ecuNode.Attributes["ID"].InnerText.Trim();
            IElementSuperUser parent;
            // The ECU element, its name details and diagnostic addresses are created only for the
            // first controller of that ECU; later controllers reuse the existing element.
            if (!m_ECUNetworkData.ContainsElement(ecuId))
            {
                parent = m_ECUNetworkData.CreateElement(ecuId, EElementType.ECU);
                parent.GetParameter("FibexId").Value = ecuId;
                ExploreXmlCommonElementDetails(ecuNode.FirstChild, parent);
                XmlNode diagnosticAddresses = ecuNode.SelectSingleNode("./fx:DIAGNOSTIC-ADDRESSES", m_XmlNamespaceManager);
                if (diagnosticAddresses != null)
                {
                    ExploreDiagnosticAddresses(diagnosticAddresses, parent);
                }
            }
            else
            {
                parent = m_ECUNetworkData.GetElement(ecuId);
            }
            // Each controller is connected to its ECU, so an ECU with two controllers gets two
            // links.
            m_ECUNetworkData.ConnectElements(ecuId, controller.Id);
        }

        /// <summary>
        /// Entry point for ECU import: creates all FlexRay controllers and their ECUs first, then
        /// processes the connectors of each ECU found. Connector handling needs the controllers to
        /// exist because it checks controller ownership. If no ECU ends up with any connector, the
        /// import is rejected.
        /// </summary>
        private void ExploreECUs()
        {
            bool AllECUsAreConfiguredDummyCCs = true;
            // Only controllers whose xsi:type is the FlexRay controller type are selected;
            // controllers of other types and ECUs without such a controller are not imported here.
            XmlNodeList controllerNodes = m_XmlRoot.SelectNodes("/fx:FIBEX/fx:ELEMENTS/fx:ECUS/fx:ECU/fx:CONTROLLERS/fx:CONTROLLER[@xsi:type = 'flexray:CONTROLLER-TYPE']", m_XmlNamespaceManager);
            if (controllerNodes.Count == 0)
            {
                m_SendMessage(MessageIDList.DataManager_FIBEX20_InvalidECUNodeCount, MessagePriority.Error, this, null);
                throw new InvalidDataException();
            }
            // Filled by ExploreCC with each distinct ECU node that owns at least one selected
            // controller.
            List<XmlNode> ecuNodes = new List<XmlNode>();
            foreach (XmlNode controllerNode in controllerNodes)
            {
                ExploreCC(controllerNode, ecuNodes);
            }
            // Connectors are handled only after every controller exists, because a connector may
            // name any controller of its ECU.
            foreach (XmlNode ecuNode in ecuNodes)
            {
                string ECUId = ecuNode.Attributes["ID"].InnerText.Trim();
                XmlNodeList connectors = ecuNode.SelectNodes("./fx:CONNECTORS/fx:CONNECTOR", m_XmlNamespaceManager);
                // An ECU with at least one CONNECTOR node clears the flag, before its connectors
                // are even examined.
                if (connectors.Count != 0)
                {
                    AllECUsAreConfiguredDummyCCs = false;
                }
                foreach (XmlNode connector in connectors)
                {
                    if (ExploreECUConnector(ECUId, connector))
                    {
                        AllECUsAreConfiguredDummyCCs = false;
                    }
                }
            }
            // The error is raised only when none of the collected ECU nodes has any connector.
            if (AllECUsAreConfiguredDummyCCs)
            {
                m_SendMessage(MessageIDList.DataManager_FIBEX20_AllECUsAreDummyCCs, MessagePriority.Error, this, null);
                throw new InvalidDataException();
            }
        }
    }
}
