/*
 * Builds the ECU part of the in-memory network model from a FIBEX 1.2 XML document and reports bad
 * input through m_SendMessage before throwing InvalidDataException. GetXmlNodes fills ID-keyed
 * lookup dictionaries from the XML, and ExploreProject copies the project name and revision label
 * onto Root. ExploreECUs creates one CommunicationController element per FlexRay controller,
 * copies its protocol parameters, creates or reuses the owning ECU element and links the two, then
 * walks each ECU's connectors through ExploreECUConnector. That method links the ECU to its
 * cluster and the controller to its channel, and creates output and input port elements tied to
 * signal instances. Input ports resolve through SignalInstanceDictionary, and output ports use
 * FrameTriggeringDictionary, so both must be filled, and the channels, clusters, frames and signal
 * instances must already exist in m_ECUNetworkData, before ExploreECUs runs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Diagnostics.CodeAnalysis;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using System.IO;

namespace torneTec.FlexRayMM.DataManager.ECUNetworkReader
{
    /// <summary>
    /// Class that imports the data in a FIBEX version 1.2.X file.
    /// </summary>
    internal partial class ECUNetworkFIBEX1_2Importer : ECUNetworkFileReaderWorker
    {
        #region Private Members

        /// <summary>
        /// Explore all of the ANY PG's (Protocol Data) 
        /// and their associated signals.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Necessary for ECU Connector related functionality")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Necessary for ECU Connector related functionality")]
        private bool ExploreECUConnector(string ECUId, XmlNode XmlECUConnector)
        {
            // The connector's first child is read as the channel reference, its second child as
            // the controller reference, and its last child as an optional WAKE-UP-CHANNEL flag, so
            // the method depends on the element order inside CONNECTOR.
            XmlNode ThisNode = XmlECUConnector.FirstChild;
            string ChannelId = ThisNode.Attributes["ID-REF"].InnerText.Trim();
            XmlNode LastNode = XmlECUConnector.LastChild;
            IElement CurrentECU = (IElement)this.m_ECUNetworkData.GetElement(ECUId);
            bool IsFX;
            // The full branch runs only when the channel is already in the model; otherwise the
            // else branch just checks that the channel exists in the XML and returns false, so the
            // connector adds nothing to the model.
            if (this.m_ECUNetworkData.ContainsElement(ChannelId))
            {
                // An ID that resolves to an element of another type counts as a broken reference,
                // reported as 2050 just like an unknown ID.
                if (this.m_ECUNetworkData.GetElement(ChannelId).Type != EElementType.Channel)
                {
                    m_SendMessage(MessageIDList.MessageID_2050, MessagePriority.Priority_Error, this, null);
                    throw new InvalidDataException();
                }
                IsFX = true;

                ThisNode = ThisNode.NextSibling;

                IList<IElement> ParentSegments = this.m_ECUNetworkData.GetElement(ChannelId).GetParents(EElementType.Cluster);
                // A channel needs exactly one parent cluster; with none or several, the cluster
                // the ECU belongs to would be unknown or ambiguous, so both cases report 2056.
                if (ParentSegments.Count > 1 || ParentSegments.Count == 0)
                {
                    m_SendMessage(MessageIDList.MessageID_2056, MessagePriority.Priority_Error, this, new[] { ChannelId });
                    throw new InvalidDataException();
                }

                // The ECU is linked to the cluster only once; a second connector on another
                // channel of the same cluster reuses the existing link.
                if (!CurrentECU.GetParents(EElementType.Cluster).Contains(ParentSegments[0]))
                {
                    this.m_ECUNetworkData.ConnectElements(ParentSegments[0].Id, ECUId);
                }

                string ControllerId;
                IElementSuperUser EcuController;
                // The second child must be CONTROLLER-REF; a missing node (null) and a node with
                // another name both report 2030 with the ECU's short name.
                if (ThisNode != null)
                {
                    if (ThisNode.LocalName != "CONTROLLER-REF")
                    {
                        m_SendMessage(MessageIDList.MessageID_2030, MessagePriority.Priority_Error, this, new[] { CurrentECU.ShortName.ToString() });
                        throw new InvalidDataException();
                    }
                    ControllerId = ThisNode.Attributes["ID-REF"].InnerText.Trim();
                    if (!this.m_ECUNetworkData.ContainsElement(ControllerId))
                    {
                        m_SendMessage(MessageIDList.MessageID_2050, MessagePriority.Priority_Error, this, null);
                        throw new InvalidDataException();
                    }
                    if (this.m_ECUNetworkData.GetElement(ControllerId).Type != EElementType.CommunicationController)
                    {
                        m_SendMessage(MessageIDList.MessageID_2050, MessagePriority.Priority_Error, this, null);
                        throw new InvalidDataException();
                    }

                    // Check for a 1 to 1 relationship between controllers and ecus
                    EcuController = this.m_ECUNetworkData.GetElement(ControllerId);
                    // This reads the first ECU parent of the controller, so ExploreECUs must
                    // already have connected every controller to its ECU. If the referenced
                    // controller belongs to another ECU, the IDs differ and 2067 is reported,
                    // which keeps each controller tied to one ECU.
                    if (EcuController.GetParents(EElementType.ECU)[0].Id.CompareTo(CurrentECU.Id) != 0)
                    {
                        m_SendMessage(MessageIDList.MessageID_2067, MessagePriority.Priority_Error, this, new[] { ECUId });
                        throw new InvalidDataException();
                    }

                    // The controller is linked to the channel only once, so several connectors on
                    // the same channel and controller don't create duplicate links.
                    if (!EcuController.GetParents(EElementType.Channel).Contains(this.m_ECUNetworkData.GetElement(ChannelId)))
                    {
                        this.m_ECUNetworkData.ConnectElements(ChannelId, ControllerId);
                    }

                    // Only the texts "true" and "1" enable wake-up, and any other value leaves
                    // pWakeupChannel as it is.
                    if (LastNode.LocalName == "WAKE-UP-CHANNEL")
                    {
                        if (LastNode.InnerText.Trim() == "true" || LastNode.InnerText.Trim() == "1")
                        {
                            // pWakeupChannel accumulates channel names as one string, and a name
                            // is appended only if the text doesn't already contain it. Example: a
                            // current value "A" and a connector on channel "B" give "AB", and a
                            // later connector on "A" leaves "AB". The test is a substring match.
                            StringBuilder WakeupChannel = new StringBuilder();
                            string FlexRayChannelName = this.m_ECUNetworkData.GetElement(ChannelId).GetParameter("FlexRayChannelName").Value.ToString();
                            WakeupChannel.Length = 0;
                            WakeupChannel.Append(EcuController.GetParameter("pWakeupChannel").Value);
                            if (!WakeupChannel.ToString().Contains(FlexRayChannelName))
                            {
                                WakeupChannel.Append(FlexRayChannelName);
                                EcuController.GetParameter("pWakeupChannel").Value = WakeupChannel.ToString();
                            }
                        }
                    }
                }
                else
                {
                    m_SendMessage(MessageIDList.MessageID_2030, MessagePriority.Priority_Error, this, new[] { CurrentECU.ShortName.ToString() });
                    throw new InvalidDataException();
                }

                // Explore Output Ports
                XmlNodeList XmlPDUTriggerings = XmlECUConnector.SelectNodes("./fx:OUTPUTS/fx:FRAME-TRIGGERING-REF", this.m_XmlNamespaceManager);
                if (XmlPDUTriggerings.Count != 0)
                {
                    string OutputPortID = XmlPDUTriggerings[0].ParentNode.Attributes["ID"].InnerText.Trim();
                    this.m_ECUNetworkData.CreateElement(OutputPortID, EElementType.OutPort);
                    this.m_ECUNetworkData.ConnectElements(ECUId, OutputPortID);

                    // Verify that an output port with the specified controller is not found already
                    IList<IElement> ECUOutputPorts = CurrentECU.GetChilds(EElementType.OutPort);
                    foreach (IElement ECUOutputPort in ECUOutputPorts)
                    {
                        IList<IElement> ECUOutputPortSegments = ECUOutputPort.GetParents(EElementType.CommunicationController);
                        if (ECUOutputPortSegments.Count > 0 && ECUOutputPortSegments.Contains(EcuController))
                        {
                            m_SendMessage(MessageIDList.MessageID_2064, MessagePriority.Priority_Error, this, new[] { CurrentECU.ShortName.ToString() });
                            throw new InvalidDataException();
                        }
                    }

                    // The controller link is added only after the duplicate scan, for the reason
                    // given above.
                    this.m_ECUNetworkData.ConnectElements(ControllerId, OutputPortID);
                    foreach (XmlNode XmlPDUTriggering in XmlPDUTriggerings)
                    {
                        string FrameTriggeringID = XmlPDUTriggering.Attributes["ID-REF"].InnerText.Trim();
                        // Each referenced frame triggering is passed to ExploreFrameTrigerrings
                        // together with the output port and the connector's channel.
                        ExploreFrameTrigerrings(OutputPortID, ChannelId, FrameTriggeringID);

                        // The ID must be a key of FrameTriggeringDictionary, and despite its name
                        // ThisPDUTriggeringId holds the frame ID taken from FRAME-REF.
                        XmlNode ThisPDUTriggering = this.FrameTriggeringDictionary[FrameTriggeringID].SelectSingleNode("./fx:FRAME-REF", this.m_XmlNamespaceManager);
                        string ThisPDUTriggeringId = ThisPDUTriggering.Attributes["ID-REF"].InnerText.Trim();
                        int Count = 0;
                        // Counts the entries in FrameTriggeringDictionary whose FRAME-REF names
                        // the same frame, including the current one. Example: two triggerings that
                        // both reference frame F give Count 2, so 2052 is reported; a single one
                        // gives Count 1 and passes.
                        foreach (XmlNode PotentialIDWTriggering in this.FrameTriggeringDictionary.Values)
                        {
                            XmlNode PreviousPDUTriggering = PotentialIDWTriggering.SelectSingleNode("./fx:FRAME-REF", this.m_XmlNamespaceManager);
                            string PreviousPDUTriggeringId = PreviousPDUTriggering.Attributes["ID-REF"].InnerText.Trim();
                            if (PreviousPDUTriggeringId.Equals(ThisPDUTriggeringId))
                            {
                                Count++;
                            }
                        }

                        if (Count > 1)
                        {
                            m_SendMessage(MessageIDList.MessageID_2052, MessagePriority.Priority_Error, this, new[] { ThisPDUTriggeringId });
                            throw new InvalidDataException();
                        }

                        // Every signal instance under the frame element is linked to the output
                        // port. The Contains test skips instances that an earlier triggering of
                        // this connector already linked.
                        foreach (IElement ThisIPdu in this.m_ECUNetworkData.GetElement(ThisPDUTriggeringId).GetChilds(EElementType.ECUSignalInstance))
                        {
                            if (!this.m_ECUNetworkData.GetElement(OutputPortID).GetChilds(EElementType.ECUSignalInstance).Contains(ThisIPdu))
                            {
                                this.m_ECUNetworkData.ConnectElements(OutputPortID, ThisIPdu.Id);
                            }
                        }
                    }
                }

                // Explore Input Ports
                XmlNodeList XmlPDUPorts = XmlECUConnector.SelectNodes("./fx:INPUTS/fx:INPUT-PORT", this.m_XmlNamespaceManager);
                if (XmlPDUPorts.Count != 0)
                {
                    string InputPortId = XmlPDUPorts[0].Attributes["ID"].InnerText.Trim();
                    this.m_ECUNetworkData.CreateElement(InputPortId, EElementType.InPort);
                    this.m_ECUNetworkData.ConnectElements(ECUId, InputPortId);

                    // Verify that an input port with the specified controller is not found already
                    IList<IElement> ECUInputPorts = CurrentECU.GetChilds(EElementType.InPort);
                    foreach (IElement ECUInputPort in ECUInputPorts)
                    {
                        IList<IElement> ECUInputPortSegments = ECUInputPort.GetParents(EElementType.CommunicationController);
                        if (ECUInputPortSegments.Count > 0 && ECUInputPortSegments.Contains(EcuController))
                        {
                            m_SendMessage(MessageIDList.MessageID_2064, MessagePriority.Priority_Error, this, new[] { CurrentECU.ShortName.ToString() });
                            throw new InvalidDataException();
                        }
                    }

                    this.m_ECUNetworkData.ConnectElements(ControllerId, InputPortId);
                    foreach (XmlNode XmlPDUPort in XmlPDUPorts)
                    {
                        // XmlSignalInstanceRef first holds the reference inside the port, then
                        // TryGetValue overwrites it with the SIGNAL-INSTANCE node from
                        // SignalInstanceDictionary; an unknown ID reports 2050.
                        XmlNode XmlSignalInstanceRef = XmlPDUPort.SelectSingleNode("./fx:SIGNAL-INSTANCE-REF", this.m_XmlNamespaceManager);
                        string sigInstId = XmlSignalInstanceRef.Attributes["ID-REF"].InnerText.Trim();
                        if (!this.SignalInstanceDictionary.TryGetValue(sigInstId, out XmlSignalInstanceRef))
                        {
                            m_SendMessage(MessageIDList.MessageID_2050, MessagePriority.Priority_Error, this, null);
                            throw new InvalidDataException();
                        }

                        // SIGNAL-INSTANCE sits in SIGNAL-INSTANCES inside FRAME, so two ParentNode
                        // steps reach the frame, and ThisFrameTriggeringID actually holds that
                        // frame's ID.
                        XmlNode XmlSignalInstanceParent = XmlSignalInstanceRef.ParentNode.ParentNode;
                        string ThisFrameTriggeringID = XmlSignalInstanceParent.Attributes["ID"].InnerText.Trim();
                        StringBld.Length = 0;
                        // The XPath finds every frame triggering, on any channel, whose FRAME-REF
                        // names that frame; normalize-space matches the trimming applied to IDs in
                        // C#. None reports 2045 and more than one reports 2052, so exactly one
                        // triggering is accepted.
                        StringBld.Append("/fx:FIBEX/fx:ELEMENTS/fx:CHANNELS/fx:CHANNEL/fx:FRAME-TRIGGERINGS/fx:FRAME-TRIGGERING/fx:FRAME-REF[normalize-space(@ID-REF)='");
                        StringBld.Append(ThisFrameTriggeringID);
                        StringBld.Append("']");
                        XmlNodeList XmlFrameRef = this.m_XmlRoot.SelectNodes(StringBld.ToString(), this.m_XmlNamespaceManager);
                        if (XmlFrameRef.Count == 0)
                        {
                            m_SendMessage(MessageIDList.MessageID_2045, MessagePriority.Priority_Error, this, new[] { ThisFrameTriggeringID });
                            throw new InvalidDataException();
                        }

                        if (XmlFrameRef.Count != 1)
                        {
                            m_SendMessage(MessageIDList.MessageID_2052, MessagePriority.Priority_Error, this, new[] { ThisFrameTriggeringID });
                            throw new InvalidDataException();
                        }

                        // The FRAME-REF's parent is the FRAME-TRIGGERING itself. Its ID goes to
                        // ExploreFrameTrigerrings with the connector's channel, even though the
                        // XPath above searched all channels.
                        XmlNode thisFrameTriggering = XmlFrameRef[0].ParentNode;
                        string thisFrameTriggeringId = thisFrameTriggering.Attributes["ID"].InnerText.Trim();
                        ExploreFrameTrigerrings(InputPortId, ChannelId, thisFrameTriggeringId);
                        // Unlike the output side, only the one referenced signal instance is
                        // linked, so the input port holds just the instances its INPUT-PORTs name.
                        // The instance element must already exist in the model.
                        if (!this.m_ECUNetworkData.GetElement(InputPortId).GetChilds(EElementType.ECUSignalInstance).Contains(this.m_ECUNetworkData.GetElement(sigInstId)))
                        {
                            this.m_ECUNetworkData.ConnectElements(InputPortId, sigInstId);
                        }
                    }
                }
            }
            else
            {
                // The channel ID is inserted between quotes in the XPath. A channel that is in
                // neither the model nor the XML is a broken reference, reported as 2050.
                string XPathQuery = "/fx:FIBEX/fx:ELEMENTS/fx:CHANNELS/fx:CHANNEL[normalize-space(@ID) = '" + ChannelId + "']";
                if (this.m_XmlRoot.SelectSingleNode(XPathQuery, this.m_XmlNamespaceManager) == null)
                {
                    m_SendMessage(MessageIDList.MessageID_2050, MessagePriority.Priority_Error, this, null);
                    throw new InvalidDataException();
                }
                IsFX = false;
            }
            // True means the connector was on an imported channel and was fully processed, and
            // false means the channel exists only in the XML.
            return IsFX;
        }

        /// <summary>
        /// Explore diagnostic addresses.
        /// </summary>
        /// <param name="xmlDiagnosticAddresses">XmlNode containing the diagnostic addresses.</param>
        /// <param name="ECU">Parameter set to be filled.</param>
        private void ExploreDiagnosticAddresses(XmlNode xmlDiagnosticAddresses, IElementSuperUser ECU)
        {
            // The counter makes the generated element IDs unique within one ECU. For ECU ID "E1",
            // the first two addresses become "DiagnosticAddressE10" and "DiagnosticAddressE11".
            int count = 0;
            IElementSuperUser Address;

            // Child nodes with other names are skipped. If RESPONSE-ADDRESS appears more than
            // once, the last one wins. Address text goes through Convert.ToInt32 with a format
            // provider, so it must be plain decimal and text like "0x10" throws FormatException.
            foreach (XmlNode node in xmlDiagnosticAddresses)
            {
                switch (node.LocalName)
                {
                    case "RESPONSE-ADDRESS":
                        // Set response address of ECU.
                        ECU.GetParameter("ResponseAddress").Value = Convert.ToInt32(node.InnerText.Trim(), formatProvider);
                        break;

                    case "DIAGNOSTIC-ADDRESS":
                        // Create DiagnosticAddress element.
                        Address = this.m_ECUNetworkData.CreateElement("DiagnosticAddress" + ECU.Id + count++, EElementType.ECUDiagnosticAddress);
                        // The address element is linked to the ECU before its parameters are set,
                        // and each DIAGNOSTIC-ADDRESS gets its own element.
                        this.m_ECUNetworkData.ConnectElements(ECU.Id, Address.Id);

                        // Set diagnostic address of DiagnosticAddress.
                        Address.GetParameter("DiagnosticAddress").Value = Convert.ToInt32(node.InnerText.Trim(), formatProvider);

                        // Set addressing type of DiagnosticAddress.
                        switch (node.Attributes["ADDRESSING"].Value.Trim())
                        {
                            case "PHYSICAL":
                                Address.GetParameter("DiagnosticAddressType").Value = EDiagnosticAddressType.Physical;
                                break;

                            case "FUNCTIONAL":
                                Address.GetParameter("DiagnosticAddressType").Value = EDiagnosticAddressType.Functional;
                                break;

                            case "TESTER":
                                Address.GetParameter("DiagnosticAddressType").Value = EDiagnosticAddressType.Tester;
                                break;

                            case "OTHER":
                                Address.GetParameter("DiagnosticAddressType").Value = EDiagnosticAddressType.Other;
                                break;

                            default:
                                break;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Explore all of the ECUs contained in the FIBEX 1.2 file.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Necessary for DiagnosticAddress related functionality")]
        private void ExploreECUs()
        {
            // Only controllers whose xsi:type is flexray:CONTROLLER-TYPE are chosen, so ECUs
            // without such a controller are never created or explored here. The namespace manager
            // must define the xsi prefix.
            XmlNodeList XmlNodeECUs = this.m_XmlRoot.SelectNodes("/fx:FIBEX/fx:ELEMENTS/fx:ECUS/fx:ECU/fx:CONTROLLERS/fx:CONTROLLER[@xsi:type = 'flexray:CONTROLLER-TYPE']", this.m_XmlNamespaceManager);
            if (XmlNodeECUs.Count == 0)
            {
                // No FlexRay controllers could be found in any ECU.
                m_SendMessage(MessageIDList.MessageID_3061, MessagePriority.Priority_Error, this, null);
                throw new InvalidDataException();
            }

            // This flag stays true only if none of the visited ECUs has a CONNECTOR element,
            // because any connector count above zero clears it before ExploreECUConnector even
            // runs.
            bool CheckConnectorsExistence = true;
            IList<XmlNode> XmlEcus = new List<XmlNode>();
            foreach (XmlNode XmlController in XmlNodeECUs)
            {
                // The controller element takes the controller's ID attribute as its ID, the same
                // ID that CONTROLLER-REF in a connector must reference.
                IElementSuperUser networkCard = this.m_ECUNetworkData.CreateElement(XmlController.Attributes["ID"].InnerText.Trim(), EElementType.CommunicationController);

                // ExploreNetworkCard
                foreach (XmlNode xmlChildNode in XmlController.ChildNodes)
                {
                    // Children with blank text are skipped, so empty elements leave the matching
                    // parameter at its existing value instead of failing to convert.
                    if (xmlChildNode.InnerText.Trim().Length != 0)
                    {
                        switch (xmlChildNode.LocalName)
                        {
                            case "SHORT-NAME":
                                this.ExploreXmlCommonElementDetails(xmlChildNode, networkCard);                        
                                break;
                            case "KEY-SLOT-USAGE":
                                // The first child of KEY-SLOT-USAGE selects the mode. STARTUP-SYNC
                                // sets both flags and SYNC only the sync flag, and both read the
                                // slot ID from the child's text. NONE clears both flags and leaves
                                // pKeySlotId untouched.
                                switch (xmlChildNode.FirstChild.LocalName)
                                {
                                    case "STARTUP-SYNC":
                                        networkCard.GetParameter("pKeySlotId").Value = Convert.ToUInt32(xmlChildNode.FirstChild.InnerText.Trim(), this.formatProvider);
                                        networkCard.GetParameter("pKeySlotUsedForStartup").Value = true;
                                        networkCard.GetParameter("pKeySlotUsedForSync").Value = true;
                                        break;
                                    case "NONE":
                                        networkCard.GetParameter("pKeySlotUsedForStartup").Value = false;
                                        networkCard.GetParameter("pKeySlotUsedForSync").Value = false;
                                        break;
                                    case "SYNC":
                                        networkCard.GetParameter("pKeySlotId").Value = Convert.ToUInt32(xmlChildNode.FirstChild.InnerText.Trim(), this.formatProvider);
                                        networkCard.GetParameter("pKeySlotUsedForStartup").Value = false;
                                        networkCard.GetParameter("pKeySlotUsedForSync").Value = true;
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            case "MAX-DYNAMIC-PAYLOAD-LENGTH":
                                // Numeric fields go through Convert.ToUInt32, so negative or
                                // fractional text throws FormatException or OverflowException.
                                // MICROTICK is the only field read as a double.
                                networkCard.GetParameter("pPayloadLengthDynMax").Value = Convert.ToUInt32(xmlChildNode.InnerText.Trim(), this.formatProvider);
                                break;
                            case "CLUSTER-DRIFT-DAMPING":
                                networkCard.GetParameter("pClusterDriftDamping").Value = Convert.ToUInt32(xmlChildNode.InnerText.Trim(), this.formatProvider);
                                break;
                            case "MAX-DRIFT":
                                networkCard.GetParameter("pdMaxDrift").Value = Convert.ToUInt32(xmlChildNode.InnerText.Trim(), this.formatProvider);
                                break;
                            case "EXTERN-OFFSET-CORRECTION":
                                networkCard.GetParameter("pExternOffsetCorrection").Value = Convert.ToUInt32(xmlChildNode.InnerText.Trim(), this.formatProvider);
                                break;
                            case "EXTERN-RATE-CORRECTION":
                                networkCard.GetParameter("pExternRateCorrection").Value = Convert.ToUInt32(xmlChildNode.InnerText.Trim(), this.formatProvider);
                                break;
                            case "LATEST-TX":
                                networkCard.GetParameter("pLatestTx").Value = Convert.ToUInt32(xmlChildNode.InnerText.Trim(), this.formatProvider);
                                break;
                            case "MICRO-PER-CYCLE":
                                networkCard.GetParameter("pMicroPerCycle").Value = Convert.ToUInt32(xmlChildNode.InnerText.Trim(), this.formatProvider);
                                break;
                            case "OFFSET-CORRECTION-OUT":
                                networkCard.GetParameter("pOffsetCorrectionOut").Value = Convert.ToUInt32(xmlChildNode.InnerText.Trim(), this.formatProvider);
                                break;
                            case "RATE-CORRECTION-OUT":
                                networkCard.GetParameter("pRateCorrectionOut").Value = Convert.ToUInt32(xmlChildNode.InnerText.Trim(), this.formatProvider);
                                break;
                            case "DELAY-COMPENSATION-A":
                                networkCard.GetParameter("pDelayCompensationA").Value = Convert.ToUInt32(xmlChildNode.InnerText.Trim(), this.formatProvider);
                                break;
                            case "DELAY-COMPENSATION-B":
                                networkCard.GetParameter("pDelayCompensationB").Value = Convert.ToUInt32(xmlChildNode.InnerText.Trim(), this.formatProvider);
                                break;
                            case "WAKE-UP-PATTERN":
                                networkCard.GetParameter("pWakeupPattern").Value = Convert.ToUInt32(xmlChildNode.InnerText.Trim(), this.formatProvider);
                                break;
                            case "MICRO-PER-MACRO-NOM":
                                networkCard.GetParameter("pMicroPerMacroNom").Value = Convert.ToUInt32(xmlChildNode.InnerText.Trim(), this.formatProvider);
                                break;
                            case "MICROTICK":
                                networkCard.GetParameter("pdMicrotick").Value = Convert.ToDouble(xmlChildNode.InnerText.Trim(), this.formatProvider);
                                break;
                            case "LISTEN-TIMEOUT":
                                networkCard.GetParameter("pdListenTimeout").Value = Convert.ToUInt32(xmlChildNode.InnerText.Trim(), this.formatProvider);
                                break;
                            case "MACRO-INITIAL-OFFSET-A":
                                networkCard.GetParameter("pMacroInitialOffsetA").Value = Convert.ToUInt32(xmlChildNode.InnerText.Trim(), this.formatProvider);
                                break;
                            case "MACRO-INITIAL-OFFSET-B":
                                networkCard.GetParameter("pMacroInitialOffsetB").Value = Convert.ToUInt32(xmlChildNode.InnerText.Trim(), this.formatProvider);
                                break;
                            case "MICRO-INITIAL-OFFSET-A":
                                networkCard.GetParameter("pMicroInitialOffsetA").Value = Convert.ToUInt32(xmlChildNode.InnerText.Trim(), this.formatProvider);
                                break;
                            case "MICRO-INITIAL-OFFSET-B":
                                networkCard.GetParameter("pMicroInitialOffsetB").Value = Convert.ToUInt32(xmlChildNode.InnerText.Trim(), this.formatProvider);
                                break;
                            case "ACCEPTED-STARTUP-RANGE":
                                networkCard.GetParameter("pdAcceptedStartupRange").Value = Convert.ToUInt32(xmlChildNode.InnerText.Trim(), this.formatProvider);
                                break;
                            case "DECODING-CORRECTION":
                                networkCard.GetParameter("pDecodingCorrection").Value = Convert.ToUInt32(xmlChildNode.InnerText.Trim(), this.formatProvider);
                                break;
                            case "SAMPLES-PER-MICROTICK":
                                networkCard.GetParameter("pSamplesPerMicrotick").Value = Convert.ToUInt32(xmlChildNode.InnerText.Trim(), this.formatProvider);
                                break;
                            default:
                                break;                            
                        }
                    }
                }                

                // CONTROLLER sits in CONTROLLERS inside ECU. Several FlexRay controllers in one
                // ECU share this node, and the list keeps it once so that the ECU's connectors are
                // explored only once.
                XmlNode XmlEcu = XmlController.ParentNode.ParentNode;
                if (!XmlEcus.Contains(XmlEcu))
                {
                    XmlEcus.Add(XmlEcu);
                }
                
                string xmlEcuId = XmlEcu.Attributes["ID"].InnerText.Trim();
                IElementSuperUser ECU;
                // The ECU element, its short name and its diagnostic addresses are created only
                // for the first controller of that ECU; later controllers reuse the existing
                // element.
                if (!this.m_ECUNetworkData.ContainsElement(xmlEcuId))
                {
                    ECU = this.m_ECUNetworkData.CreateElement(xmlEcuId, EElementType.ECU);
                    this.ExploreXmlCommonElementDetails(XmlEcu.FirstChild, ECU);
                    XmlNode Addresses = XmlEcu.SelectSingleNode("./fx:DIAGNOSTIC-ADDRESSES", this.m_XmlNamespaceManager);
                    if (Addresses != null)
                    {
                        this.ExploreDiagnosticAddresses(Addresses, ECU);
                    }
                }
                else
                {
                    ECU = this.m_ECUNetworkData.GetElement(xmlEcuId);
                }
                
                // This ECU-to-controller link is what ExploreECUConnector's one-to-one check
                // reads, which is why connectors are explored in a second loop only after every
                // controller has been attached.
                this.m_ECUNetworkData.ConnectElements(xmlEcuId, networkCard.Id);
            }

            // Each distinct ECU's connectors are processed here, in the order in which the ECUs
            // were first met through their controllers.
            foreach (XmlNode Xml in XmlEcus)
            {
                string xmlEcuId = Xml.Attributes["ID"].InnerText.Trim();
                XmlNodeList XmlConnectors = Xml.SelectNodes("./fx:CONNECTORS/fx:CONNECTOR", this.m_XmlNamespaceManager);
                if (XmlConnectors.Count != 0)
                {
                    CheckConnectorsExistence = false;
                }

                foreach (XmlNode XmlConnector in XmlConnectors)
                {
                    if (this.ExploreECUConnector(xmlEcuId, XmlConnector))
                    {
                        CheckConnectorsExistence = false;
                    }
                }
            }

            // Reports 2059 when no visited ECU has any connector at all.
            if (CheckConnectorsExistence)
            {
                m_SendMessage(MessageIDList.MessageID_2059, MessagePriority.Priority_Error, this, null);
                throw new InvalidDataException();
            }
        }

        /// <summary>
        /// Collects the signals, subframes, codings, units, signal instances and frames
        /// of the document into their lookup dictionaries.
        /// </summary>
        private void GetXmlNodes()
        {
            // Each lookup dictionary is keyed by the trimmed ID attribute, which matches the
            // trimmed ID-REF values used for lookups. Each matched node must carry an ID
            // attribute.
            XmlNodeList XmlNodeSignals = this.m_XmlRoot.SelectNodes("/fx:FIBEX/fx:ELEMENTS/fx:SIGNALS/fx:SIGNAL", this.m_XmlNamespaceManager);
            foreach (XmlNode node in XmlNodeSignals)
            {
                this.SignalDictionary.Add(node.Attributes["ID"].Value.Trim(), node);
            }

            // Only sub-frames nested in frame multiplexers are collected here.
            XmlNodeList XmlNodeSubframes = this.m_XmlRoot.SelectNodes("/fx:FIBEX/fx:ELEMENTS/fx:FRAMES/fx:FRAME/fx:MULTIPLEXERS/fx:MULTIPLEXER/fx:DATA/fx:SUB-FRAMES/fx:SUB-FRAME", this.m_XmlNamespaceManager);
            foreach (XmlNode node in XmlNodeSubframes)
            {
                this.SubFramesDictionary.Add(node.Attributes["ID"].Value.Trim(), node);
            }

            XmlNodeList XmlNodeCodings = this.m_XmlRoot.SelectNodes("/fx:FIBEX/fx:PROCESSING-INFORMATION/fx:CODINGS/fx:CODING", this.m_XmlNamespaceManager);
            foreach (XmlNode node in XmlNodeCodings)
            {
                this.CodingDictionary.Add(node.Attributes["ID"].Value.Trim(), node);
            }

            XmlNodeList XmlNodeUnits = this.m_XmlRoot.SelectNodes("/fx:FIBEX/fx:PROCESSING-INFORMATION/ho:UNIT-SPEC/ho:UNITS/ho:UNIT", this.m_XmlNamespaceManager);
            foreach (XmlNode node in XmlNodeUnits)
            {
                this.UnitDictionary.Add(node.Attributes["ID"].Value.Trim(), node);
            }

            // Only signal instances placed directly in a frame's SIGNAL-INSTANCES are collected.
            // ExploreECUConnector relies on that placement when it climbs two parents from an
            // instance to reach its frame.
            XmlNodeList XmlNodeSignalInstances = this.m_XmlRoot.SelectNodes("/fx:FIBEX/fx:ELEMENTS/fx:FRAMES/fx:FRAME/fx:SIGNAL-INSTANCES/fx:SIGNAL-INSTANCE", this.m_XmlNamespaceManager);
            foreach (XmlNode node in XmlNodeSignalInstances)
            {
                this.SignalInstanceDictionary.Add(node.Attributes["ID"].Value.Trim(), node);
            }

            XmlNodeList XmlNodeFrames = this.m_XmlRoot.SelectNodes("/fx:FIBEX/fx:ELEMENTS/fx:FRAMES/fx:FRAME", this.m_XmlNamespaceManager);
            foreach (XmlNode node in XmlNodeFrames)
            {
                this.FrameDictionary.Add(node.Attributes["ID"].Value.Trim(), node);
            }
        }

        /// <summary>
        /// This method extracts the information related to the XML config file
        /// </summary>
        private void ExploreProject()
        {
            // The details are read from the first child of the root's first child, so the result
            // depends on the order of elements in the document.
            this.ExploreXmlCommonElementDetails(this.m_XmlRoot.FirstChild.FirstChild, Root);
            XmlNodeList XmlDocRevisionCollection = this.m_XmlRoot.SelectNodes("/fx:FIBEX/fx:PROJECT/ho:ADMIN-DATA/ho:DOC-REVISIONS/ho:DOC-REVISION/ho:REVISION-LABEL", this.m_XmlNamespaceManager);
            // The revision label is copied only when exactly one exists, and with zero or several
            // RevisionLabel keeps its current value.
            if (XmlDocRevisionCollection.Count == 1)
            {
                Root.GetParameter("RevisionLabel").Value = XmlDocRevisionCollection[0].InnerText.Trim();
            }
        }
        #endregion
    }
}
