using System;
using System.Xml;
using System.Text;
using System.Resources;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.IO;

using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.ECUNetworkReader.FIBEX
{
    /// <summary>
    /// Handles the parsing of Topology related datas from the Fibex file
    /// namely: Cluster,Channel,Controllers and Ecu.
    /// </summary>
    internal class FIBEXTopologyParser : FIBEXParser
    {
        #region private member

        /// <summary>
        /// Event will be fired when parsing a Cluster in Xml Format
        /// </summary>
        internal event ClusterLoadedDelegate ClusterLoadedEvent;
        /// <summary>
        /// Event will be fired when parsing a ChannelList in Xml Format
        /// </summary>
        internal event ChannelListLoadedDelegate ChannelListLoadedEvent;
        /// <summary>
        /// Event will be fired when parsing a Channel in Xml Format
        /// </summary>
        internal event ChannelLoadedDelegate ChannelLoadedEvent;
        /// <summary>
        /// Event will be fired after parsing a Communication Controller
        /// </summary>
        internal event CCLoadedDelegate CCLoadedEvent;
        /// <summary>
        /// Event will be fired after parsing an Ecu
        /// </summary>
        internal event ECULoadedDelegate ECULoadedEvent;

        internal GetClusterListDelegate GetClusterListRequest
        {
            set
            {
                GetClusterList = value;
            }
        }

        private GetClusterListDelegate GetClusterList;

        internal delegate XmlNodeList GetClusterListDelegate();

        /// <summary>
        /// Event will be fired when parsing the ClusterList in Xml Format
        /// </summary>
        internal event ClusterListLoadedDelegate ClusterListLoadedEvent;

        internal delegate void ClusterLoadedDelegate(XmlNode XmlCluster, IElementSuperUser Cluster);

        internal delegate void ClusterListLoadedDelegate(XmlNodeList XmlClusterList);

        internal delegate void ChannelLoadedDelegate(XmlNode XmlChannel, IElementSuperUser Channel);

        internal delegate void ChannelListLoadedDelegate(XmlNodeList XmlChannelList);

        internal delegate void CCLoadedDelegate(XmlNode XmlCC, IElementSuperUser CC);

        internal delegate void ECULoadedDelegate(XmlNode XmlEcu, IElementSuperUser ECU);
        #endregion

        #region constructor
        public FIBEXTopologyParser()
        {
        }
        #endregion

        #region internal methods

        #region Public Explore Methods
        /// <summary>
        /// Receives the Fibex Root and continues exploring the Project  element names
        /// </summary>
        /// <remarks>
        /// Explores the FIBEX root node for the project element, according to the FIBEX specification
        /// this element is defined once and must be placed in the root node.
        /// </remarks>
        public void ExploreProject()
        {
            // The common details of the project are read starting at the first child of the root's
            // first child.
            ExploreXmlCommonElementDetails(m_XmlRoot.FirstChild.FirstChild, m_Root);
            //Special case for handling attributes at FIBEX Only no corresponding parameters in ECUNetwork
            XmlNodeList RevLabel = m_XmlRoot.SelectNodes("/fx:FIBEX/fx:PROJECT/ho:ADMIN-DATA/ho:DOC-REVISIONS/ho:DOC-REVISION/ho:REVISION-LABEL", m_XmlNamespaceManager);

            //read out only the latest projectDefinition change
            if (RevLabel.Count > 1)
                m_Root.GetParameter("RevisionLabel").Value = RevLabel[0].InnerText.Trim();
        }

        /// <summary>
        /// Receives the Fibex Root and continues exploring the cluster element
        /// </summary>
        /// <remarks>
        /// Explores the FIBEX root node for the cluster element, according to the FIBEX specification
        /// this element is defined and must be present twice.
        /// </remarks>
        public void ExploreBus()
        {
            IElementSuperUser ECUNetworkNode;
            IElementSuperUser ChildNode;
            XmlNode XmlChannel;
            XmlNodeList XmlChannelList;
            XmlNodeList XmlInputList = null;
            // The cluster list comes only from the delegate set through GetClusterListRequest.
            if (GetClusterList != null)
                XmlInputList = GetClusterList();
            // A bus with no clusters cannot be imported, so the error message is sent and parsing
            // stops with InvalidDataException.
            if (XmlInputList.Count == 0)
            {
                m_SendMessage(
                        MessageIDList.FIBEX_CLUSTERINDEXONLY,
                        MessagePriority.Error,
                        this,
                        m_ImportFilter.CurrentBusType.ToString());

                throw new InvalidDataException();
            }
            // Listeners get the whole cluster list before any single cluster is created.
            if (ClusterListLoadedEvent != null)
                ClusterListLoadedEvent(XmlInputList);
            foreach (XmlNode XmlCluster in XmlInputList)
            {
                // Creates SubNode with ID attribute Filled as the Name
                ECUNetworkNode = m_ECUNetworkData.CreateElement(XmlCluster.Attributes["ID"].InnerText.Trim(), EElementType.Cluster);
                ECUNetworkNode.GetParameter("FibexId").Value = XmlCluster.Attributes["ID"].InnerText.Trim();
                // Exploring for the other Child tags
                ExploreXmlCommonElementDetails(XmlCluster.FirstChild, ECUNetworkNode);

                foreach (XmlNode ChildXmlNodes in XmlCluster.ChildNodes)
                {
                    // Exploring for the other Child tags
                    if (ChildXmlNodes.InnerText.Trim().Length > 0)
                    {
                        switch (ChildXmlNodes.LocalName)
                        {
                            case "SHORT-NAME":
                                ECUNetworkNode.GetParameter("ShortName").Value = ChildXmlNodes.InnerText.Trim();
                                break;
                            case "BIT-COUNTING-POLICY":
                                // The comparison ignores case. Any value other than MONOTONE,
                                // including an unknown one, is stored as Strobed.
                                if (ChildXmlNodes.InnerText.Trim().ToUpper().Equals("MONOTONE"))
                                    ECUNetworkNode.GetParameter("BitCountingPolicy").Value = EBitCountingPolicyType.Monotone;
                                else
                                    ECUNetworkNode.GetParameter("BitCountingPolicy").Value = EBitCountingPolicyType.Strobed;
                                break;
                            case "SPEED":
                                double Speed;
                                // The file value is divided by one million before storing.
                                // "10000000" becomes 10.0.
                                Speed = Convert.ToDouble(ChildXmlNodes.InnerText.Trim(), m_FormatProvider) / 1E6;
                                ECUNetworkNode.GetParameter("Speed").Value = Speed;
                                break;
                            case "MEDIUM":
                                ECUNetworkNode.GetParameter("PhysicalLayer").Value = Convert.ToString(ChildXmlNodes.InnerText.Trim(), m_FormatProvider);
                                break;
                            case "NUMBER-OF-CYCLES":
                                // The value must be a whole number in Int32 range, or
                                // Convert.ToInt32 throws.
                                ECUNetworkNode.GetParameter("NumberOfCycles").Value = Convert.ToInt32(ChildXmlNodes.InnerText.Trim(), m_FormatProvider);
                                break;
                        }
                    }
                }
                //Fix: Because of missing constraints we will take the current felected index type as the bustype
                ECUNetworkNode.GetParameter("Protocol").Value = m_ImportFilter.CurrentBusType;
                // Listeners see the cluster before it is linked to the root and before its
                // channels are read.
                if (ClusterLoadedEvent != null)
                    ClusterLoadedEvent(XmlCluster, ECUNetworkNode);

                // Link to Root Node
                m_ECUNetworkData.ConnectElements(m_ECUNetworkData.GetRootElement().Id, ECUNetworkNode.Id);

                //----------------------
                // Explore channels

                XmlChannelList = XmlCluster.SelectNodes("./fx:CHANNEL-REFS/fx:CHANNEL-REF", m_XmlNamespaceManager);
                // A cluster without channel references is removed again. The loop below then runs
                // over an empty list.
                if (XmlChannelList.Count == 0)
                {
                    m_SendMessage(
                            MessageIDList.FIBEX_NOCHANNEL,
                            MessagePriority.Minimal,
                            this,
                            ECUNetworkNode.Id);

                    m_ECUNetworkData.DeleteElement(ECUNetworkNode.Id);
                }
                if (ChannelListLoadedEvent != null)
                    ChannelListLoadedEvent(XmlChannelList);
                foreach (XmlNode XmlChannelRef in XmlChannelList)
                {
                    // m_StringBld is shared, so it is emptied before each new XPath is built.
                    m_StringBld.Length = 0;
                    // normalize-space matches channel IDs that have surrounding whitespace in the
                    // file, in line with the trimmed reference.
                    m_StringBld.Append("/fx:FIBEX/fx:ELEMENTS/fx:CHANNELS/fx:CHANNEL[normalize-space(@ID) = '");
                    m_StringBld.Append(XmlChannelRef.Attributes["ID-REF"].InnerText.Trim());
                    m_StringBld.Append("']");
                    XmlChannel = m_XmlRoot.SelectSingleNode(m_StringBld.ToString(), m_XmlNamespaceManager);
                    // A CHANNEL-REF that points to no CHANNEL aborts the whole import.
                    if (XmlChannel == null)
                    {
                        m_SendMessage(
                            MessageIDList.FIBEX_UNRESOLVEDXMLREFERENCE,
                            MessagePriority.Error,
                            this, null);
                        throw new InvalidDataException();
                    }

                    String strReferenceName = XmlChannel.Attributes["ID"].InnerText.Trim();

                    // An empty ChannelsToImport means every channel is imported. Otherwise only
                    // listed channel IDs become elements. A connector whose channel was filtered
                    // out then takes the not-yet-explored branch in ExploreECUConnector.
                    if (m_ImportFilter.ChannelsToImport.Count == 0 || m_ImportFilter.ChannelsToImport.Contains(strReferenceName))
                    {
                        ChildNode = m_ECUNetworkData.CreateElement(strReferenceName, EElementType.Channel);
                        ChildNode.GetParameter("FibexId").Value = strReferenceName;

                        //Only called before the exploration of the children
                        // Connect ChildNode to Parent - ECUNetworkNode
                        m_ECUNetworkData.ConnectElements(ECUNetworkNode.Id, ChildNode.Id);
                        // Fix: Because of missing constraints we will take the current felected index type as the bustype
                        ChildNode.GetParameter("Protocol").Value = m_ImportFilter.CurrentBusType;
                        if (ChannelLoadedEvent != null)
                            ChannelLoadedEvent(XmlChannel, ChildNode);
                        // Rendering of other child elements
                        ExploreXmlCommonElementDetails(XmlChannel.FirstChild, ChildNode);
                        // ECUs are explored per imported channel, right after the channel element
                        // exists.
                        ExploreECUs(XmlChannel);
                    } // end if
                } // end for
            } // end foreach Cluster
        }

        /// <summary>
        /// Receives the FlexRayChannel Node to search for ECU's connected to the channels
        /// and continue exploring and store all the ECU's found.
        /// </summary>
        /// <param name="XmlChannel">
        /// FlexRayChannel Node which needs to be explored
        /// </param>
        /// <remarks>
        /// One or more ECU's are connected per FlexRayChannel. if none are found then
        /// there is an Error.
        /// <br>
        /// Once an ECU is found it is evaluated for already registered ECU, if the ECU is already registered,
        /// the ECU node is only connected otherwise a new instance of an ECU is created which is connected
        /// to the passed channel node and the Controller with which they are connected.
        /// </br>
        /// </remarks>
        public void ExploreECUs(XmlNode XmlChannel)
        {
            List<XmlNode> XmlIDRefControllerList = new List<XmlNode>();
            List<XmlNode> XmlECUList = new List<XmlNode>();

            //1. Alle ECUs des Channels finden
            XmlNodeList XmlECUConnectorList = m_XmlRoot.SelectNodes("/fx:FIBEX/fx:ELEMENTS/fx:ECUS/fx:ECU/fx:CONNECTORS/fx:CONNECTOR" +
                                          "[fx:CHANNEL-REF/@ID-REF='" + XmlChannel.Attributes["ID"].InnerText.Trim() + "']", m_XmlNamespaceManager);

            //2. IDRef des zugehörigen Controllers holen
            foreach (XmlNode XmlECUConnector in XmlECUConnectorList)
            {
                XmlNode XmlControllerRefNode = XmlECUConnector.SelectSingleNode("fx:CONTROLLER-REF", m_XmlNamespaceManager);
                if (XmlControllerRefNode != null)
                {
                    // The controller is first searched only inside the connector's own ECU. A
                    // controller found in another ECU is only reported and is not explored for
                    // this channel.
                    XmlNode XmlControllerNode = XmlECUConnector.ParentNode.ParentNode.SelectSingleNode("fx:CONTROLLERS/fx:CONTROLLER[@ID='" + XmlControllerRefNode.Attributes["ID-REF"].Value + "']", m_XmlNamespaceManager);
                    if (XmlControllerNode != null)
                    {
                        // The check is by node reference, so a controller referenced by several
                        // connectors on this channel is explored once.
                        if (!XmlIDRefControllerList.Contains(XmlControllerNode))
                            XmlIDRefControllerList.Add(XmlControllerNode); //ID-REF auf Controller gefunden
                        //else: Controller wird nur einmal exploriert
                    }
                    //else: Controller ist nicht an erster Stelle unter CONTROLLERS/CONTROLLER, sondern im Parentnode. hierzu im überliegenden Node suchen
                    else
                    {
                        XmlNode XmlControllerLocalNode = m_XmlRoot.SelectSingleNode("/fx:FIBEX/fx:ELEMENTS/fx:ECUS/fx:ECU/fx:CONTROLLERS/fx:CONTROLLER[@ID='" + XmlControllerRefNode.Attributes["ID-REF"].Value + "']", m_XmlNamespaceManager);

                        if (XmlControllerLocalNode != null)
                            m_SendMessage(
                                MessageIDList.FIBEX_CONTROLLER_NOT_IN_CORRECT_PLACE,
                                MessagePriority.Minimal,
                                this, XmlECUConnector.ParentNode.ParentNode.Attributes["ID"]);
                        else
                            m_SendMessage(
                                  MessageIDList.FIBEX_UNRESOLVEDXMLREFERENCE,
                                  MessagePriority.Minimal,
                                  this, "The reference from connector '" + XmlECUConnector.Attributes["ID"] + "' to the controller could not be resolved.");
                    }
                }
                else
                    m_SendMessage(
                        MessageIDList.FIBEX_CONTROLLER_NOT_DEFINED,
                        MessagePriority.Minimal, this, XmlECUConnector.ParentNode.ParentNode.Attributes["ID"].Value);
            }

            //3. Controller explorieren
            foreach (XmlNode XmlControllerRefNode in XmlIDRefControllerList)
                ExploreCC(XmlControllerRefNode, XmlECUList);

            //4. Alle ECUs explorieren
            foreach (XmlNode XmlECU in XmlECUList)
            {
                string strECU = XmlECU.Attributes["ID"].InnerText.Trim();

                //Suche nach allen ECU-Connectors je ECU 
                XmlECUConnectorList = XmlECU.SelectNodes("./fx:CONNECTORS/fx:CONNECTOR" +
                         "[fx:CHANNEL-REF/@ID-REF='" + XmlChannel.Attributes["ID"].InnerText.Trim() + "']", m_XmlNamespaceManager);

                foreach (XmlNode XmlECUConnector in XmlECUConnectorList)
                    ExploreECUConnector(strECU, XmlECUConnector);
            }
        }

        /// <summary>
        /// Receives Communication Controller Node and Explores for the same 
        /// </summary>
        /// <param name="XmlCC">
        /// Node which has to be Explored
        /// </param>
        /// <param name="XmlECUList">
        /// List to which the ECU of the controller is added
        /// </param>
        /// <remarks>
        /// Properties Connection Id,Remote Channel type, Configured Sending Slots, Configured Listing slot are assigned
        /// </remarks>
        private void ExploreCC(XmlNode XmlCC, List<XmlNode> XmlECUList)
        {
            XmlNode XmlECU, XmlDiagnosticAddresses;
            IElementSuperUser ECUNetworkNode, ChildNode;

            //ControllerID nicht für Bustyp aus Filter suchen sondern aus FibexInstanzen
            String strControllerId = XmlCC.Attributes["ID"].InnerText.Trim();
            ECUNetworkNode = m_ECUNetworkData.CreateElement(strControllerId, EElementType.CommunicationController);
            ECUNetworkNode.GetParameter("FibexId").Value = strControllerId;
            ECUNetworkNode.GetParameter("Protocol").Value = m_ImportFilter.CurrentBusType;

            foreach (XmlNode ChildXmlNodes in XmlCC.ChildNodes)
            {
                if (ChildXmlNodes.InnerText.Trim().Length > 0)
                {
                    // Of the controller's children, only SHORT-NAME is handled here. Further data
                    // is left to the CCLoadedEvent listeners.
                    switch (ChildXmlNodes.LocalName)
                    {
                        //ShortName must be included, remaining items not
                        case "SHORT-NAME":
                            ExploreXmlCommonElementDetails(ChildXmlNodes, ECUNetworkNode);
                            break;
                    }
                }
            }

            // Informiert alle Listener ueber das laden des Controllers, evtl. benoetigte 
            //  zusaetzliche Informationen auslesen
            if (CCLoadedEvent != null)
                CCLoadedEvent(XmlCC, ECUNetworkNode);

            //Parent von CONTROLLERS sollte ECU sein
            XmlECU = XmlCC.ParentNode.ParentNode;

            // An ECU with several controllers on this channel is listed only once for step 4.
            if (!XmlECUList.Contains(XmlECU))
                XmlECUList.Add(XmlECU);

            //Einmal explorieren, in einer ECU können mehrere Controller vorkommen
            String strECUDiag = XmlECU.Attributes["ID"].InnerText.Trim();
            // The ECU element and its diagnostic addresses are created only for the first
            // controller of that ECU. Later controllers reuse the existing element.
            if (!m_ECUNetworkData.ContainsElement(strECUDiag))
            {
                ChildNode = m_ECUNetworkData.CreateElement(strECUDiag, EElementType.ECU);
                ChildNode.GetParameter("FibexId").Value = strECUDiag;
                ExploreXmlCommonElementDetails(XmlECU.FirstChild, ChildNode);
                if (ECULoadedEvent != null)
                    ECULoadedEvent(XmlECU, ChildNode);
                //Nach Diagnostic-Adresses suchen
                XmlDiagnosticAddresses = XmlECU.SelectSingleNode("./fx:DIAGNOSTIC-ADDRESSES", m_XmlNamespaceManager);
                if (XmlDiagnosticAddresses != null)
                    ExploreDiagnosticAddresses(XmlDiagnosticAddresses, ChildNode);
            }
            else
                ChildNode = m_ECUNetworkData.GetElement(strECUDiag);

            // This link makes the ECU a parent of the controller. ExploreECUConnector relies on it
            // to check that a connector's controller belongs to its ECU.
            m_ECUNetworkData.ConnectElements(strECUDiag, ECUNetworkNode.Id);
        }

        /// <summary>
        /// Receives the ECU connector node and explores the details about it
        /// </summary>
        /// <remarks>
        /// Connector in an ECU represent a channel in which it is attached to.
        /// Since it is for the same channel an exploration is not necessary. once
        /// evaluated for a parent element we can assume that this element has already
        /// been explored.
        /// </remarks>
        /// <param name="ECUId"></param>
        /// <param name="XmlECUConnector"></param>
        private bool ExploreECUConnector(string ECUId, XmlNode XmlECUConnector)
        {
            XmlNode XmlChannel, XmlController, XmlWakeUpNode;
            IElementSuperUser Controller,
                            InputPortPool = null,
                            OutputPortPool = null;
            IElement XmlECU;
            String str_ControllerId = null;
            String strConnectorId = XmlECUConnector.Attributes["ID"].Value.Trim();
            bool ChannelAlreadyExplored = false;

            // The first child of a connector is taken to be its CHANNEL-REF. The CONTROLLER-REF is
            // read from the node right after it.
            XmlChannel = XmlECUConnector.FirstChild;

            string strChannelId = XmlChannel.Attributes["ID-REF"].InnerText.Trim();
            // Get ns2:ECUS/ECU/ID in Xml Format
            XmlECU = m_ECUNetworkData.GetElement(ECUId);
            // The connector is only fully explored when its channel is already a network element,
            // which happens when ExploreBus created it. A filtered or unknown channel only gets
            // its XML looked up, and the method returns false.
            if (m_ECUNetworkData.ContainsElement(strChannelId))
            {
                if (m_ECUNetworkData.GetElement(strChannelId).Type != EElementType.Channel)
                {
                    m_SendMessage(
                            MessageIDList.FIBEX_UNRESOLVEDXMLREFERENCE,
                            MessagePriority.Error,
                            this, null);
                    throw new InvalidDataException();
                }
                //Already explored
                ChannelAlreadyExplored = true;


                // Fix: an ECU may be connected to two channels via several ECU-Connectors.
                // => there's more than one parent! In this tool not implemented in this version!
                XmlController = XmlChannel.NextSibling;

                // The channel must have exactly one Cluster parent; zero or several stop the
                // import. Only the single parent is used below to attach the ECU to its cluster.
                IList<IElement> ParentsOfChannel = m_ECUNetworkData.GetElement(strChannelId).GetParents(EElementType.Cluster);

                //already existing channel in more than one network, or in none
                if (ParentsOfChannel.Count > 1 || ParentsOfChannel.Count == 0)
                {
                    m_SendMessage(
                    MessageIDList.FIBEX_MORE_THAN_ONE_PARENT,
                    MessagePriority.Error,
                    this, strChannelId);
                    throw new InvalidDataException();
                }
                // This links the ECU under the channel's cluster once. Further connectors on the
                // same cluster do not add a duplicate link.
                if (!XmlECU.GetParents(EElementType.Cluster).Contains(ParentsOfChannel[0]))
                    m_ECUNetworkData.ConnectElements(ParentsOfChannel[0].Id, ECUId);
                // End >> Fix

                if (XmlController != null)
                {
                    //The element following the CHANNEL-REF must be the CONTROLLER-REF
                    if (XmlController.LocalName != "CONTROLLER-REF")
                    {
                        m_SendMessage(
                            MessageIDList.FIBEX_CONTROLLER_NOT_DEFINED,
                            MessagePriority.Error, this, XmlECU.ShortName.ToString());
                        throw new InvalidDataException();
                    }
                    str_ControllerId = XmlController.Attributes["ID-REF"].InnerText.Trim();

                    // The referenced controller must already exist and be a
                    // CommunicationController. Otherwise the reference counts as unresolved.
                    if (!m_ECUNetworkData.ContainsElement(str_ControllerId))
                    {
                        m_SendMessage(
                            MessageIDList.FIBEX_UNRESOLVEDXMLREFERENCE,
                            MessagePriority.Error,
                            this, null);
                        throw new InvalidDataException();
                    }
                    if (m_ECUNetworkData.GetElement(str_ControllerId).Type != EElementType.CommunicationController)
                    {
                        m_SendMessage(
                            MessageIDList.FIBEX_UNRESOLVEDXMLREFERENCE,
                            MessagePriority.Error,
                            this, null);
                        throw new InvalidDataException();
                    }

                    Controller = m_ECUNetworkData.GetElement(str_ControllerId);
                    // The controller's first ECU parent must be the ECU that owns this connector.
                    // That parent link only exists because ExploreCC connects the ECU to the
                    // controller, so this check depends on ExploreCC having run first.
                    if (Controller.GetParents(EElementType.ECU)[0].Id.CompareTo(XmlECU.Id) != 0)
                    {
                        m_SendMessage(
                            MessageIDList.FIBEX_CONTROLLER_NOT_IN_CORRECT_PLACE,
                            MessagePriority.Error, this, ECUId);
                        throw new InvalidDataException();
                    }

                    // The channel-to-controller link is added only once, even when several
                    // connectors of the controller name the same channel.
                    if (!Controller.GetParents(EElementType.Channel).Contains(
                            m_ECUNetworkData.GetElement(strChannelId)))
                        m_ECUNetworkData.ConnectElements(strChannelId, str_ControllerId);

                    //WakeUpChannel  Information wird im Controller auslesbar hinterlegt
                    XmlWakeUpNode = XmlECUConnector.LastChild;
                    if (XmlWakeUpNode.LocalName == "WAKE-UP-CHANNEL" && (XmlWakeUpNode.InnerText.Trim() == "true" || XmlWakeUpNode.InnerText.Trim() == "1"))
                    {
                        StringBuilder buildWakeUpChannel = new StringBuilder();
                        //Bus is now called FlexRay-Channel
                        string strFlexRayChannelName = m_ECUNetworkData.GetElement(strChannelId).GetParameter("FlexRayChannelName").Value.ToString();
                        
                        buildWakeUpChannel.Length = 0;
                        buildWakeUpChannel.Append(Controller.GetParameter("pWakeupChannel").Value);
                        // The channel name is appended to whatever the controller already holds,
                        // with no separator. A controller holding "A" that wakes up on channel "B"
                        // ends up with "AB". A second connector naming "A" again leaves the value
                        // unchanged, because of the Contains check.
                        if (!buildWakeUpChannel.ToString().Contains(strFlexRayChannelName))
                        {
                            buildWakeUpChannel.Append(strFlexRayChannelName);
                            Controller.GetParameter("pWakeupChannel").Value = buildWakeUpChannel.ToString();
                        }
                    }

                }
                else
                {
                    m_SendMessage(
                        MessageIDList.FIBEX_CONTROLLER_NOT_DEFINED,
                        MessagePriority.Error, this, XmlECU.ShortName.ToString());
                    throw new InvalidDataException();
                }

                // Rendering Output Ports Tags
                XmlNodeList XmlOutputPortList = XmlECUConnector.SelectNodes("./fx:OUTPUTS/fx:OUTPUT-PORT", m_XmlNamespaceManager);
                // Explore only if Pool is newly formed
                foreach (XmlNode XmlOutputPortNode in XmlOutputPortList)
                {
                    // All OUTPUT-PORT nodes of one connector share a single pool. The pool is
                    // named after the first port's ID and linked to the ECU, the controller and
                    // the channel.
                    if (OutputPortPool == null)
                    {
                        String strPool = XmlOutputPortNode.Attributes["ID"].InnerText.Trim();
                        OutputPortPool = m_ECUNetworkData.CreateElement(strPool, EElementType.OutPort);
                        OutputPortPool.GetParameter("FibexId").Value = strPool;
                        m_ECUNetworkData.ConnectElements(ECUId, OutputPortPool.Id);
                        m_ECUNetworkData.ConnectElements(str_ControllerId, OutputPortPool.Id);
                        m_ECUNetworkData.ConnectElements(strChannelId, OutputPortPool.Id);
                    }
                    m_FIBEXCommunicationParser.ExploreECUPort(XmlOutputPortNode, strChannelId, OutputPortPool);
                }
                // References to common output signals <OUTPUT-PORT-REF> instead of <fx:OUTPUT-PORT> are not supported
                XmlNodeList XmlOuputPortRefList = XmlECUConnector.SelectNodes("./fx:OUTPUTS/fx:OUTPUT-PORT-REF", m_XmlNamespaceManager);
                // A connector with only OUTPUT-PORT-REF entries and no OUTPUT-PORT aborts the
                // import. A mix of both kinds passes this check.
                if (XmlOutputPortList.Count == 0 && XmlOuputPortRefList.Count > 0)
                {
                    m_SendMessage(
                       MessageIDList.FIBEX_COMMON_SIGNAL_IN_INTERFACE_REF_NOT_IN_ELEMENTS,
                        MessagePriority.Warning,
                        this, strConnectorId);
                    throw new InvalidDataException();
                }
                XmlNodeList XmlInputPortList = XmlECUConnector.SelectNodes("./fx:INPUTS/fx:INPUT-PORT", m_XmlNamespaceManager);
                // The input pool starts empty for each connector, so a pool is never shared
                // between the input and output sides.
                InputPortPool = null;
                // Explore only if Pool is newly formed
                foreach (XmlNode XmlInputPortNode in XmlInputPortList)
                {
                    if (InputPortPool == null)
                    {
                        String strPool = XmlInputPortNode.Attributes["ID"].InnerText.Trim();
                        InputPortPool = m_ECUNetworkData.CreateElement(strPool, EElementType.InPort);
                        InputPortPool.GetParameter("FibexId").Value = strPool;
                        m_ECUNetworkData.ConnectElements(ECUId, InputPortPool.Id);
                        m_ECUNetworkData.ConnectElements(str_ControllerId, InputPortPool.Id);
                        m_ECUNetworkData.ConnectElements(strChannelId, InputPortPool.Id);
                    }
                    m_FIBEXCommunicationParser.ExploreECUPort(XmlInputPortNode, strChannelId, InputPortPool);
                }
                // Handling references to common input signals <INPUT-PORT-REF>
                XmlNodeList XmlInputPortRefList = XmlECUConnector.SelectNodes("./fx:INPUTS/fx:INPUT-PORT-REF", m_XmlNamespaceManager);
                // The following implementation is not generic for CommonSignals, the given fix is for particular case of BusType= FlexRay and BusSecurity= None
                foreach (XmlNode XmlInputPortRefNode in XmlInputPortRefList)
                {
                    XmlNode XmlInputPortNode, XmlSignalInstanceRefNode;
                    String str_SignalId;
                    String strECUName;
                    // Each INPUT-PORT-REF must resolve through the dictionary to a function input
                    // port. That port's SIGNAL-REF must name a known signal, or the import stops.
                    String strFunctionPortInstanceRefId = XmlInputPortRefNode.Attributes["ID-REF"].InnerText.Trim();
                    String strECUId = XmlECUConnector.Attributes["ID"].Value.Trim();
                    String strFunctionPortId;

                    IList<string> iSignalIdList = new List<string>();
                    IList<XmlNode> XmlSignalInstanceParents = new List<XmlNode>();

                    // look up referenced FunctionPortInstance in the XmlDictionary

                    if (!m_DictionaryManager.TryGetFIBEXNode(EFIBEXNodeType.FunctionInputPort,
                        strFunctionPortInstanceRefId, out XmlInputPortNode))
                    {
                        m_SendMessage(
                               MessageIDList.FIBEX_UNRESOLVEDXMLREFERENCE,
                               MessagePriority.Error,
                               this, null);
                        throw new InvalidDataException();
                    }

                    XmlSignalInstanceRefNode = XmlInputPortNode.SelectSingleNode("./fx:SIGNAL-REF", m_XmlNamespaceManager);
                    str_SignalId = XmlSignalInstanceRefNode.Attributes["ID-REF"].InnerText.Trim();

                    if (!m_DictionaryManager.ContainsFIBEXNode(EFIBEXNodeType.Signal, str_SignalId))
                    {
                        m_SendMessage(
                            MessageIDList.FIBEX_SIGNAL_NOT_FOUND,
                            MessagePriority.Error,
                            this, str_SignalId);
                        throw new InvalidDataException();
                    }


                    // Only when the connector has no INPUT-PORT is a pool built for the referenced
                    // ports. Its name joins the connector ID, the function port reference and the
                    // signal ID. Connector "C1", reference "FP1" and signal "S1" give "C1_FP1_S1".
                    // The first reference's pool is then reused for the rest.
                    if (InputPortPool == null)
                    {
                        strECUName = strECUId;
                        //Should be the same name but as they are in diff namespaces
                        //need to name it different
                        strFunctionPortId = strECUName + "_" + strFunctionPortInstanceRefId + "_" + str_SignalId;
                        InputPortPool = m_ECUNetworkData.CreateElement(strFunctionPortId, EElementType.InPort);
                        InputPortPool.GetParameter("FibexId").Value = strFunctionPortId;
                        m_ECUNetworkData.ConnectElements(ECUId, InputPortPool.Id);
                        m_ECUNetworkData.ConnectElements(str_ControllerId, InputPortPool.Id);
                    }

                    // One signal can have several signal instances, and each is explored against
                    // every frame triggering that carries it.
                    m_FIBEXCommunicationParser.CollectSignalInstances(
                        str_SignalId, out iSignalIdList);


                    foreach (string strSignalIdItem in iSignalIdList)
                    {
                        // An instance ID returned here that has no dictionary node aborts the
                        // import.
                        if (!m_DictionaryManager.TryGetFIBEXNode(EFIBEXNodeType.SignalInstance,
                                    strSignalIdItem, out XmlSignalInstanceRefNode))
                        {
                            m_SendMessage(
                                MessageIDList.FIBEX_SIGNAL_INSTANCE_NOT_FOUND,
                                MessagePriority.Error,
                                this, strSignalIdItem);
                            throw new InvalidDataException();
                        }

                        // The node holding the signal instance reference is expected two levels
                        // below the PDU or frame whose ID is looked up in the frame triggerings.
                        XmlNode XmlPDURefNode = XmlSignalInstanceRefNode.ParentNode.ParentNode;

                        String strPDURefNodeId = XmlPDURefNode.Attributes["ID"].Value.Trim();

                        XmlNode XmlSubframeRefNode;
                        XmlSubframeRefNode = XmlSignalInstanceRefNode.SelectSingleNode("./fx:SUB-FRAME-REF", m_XmlNamespaceManager);
                        String strPartialPDUId = null;
                        if (XmlSubframeRefNode != null)
                        {
                            strPartialPDUId = XmlSubframeRefNode.Attributes["ID-REF"].Value.Trim();
                            // A sub-frame reference must resolve to a known sub-frame, or the
                            // import stops.
                            if (!m_DictionaryManager.ContainsFIBEXNode(EFIBEXNodeType.SubFrame, strPartialPDUId))
                            {
                                m_SendMessage(
                                    MessageIDList.FIBEX_UNRESOLVEDXMLREFERENCE,
                                    MessagePriority.Error,
                                    this, null);
                                throw new InvalidDataException();
                            }
                        }

                        m_StringBld.Length = 0;
                        m_StringBld.Append("/fx:FIBEX/fx:ELEMENTS/fx:CHANNELS/fx:CHANNEL/" +
                                            "fx:FRAME-TRIGGERINGS/fx:FRAME-TRIGGERING/" +
                                            "fx:FRAME-REF[normalize-space(@ID-REF) = '");
                        m_StringBld.Append(strPDURefNodeId);
                        m_StringBld.Append("']");
                        // Every frame triggering, on any channel, that references this PDU or
                        // frame ID is collected. normalize-space lets IDs with surrounding
                        // whitespace in the file still match.
                        XmlNodeList XmlFrameTriggeringNodesList = m_XmlRoot.SelectNodes(m_StringBld.ToString(), m_XmlNamespaceManager);
                        // Collect Frame-Triggering Node which is a Parent for FRAME-REF
                        foreach (XmlNode XmlFrameRefNode in XmlFrameTriggeringNodesList)
                        {
                            XmlSignalInstanceParents.Add(XmlFrameRefNode.ParentNode);
                        }


                        // If the instance is carried in a sub-frame, triggerings that reference
                        // that sub-frame are added too.
                        if (XmlSubframeRefNode != null)
                        {
                            m_StringBld.Length = 0;
                            m_StringBld.Append("/fx:FIBEX/fx:ELEMENTS/fx:CHANNELS/fx:CHANNEL/" +
                                                "fx:FRAME-TRIGGERINGS/fx:FRAME-TRIGGERING/" +
                                                "fx:SUB-FRAME-REF[normalize-space(@ID-REF) = '");
                            m_StringBld.Append(strPartialPDUId);
                            m_StringBld.Append("']");
                            XmlFrameTriggeringNodesList = m_XmlRoot.SelectNodes(m_StringBld.ToString(), m_XmlNamespaceManager);
                            // Collect Frame-Triggering Node which is a Parent for the SUB-FRAME-REF
                            foreach (XmlNode XmlSubFrameRefNode in XmlFrameTriggeringNodesList)
                            {
                                XmlSignalInstanceParents.Add(XmlSubFrameRefNode.ParentNode);
                            }
                        }
                        // Explore for each Frame-Triggering Node
                        foreach (XmlNode XmlFrameTriggeringRef in XmlSignalInstanceParents)
                        {
                            m_FIBEXCommunicationParser.ExploreSignalInstance(XmlFrameTriggeringRef, strSignalIdItem, InputPortPool.Id, strChannelId, str_SignalId, strFunctionPortInstanceRefId);
                        }
                        // The list is cleared per signal instance, so one instance's triggerings
                        // are not explored again for the next.
                        XmlSignalInstanceParents.Clear();
                    }
                }
            }
            else
            {
                m_StringBld.Length = 0;
                m_StringBld.Append("/fx:FIBEX/fx:ELEMENTS/fx:CHANNELS/fx:CHANNEL[normalize-space(@ID) = '");
                m_StringBld.Append(strChannelId);
                m_StringBld.Append("']");
                // For a channel that is not a network element, only its existence in the file is
                // checked. A missing CHANNEL aborts the import.
                XmlChannel = m_XmlRoot.SelectSingleNode(m_StringBld.ToString(), m_XmlNamespaceManager);
                if (XmlChannel == null)
                {
                    m_SendMessage(
                        MessageIDList.FIBEX_UNRESOLVEDXMLREFERENCE,
                        MessagePriority.Error,
                        this, null);
                    throw new InvalidDataException();
                }
                ChannelAlreadyExplored = false;
            }
            // True means the connector's ports and signals were explored. False means the channel
            // was not imported.
            return ChannelAlreadyExplored;
        }

        /// <summary>
        /// Method to Explore Diagnostic Address and Response Address list under the ECU 
        /// </summary>
        /// <remarks> 
        /// <code>
        /// <![CDATA[
        /// </fx:ELEMENTS/fx:ECUS/fx:ECU>
        ///    <fx:DIAGNOSTIC-ADDRESSES>
        ///        <fx:RESPONSE-ADDRESS>1085<!--04 3D --></fx:RESPONSE-ADDRESS>
        ///        <fx:DIAGNOSTIC-ADDRESS ADDRESSING="OTHER">78<!-- 4E --></fx:DIAGNOSTIC-ADDRESS>
        ///        <fx:DIAGNOSTIC-ADDRESS ADDRESSING="PHYSICAL">146<!-- 92 --></fx:DIAGNOSTIC-ADDRESS>
        ///        <fx:DIAGNOSTIC-ADDRESS ADDRESSING="PHYSICAL">780<!-- 03 0C --></fx:DIAGNOSTIC-ADDRESS>
        ///        <fx:DIAGNOSTIC-ADDRESS ADDRESSING="FUNCTIONAL">1231<!-- 04 CF --></fx:DIAGNOSTIC-ADDRESS>
        ///        <fx:DIAGNOSTIC-ADDRESS ADDRESSING="FUNCTIONAL">1232<!-- 04 D0 --></fx:DIAGNOSTIC-ADDRESS
        ///   </fx:DIAGNOSTIC-ADDRESSES>
        /// ]]>
        /// </code>
        /// </remarks>
        /// <param name="XmlDiagnosticAddresses">
        /// Node Contain the list of Diagnostic Address and Response Address list
        /// </param>
        /// <param name="ECU">
        /// Node to where these infomation should be applied
        /// </param>
        private void ExploreDiagnosticAddresses(XmlNode XmlDiagnosticAddresses, IElementSuperUser ECU)
        {
            IElementSuperUser DiagnosticAddresses;
            int Icount = 0;
            foreach (XmlNode XmlDiagAddress in XmlDiagnosticAddresses)
            {
                switch (XmlDiagAddress.LocalName)
                {
                    case "RESPONSE-ADDRESS":
                        // The address text must be a decimal integer. From the example above, 1085
                        // is stored as 1085, and a non-numeric value makes Convert.ToInt32 throw
                        // FormatException.
                        ECU.GetParameter("ResponseAddress").Value = Convert.ToInt32(XmlDiagAddress.InnerText.Trim(), m_FormatProvider);
                        break;
                    case "DIAGNOSTIC-ADDRESS":
                        // Each diagnostic address element gets an ID made of the ECU ID and a
                        // running counter that only advances for DIAGNOSTIC-ADDRESS. ECU "E1"
                        // yields "DiagnosticAddressE10", then "DiagnosticAddressE11".
                        DiagnosticAddresses = m_ECUNetworkData.CreateElement("DiagnosticAddress" + ECU.Id + Icount++, EElementType.ECUDiagnosticAddress);
                        DiagnosticAddresses.GetParameter("FibexId").Value = null;
                        m_ECUNetworkData.ConnectElements(ECU.Id, DiagnosticAddresses.Id);
                        DiagnosticAddresses.GetParameter("DiagnosticAddress").Value = Convert.ToInt32(XmlDiagAddress.InnerText.Trim(), m_FormatProvider);
                        // An ADDRESSING value outside the four handled ones leaves the address
                        // type as it was created.
                        switch (XmlDiagAddress.Attributes["ADDRESSING"].Value.Trim())
                        {
                            case "PHYSICAL":
                                DiagnosticAddresses.GetParameter("DiagnosticAddressType").Value = EDiagnosticAddressType.Physical;
                                break;
                            case "FUNCTIONAL":
                                DiagnosticAddresses.GetParameter("DiagnosticAddressType").Value = EDiagnosticAddressType.Functional;
                                break;
                            case "TESTER":
                                DiagnosticAddresses.GetParameter("DiagnosticAddressType").Value = EDiagnosticAddressType.Tester;
                                break;
                            case "OTHER":
                                DiagnosticAddresses.GetParameter("DiagnosticAddressType").Value = EDiagnosticAddressType.Other;
                                break;
                        }
                        break;
                } // End switch
            } // End foreach          
        } // End ExploreDiagnosticAddresses 
        #endregion

        #endregion
    }
}
