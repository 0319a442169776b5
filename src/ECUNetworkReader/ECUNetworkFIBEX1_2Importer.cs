/*
 * Reads a FIBEX XML description of a FlexRay network and builds matching elements in the data
 * manager's element tree. ExploreBus requires exactly one FlexRay cluster with exactly one
 * channel. It creates a cluster element under the tree root and a channel element under the
 * cluster, copies the cluster's timing values into named parameters, and collects the channel's
 * frame triggerings into a dictionary keyed by trimmed ID. ExploreConstr turns a coding's
 * valid-range and invalid-value constraints into min, max and invalid-value parameters, with
 * warnings where these are ambiguous. Small helpers map data-type, conversion-method and
 * interval-type strings to enums. The XML root and namespace manager fields must be assigned
 * before any query runs, because the constructor leaves them null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Text;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;
namespace torneTec.FlexRayMM.DataManager.ECUNetworkReader
{
    ///<summary>
    ///The implementation of the FIBEX importer. This class inherits the capabilities
    ///from the ECUNetworkFileReaderWorker. The class uses the XMLDocument and
    ///XMLNodeList classes to parse the FIBEX XML file and on the fly create a
    ///file object of DataManager so the information in the XML file is
    /// stored in its data base.
    ///</summary>
    internal partial class ECUNetworkFIBEX1_2Importer : ECUNetworkFileReaderWorker
    {
        #region Private Fields
        /// <summary>
        /// Context node for the XPath queries; ExploreBus uses it for the descendant cluster search
        /// and the absolute channel lookup, so it must belong to the loaded document.
        /// </summary>
        private XmlElement m_XmlRoot;
        /// <summary>
        /// Must resolve the "fx" and "xsi" prefixes used in every XPath string below, or
        /// SelectNodes throws an XPathException.
        /// </summary>
        private XmlNamespaceManager m_XmlNamespaceManager;
        private XmlDocument FibexDoc;
        private IDataStructureSuperUser m_ECUNetworkData;
        private IElementSuperUser Root;
        /// <summary>
        /// Reused buffer for building XPath strings; callers reset Length to 0 before appending so
        /// earlier text never leaks into a new query.
        /// </summary>
        private StringBuilder StringBld;
        /// <summary>
        /// Lookup tables from a trimmed FIBEX ID to its XML node; within the code shown here, only
        /// FrameTriggeringDictionary is filled, by ExploreBus.
        /// </summary>
        private Dictionary<string, XmlNode> SignalDictionary;
        private Dictionary<string, XmlNode> FrameTriggeringDictionary;
        private Dictionary<string, XmlNode> SubFramesDictionary;
        private Dictionary<string, XmlNode> CodingDictionary;
        private Dictionary<string, XmlNode> UnitDictionary;
        private Dictionary<string, XmlNode> SignalInstanceDictionary;
        private Dictionary<string, XmlNode> FrameDictionary;
        /// <summary>
        /// Fixed to en-US so numbers in the file are parsed with '.' as the decimal separator
        /// whatever the machine's current culture is.
        /// </summary>
        private IFormatProvider formatProvider;
        #endregion
        #region Constructor
        /// <summary>
        /// Creates the empty document, buffer and dictionaries and hands the message callback to
        /// the base class; the XML root, namespace manager and data structure fields stay unset
        /// here.
        /// </summary>
        public ECUNetworkFIBEX1_2Importer(SendMessage sendMessage)
            : base(sendMessage)
        {
            FibexDoc = new System.Xml.XmlDocument();
            StringBld = new System.Text.StringBuilder();
            SignalDictionary = new Dictionary<string, System.Xml.XmlNode>();
            FrameTriggeringDictionary = new Dictionary<string, System.Xml.XmlNode>();
            SubFramesDictionary = new Dictionary<string, System.Xml.XmlNode>();
            CodingDictionary = new Dictionary<string, System.Xml.XmlNode>();
            UnitDictionary = new Dictionary<string, System.Xml.XmlNode>();
            SignalInstanceDictionary = new Dictionary<string, System.Xml.XmlNode>();
            FrameDictionary = new Dictionary<string, System.Xml.XmlNode>();
            this.formatProvider = CultureInfo.GetCultureInfo("en-US");
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Validates and imports the single FlexRay cluster and its single channel. The cluster is
        /// created, filled from its child elements and connected to the tree root before the
        /// channel is resolved, so a channel error leaves the cluster already connected. Format or
        /// overflow errors from the Convert calls are not caught here and propagate to the caller.
        /// </summary>
        private void ExploreBus()
        {
            IElementSuperUser cluster;
            IElementSuperUser channel;
            XmlNode Bus;
            XmlNode BusChannel;
            XmlNodeList BusSet;
            XmlNodeList listTriggering;
            XmlNodeList BusChannelSet;
            // Finds every CLUSTER at any depth whose xsi:type text is exactly
            // 'flexray:CLUSTER-TYPE'; clusters of other bus types are not counted.
            BusSet = m_XmlRoot.SelectNodes("//fx:CLUSTER[@xsi:type = 'flexray:CLUSTER-TYPE']", this.m_XmlNamespaceManager);
            //Check the number of clusters
            if (BusSet.Count == 0)// no clusters
            {
                // Zero matching clusters and more than one are both rejected, each with its own
                // message id, so the importer only ever handles one bus.
                m_SendMessage(MessageIDList.DM_ECUNetworkReader_FIBEX4_1_2Imp_NoBus, MessagePriority.Error, this);
                throw new InvalidDataException();
            }
            if (BusSet.Count > 1) // more the one cluster
            {
                m_SendMessage(MessageIDList.DM_ECUNetworkReader_FIBEX4_1_2Imp_MoreThanOneBus, MessagePriority.Error, this);
                throw new InvalidDataException();
            }

            Bus = BusSet[0];
            // The cluster element's id is the trimmed ID attribute; a cluster without an ID
            // attribute makes this line throw NullReferenceException.
            cluster = m_ECUNetworkData.CreateElement(Bus.Attributes["ID"].InnerText.Trim(), EElementType.Cluster);

            // Only the cluster's first child node is handed to the shared detail reader; the loop
            // below then visits all children, the first one included.
            ExploreXmlCommonElementDetails(Bus.FirstChild, cluster);
        
            // parse the XML node and assign valid parameters of the data manager
            foreach (XmlNode ClusterXmlNode in Bus.ChildNodes)
            {
                // Skips children whose text is blank, such as empty elements or whitespace nodes,
                // so the numeric conversions below never see an empty string at this level.
                if (ClusterXmlNode.InnerText.Trim().Length == 0) continue;
                // Matching on LocalName ignores the namespace prefix, and unknown element names
                // fall through to default and are ignored.
                switch (ClusterXmlNode.LocalName)
                {
                    case "SHORT-NAME":
                        cluster.GetParameter("ShortName").Value = ClusterXmlNode.InnerText.Trim();
                        break;
                    case "SPEED":
                        // SPEED is given in bit/s and stored divided by 1e6, for example
                        // "10000000" is stored as 10.0.
                        double BusSpeed = Convert.ToDouble(ClusterXmlNode.InnerText.Trim(), formatProvider) / 1e6;
                        cluster.GetParameter("Speed").Value = BusSpeed;
                        break;
                    case "BIT":
                        double gdBit = Convert.ToDouble(ClusterXmlNode.InnerText.Trim(), formatProvider);
                        cluster.GetParameter("gdBit").Value = gdBit;
                        // gdBit must equal exactly 1 / Speed as doubles, for example Speed 10.0
                        // requires BIT to parse to 0.1. The check reads Speed as already stored,
                        // so it depends on SPEED coming before BIT among the children; otherwise
                        // it compares against whatever Speed held before.
                        if (gdBit != (1.0 / Convert.ToDouble(cluster.GetParameter("Speed").Value, formatProvider)))
                        {
                            m_SendMessage(MessageIDList.DM_ECUNetworkReader_FIBEX4_1_2Imp_SpeedAndgdBitInvalid, MessagePriority.Error, this);
                            throw new InvalidDataException();
                        }
                        break;
                    case "MACROTICK":
                        cluster.GetParameter("gdMacrotick").Value = Convert.ToDouble(ClusterXmlNode.InnerText.Trim(), formatProvider);
                        break;
                    case "N-I-T":
                        // The UInt32 conversions reject negative, fractional or too-large text
                        // with FormatException or OverflowException, which aborts the import
                        // without a message.
                        cluster.GetParameter("gdNIT").Value = Convert.ToUInt32(ClusterXmlNode.InnerText.Trim(), formatProvider);
                        break;
                    case "COLD-START-ATTEMPTS":
                        cluster.GetParameter("gColdStartAttempts").Value = Convert.ToUInt32(ClusterXmlNode.InnerText.Trim(), formatProvider);
                        break;
                    case "ACTION-POINT-OFFSET":
                        cluster.GetParameter("gdActionPointOffset").Value = Convert.ToUInt32(ClusterXmlNode.InnerText.Trim(), formatProvider);
                        break;
                    case "DYNAMIC-SLOT-IDLE-PHASE":
                        cluster.GetParameter("gdDynamicSlotIdlePhase").Value = Convert.ToUInt32(ClusterXmlNode.InnerText.Trim(), formatProvider);
                        break;
                    case "MINISLOT":
                        cluster.GetParameter("gdMinislot").Value = Convert.ToUInt32(ClusterXmlNode.InnerText.Trim(), formatProvider);
                        break;
                    case "NUMBER-OF-MINISLOTS":
                        cluster.GetParameter("gNumberOfMinislots").Value = Convert.ToUInt32(ClusterXmlNode.InnerText.Trim(), formatProvider);
                        break;
                    case "MINISLOT-ACTION-POINT-OFFSET":
                        cluster.GetParameter("gdMinislotActionPointOffset").Value = Convert.ToUInt32(ClusterXmlNode.InnerText.Trim(), formatProvider);
                        break;
                    case "STATIC-SLOT":
                        cluster.GetParameter("gdStaticSlot").Value = Convert.ToUInt32(ClusterXmlNode.InnerText.Trim(), formatProvider);
                        break;
                    case "SYMBOL-WINDOW":
                        cluster.GetParameter("gdSymbolWindow").Value = Convert.ToUInt32(ClusterXmlNode.InnerText.Trim(), formatProvider);
                        break;
                    case "T-S-S-TRANSMITTER":
                        cluster.GetParameter("gdTSSTransmitter").Value = Convert.ToUInt32(ClusterXmlNode.InnerText.Trim(), formatProvider);
                        break;
                    case "WAKE-UP":
                        // WAKE-UP holds nested elements, each converted on its own; nested
                        // children are not blank-checked, so an empty one throws FormatException.
                        foreach (XmlNode wakeUpXmlNode in ClusterXmlNode.ChildNodes)
                        {
                            switch (wakeUpXmlNode.LocalName)
                            {
                                case "WAKE-UP-SYMBOL-RX-IDLE":
                                    cluster.GetParameter("gdWakeupSymbolRxIdle").Value = Convert.ToUInt32(wakeUpXmlNode.InnerText.Trim(), formatProvider);
                                    break;
                                case "WAKE-UP-SYMBOL-RX-LOW":
                                    cluster.GetParameter("gdWakeupSymbolRxLow").Value = Convert.ToUInt32(wakeUpXmlNode.InnerText.Trim(), formatProvider);
                                    break;
                                case "WAKE-UP-SYMBOL-RX-WINDOW":
                                    cluster.GetParameter("gdWakeupSymbolRxWindow").Value = Convert.ToUInt32(wakeUpXmlNode.InnerText.Trim(), formatProvider);
                                    break;
                                case "WAKE-UP-SYMBOL-TX-IDLE":
                                    cluster.GetParameter("gdWakeupSymbolTxIdle").Value = Convert.ToUInt32(wakeUpXmlNode.InnerText.Trim(), formatProvider);
                                    break;
                                case "WAKE-UP-SYMBOL-TX-LOW":
                                    cluster.GetParameter("gdWakeupSymbolTxLow").Value = Convert.ToUInt32(wakeUpXmlNode.InnerText.Trim(), formatProvider);
                                    break;
                                default:
                                    break;
                            }
                        }
                        break;
                    case "CAS-RX-LOW-MAX":
                        cluster.GetParameter("gdCASRxLowMax").Value = Convert.ToUInt32(ClusterXmlNode.InnerText.Trim(), formatProvider);
                        break;
                    case "MACRO-PER-CYCLE":
                        cluster.GetParameter("gMacroPerCycle").Value = Convert.ToUInt32(ClusterXmlNode.InnerText.Trim(), formatProvider);
                        break;
                    case "MAX-WITHOUT-CLOCK-CORRECTION-PASSIVE":
                        cluster.GetParameter("gMaxWithoutClockCorrectionPassive").Value = Convert.ToUInt32(ClusterXmlNode.InnerText.Trim(), formatProvider);
                        break;
                    case "MAX-WITHOUT-CLOCK-CORRECTION-FATAL":
                        cluster.GetParameter("gMaxWithoutClockCorrectionFatal").Value = Convert.ToUInt32(ClusterXmlNode.InnerText.Trim(), formatProvider);
                        break;
                    case "NETWORK-MANAGEMENT-VECTOR-LENGTH":
                        cluster.GetParameter("gNetworkManagementVectorLength").Value = Convert.ToUInt32(ClusterXmlNode.InnerText.Trim(), formatProvider);
                        break;
                    case "NUMBER-OF-STATIC-SLOTS":
                        cluster.GetParameter("gNumberOfStaticSlots").Value = Convert.ToUInt32(ClusterXmlNode.InnerText.Trim(), formatProvider);
                        break;
                    case "OFFSET-CORRECTION-START":
                        cluster.GetParameter("gOffsetCorrectionStart").Value = Convert.ToUInt32(ClusterXmlNode.InnerText.Trim(), formatProvider);
                        break;
                    case "PAYLOAD-LENGTH-STATIC":
                        cluster.GetParameter("gPayloadLengthStatic").Value = Convert.ToUInt32(ClusterXmlNode.InnerText.Trim(), formatProvider);
                        break;
                    case "SYNC-NODE-MAX":
                        cluster.GetParameter("gSyncNodeMax").Value = Convert.ToUInt32(ClusterXmlNode.InnerText.Trim(), formatProvider);
                        break;
                    case "MEDIUM":
                        // Stored as the trimmed text itself; no numeric parsing happens for the
                        // medium.
                        cluster.GetParameter("PhysicalLayer").Value = Convert.ToString(ClusterXmlNode.InnerText.Trim(), formatProvider);
                        break;
                    case "NUMBER-OF-CYCLES":
                        // Parsed as signed Int32, unlike the other counters, so a negative cycle
                        // count is accepted here.
                        cluster.GetParameter("NumberOfCycles").Value = Convert.ToInt32(ClusterXmlNode.InnerText.Trim(), formatProvider);
                        break;
                    case "CYCLE":
                        cluster.GetParameter("gdCycle").Value = Convert.ToDouble(ClusterXmlNode.InnerText.Trim(), formatProvider);
                        break;
                    case "LISTEN-NOISE":
                        cluster.GetParameter("gListenNoise").Value = Convert.ToUInt32(ClusterXmlNode.InnerText.Trim(), formatProvider);
                        break;
                    case "MACRO-INITIAL-OFFSET":
                        cluster.GetParameter("gMacroInitialOffset").Value = Convert.ToUInt32(ClusterXmlNode.InnerText.Trim(), formatProvider);
                        break;
                    case "SAMPLE-CLOCK-PERIOD":
                        cluster.GetParameter("gdSampleClockPeriod").Value = Convert.ToDouble(ClusterXmlNode.InnerText.Trim(), formatProvider);
                        break;
                    default:
                        break;
                }
            }

            // connect to the root of the elements tree
            m_ECUNetworkData.ConnectElements(m_ECUNetworkData.GetRootElement().Id, cluster.Id);

            // parse the Channels /Channel elements, i.e. the nodes of the Bus
            BusChannelSet = Bus.SelectNodes("./fx:CHANNEL-REFS/fx:CHANNEL-REF", this.m_XmlNamespaceManager);

            //Check the number of channels connected to the bus
            if (BusChannelSet.Count == 0)  // Cluster has no channels
            {
                // After the cluster is connected, its CHANNEL-REFS must contain exactly one
                // CHANNEL-REF; none or several are rejected with separate message ids.
                m_SendMessage(MessageIDList.DM_ECUNetworkReader_FIBEX4_1_2Imp_BusDoesNotHaveAnyChannel, MessagePriority.Error, this);
                throw new InvalidDataException();
            }
            if (BusChannelSet.Count > 1) // More than 1 channel in the bus
            {
                m_SendMessage(MessageIDList.DM_ECUNetworkReader_FIBEX4_1_2Imp_BusHasMoreThanOneChannel, MessagePriority.Error, this);
                throw new InvalidDataException();
            }

            // This node is only the reference; the line below replaces it with the CHANNEL element
            // that the reference points to.
            BusChannel = BusChannelSet[0];

            // Builds an absolute query matching the CHANNEL whose ID equals the trimmed ID-REF
            // after whitespace normalisation, for example ID-REF " ch1 " matches ID="ch1".
            StringBld.Length = 0;
            StringBld.Append("/fx:FIBEX/fx:ELEMENTS/fx:CHANNELS/fx:CHANNEL[normalize-space(@ID) = '");
            StringBld.Append(BusChannel.Attributes["ID-REF"].InnerText.Trim());
            StringBld.Append("']");
            // An ID-REF containing an apostrophe would end the quoted literal early and give a
            // malformed XPath, so IDs are expected to be plain tokens.
            BusChannel = m_XmlRoot.SelectSingleNode(StringBld.ToString(), this.m_XmlNamespaceManager);

            if (BusChannel == null)// Pointer channel set but not found
            {
                // The reference exists but no CHANNEL in the ELEMENTS section carries that ID.
                m_SendMessage(MessageIDList.DM_ECUNetworkReader_FIBEX4_1_2Imp_PointerChannelNotFound, MessagePriority.Error, this);
                throw new InvalidDataException();
            }
            //to set the frame triggerings corresponding to this channel.
            listTriggering = BusChannel.SelectNodes("./fx:FRAME-TRIGGERINGS/fx:FRAME-TRIGGERING", this.m_XmlNamespaceManager);
            // Every frame triggering of this channel is stored under its trimmed ID;
            // Dictionary.Add throws ArgumentException if two triggerings share an ID or the
            // dictionary already holds one from an earlier call.
            foreach (XmlNode FrameTriggering in listTriggering)
            {
                FrameTriggeringDictionary.Add(FrameTriggering.Attributes["ID"].Value.Trim(), FrameTriggering);
            }
            // The channel element is created and connected to the cluster before its xsi:type is
            // checked, so the error message below can report channel.Id.
            channel = m_ECUNetworkData.CreateElement(BusChannel.Attributes["ID"].InnerText.Trim(), EElementType.Channel);

            //connect the cluster to the channel
            m_ECUNetworkData.ConnectElements(cluster.Id, channel.Id);

            //Check the consistancy of the channel node
            if (BusChannel.Attributes.GetNamedItem("type", "http://www.w3.org/2001/XMLSchema-instance") != null)
            {
                // The attribute is looked up by local name and the XMLSchema-instance namespace,
                // so any prefix bound to that namespace works; only the exact text
                // 'flexray:CHANNEL-TYPE' passes.
                if (BusChannel.Attributes.GetNamedItem("type", "http://www.w3.org/2001/XMLSchema-instance").InnerText.Trim() != "flexray:CHANNEL-TYPE")
                {
                    m_SendMessage(MessageIDList.DM_ECUNetworkReader_FIBEX4_1_2Imp_NotValideChannel, MessagePriority.Error, this, new object[] { channel.Id.ToString() });
                    throw new InvalidDataException();
                }
            }
            else
            {
                // A channel with no xsi:type attribute is rejected with the same message as a
                // wrong type.
                m_SendMessage(MessageIDList.DM_ECUNetworkReader_FIBEX4_1_2Imp_NotValideChannel, MessagePriority.Error, this, new object[] { channel.Id.ToString() });
                throw new InvalidDataException();
            }

            //explore the details of the channel and store them in a data manager's objects
            ExploreXmlCommonElementDetails(BusChannel.FirstChild, channel);

            // Takes the channel's last child as its name; Convert.ToChar needs exactly one
            // character, so "A" gives 'A' while "AB" or an empty text throws FormatException.
            channel.GetParameter("FlexRayChannelName").Value = Convert.ToChar(BusChannel.LastChild.InnerText.Trim(),formatProvider);
        }    
        
        /// <summary>
        /// Maps a FIBEX/ASAM base data type name, after trimming, to the internal enum. String,
        /// Unicode, bitfield and any unknown names all become ByteField, and only "OTHER" becomes
        /// Undefined. A null argument throws on Trim.
        /// </summary>
        private EDataTypes ConvertASAMtodSPACEDataType(string ASAMDataType)
        {
            switch (ASAMDataType.Trim())
            {
                case "A_UINT8":
                    return EDataTypes.UInt8;
                case "A_INT8":
                    return EDataTypes.SInt8;
                case "A_UINT16":
                    return EDataTypes.UInt16;
                case "A_INT16":
                    return EDataTypes.SInt16;
                case "A_UINT32":
                    return EDataTypes.UInt32;
                case "A_INT32":
                    return EDataTypes.SInt32;
                case "A_UINT64":
                    return EDataTypes.UInt64;
                case "A_INT64":
                    return EDataTypes.SInt64;
                case "A_FLOAT32":
                    return EDataTypes.Float;
                case "A_FLOAT64":
                    return EDataTypes.Double;
                case "A_ASCIISTRING":
                    return EDataTypes.AsciiString;
                case "A_UNICODE2STRING":
                    return EDataTypes.ByteField;
                case "A_BYTEFIELD":
                    return EDataTypes.ByteField;
                case "A_BITFIELD":
                    return EDataTypes.ByteField;
                case "OTHER":
                    return EDataTypes.Undefined;
                default:
                    return EDataTypes.ByteField;
            }
        }

        /// <summary>
        /// Maps a trimmed conversion-method category to the internal conversion type. TAB-NOINTP,
        /// FORMULA and any unknown category all become ScaleLinear, so callers cannot tell these
        /// apart from a real SCALE-LINEAR.
        /// </summary>
        private ECodedToPhysConversionType ConvertCompuMethod(string compuMethod)
        {
            switch (compuMethod.Trim())
            {
                case "IDENTICAL":
                    return ECodedToPhysConversionType.Identical;
                case "LINEAR":
                    return ECodedToPhysConversionType.Linear;
                case "SCALE-LINEAR":
                    return ECodedToPhysConversionType.ScaleLinear;
                case "TEXTTABLE":
                    return ECodedToPhysConversionType.TextTable;
                case "TAB-NOINTP":
                    return ECodedToPhysConversionType.ScaleLinear;
                case "FORMULA":
                    return ECodedToPhysConversionType.ScaleLinear;
                case "SCALE-LINEAR-TEXTTABLE":
                    return ECodedToPhysConversionType.ScaleLinearTextTable;
                default:
                    return ECodedToPhysConversionType.ScaleLinear;
            }
        }

        /// <summary>
        /// Reads a limit element's INTERVAL-TYPE attribute. A missing attribute counts as Closed,
        /// while an unknown value throws InvalidDataException without sending a message.
        /// </summary>
        private EIntervalType ConvertXmlLimitIntervalType(XmlNode Limit)
        {
            if (Limit.Attributes["INTERVAL-TYPE"] != null)
            {
                switch (Limit.Attributes["INTERVAL-TYPE"].Value.Trim())
                {
                    case "OPEN":
                        return EIntervalType.Open;
                    case "CLOSED":
                        return EIntervalType.Closed;
                    case "INFINITE":
                        return EIntervalType.Infinite;
                    default:
                        throw new InvalidDataException();
                }
            }
            else
                return EIntervalType.Closed;
        }

        /// <summary>
        /// Processes the children of one PHYS-CONSTRS or INTERNAL-CONSTRS node and writes the
        /// Physical* or Coded* parameters of the coding; for any other node name the value
        /// parameters are left alone. The two flags hold state across children, so only the first
        /// VALID range and the first NOT-VALID entry are taken, and repeats produce warnings.
        /// </summary>
        private void ExploreConstr(XmlNode constrs, IElementSuperUser coding, ECodedToPhysConversionType codedToPhysConversionType)
        {
            // Set once the first VALID range has been stored; a later VALID entry then clears that
            // range instead of overwriting it.
            bool flagScales = false;
            // Set by the first NOT-VALID entry, even one that is rejected, so any second NOT-VALID
            // entry is treated as a duplicate.
            bool flagFirstInvalideValue = false;
            foreach (XmlNode constr in constrs.ChildNodes)
            {
                // Children without a VALIDITY attribute are skipped, and VALIDITY values other
                // than VALID and NOT-VALID are ignored.
                if (constr.Attributes["VALIDITY"] != null)
                {
                    if (constr.Attributes["VALIDITY"].Value.Trim() == "NOT-VALID")
                    {
                        if (flagFirstInvalideValue)
                        {
                            // A second invalid-value entry makes the invalid value ambiguous:
                            // correctness is set false and the invalid value of this constraint
                            // kind is cleared, even if the first entry was accepted.
                            m_SendMessage(MessageIDList.DM_ECUNetworkReader_FIBEX4_1_2Imp_SeveralInvalidValueFound, MessagePriority.Warning, this, new object[] { coding.Id.ToString() });
                            coding.GetParameter("InvalidValueCorrectness").Value = false;
                            if (constrs.LocalName == "PHYS-CONSTRS")
                                coding.GetParameter("PhysInvalidValue").Value = null;
                            else if (constrs.LocalName == "INTERNAL-CONSTRS")
                                coding.GetParameter("CodedInvalidValue").Value = null;
                        }
                        else
                        {
                            flagFirstInvalideValue = true;
                            // A NOT-VALID entry with no limit children only warns;
                            // InvalidValueCorrectness and the stored value are left untouched.
                            if (constr.HasChildNodes == false)
                            {
                                m_SendMessage(MessageIDList.DM_ECUNetworkReader_FIBEX4_1_2Imp_MissingInvalideValue, MessagePriority.Warning, this, new object[] { coding.Id.ToString() });

                            }
                            else if (constr.FirstChild.LocalName == constr.LastChild.LocalName)
                            {
                                // Equal local names for the first and last child mean there is
                                // only one limit, or two of the same kind, so no lower/upper pair
                                // defines the value.
                                m_SendMessage(MessageIDList.DM_ECUNetworkReader_FIBEX4_1_2Imp_MissingInvalideValue, MessagePriority.Warning, this, new object[] { coding.Id.ToString() });
                                coding.GetParameter("InvalidValueCorrectness").Value = false;
                                if (constrs.LocalName == "PHYS-CONSTRS")
                                    coding.GetParameter("PhysInvalidValue").Value = null;
                                else if (constrs.LocalName == "INTERNAL-CONSTRS")
                                    coding.GetParameter("CodedInvalidValue").Value = null;

                            }
                            else if (constr.FirstChild.InnerText.Trim() != constr.LastChild.InnerText.Trim())
                            {
                                // An invalid value must be a single point, so lower and upper
                                // limit text must match after trimming; for example 255..255 is
                                // accepted and 254..255 is rejected.
                                m_SendMessage(MessageIDList.DM_ECUNetworkReader_FIBEX4_1_2Imp_TwoDifferentLimitsForInvalidValue, MessagePriority.Warning, this, new object[] { coding.Id.ToString() });
                                coding.GetParameter("InvalidValueCorrectness").Value = false;
                                if (constrs.LocalName == "PHYS-CONSTRS")
                                    coding.GetParameter("PhysInvalidValue").Value = null;
                                else if (constrs.LocalName == "INTERNAL-CONSTRS")
                                    coding.GetParameter("CodedInvalidValue").Value = null;
                            }
                            else
                            {
                                // The point value is stored as trimmed text, not parsed, in the
                                // parameter that matches the constraint kind.
                                if (constrs.LocalName == "PHYS-CONSTRS")
                                    coding.GetParameter("PhysInvalidValue").Value = constr.FirstChild.InnerText.Trim();
                                else if (constrs.LocalName == "INTERNAL-CONSTRS")
                                    coding.GetParameter("CodedInvalidValue").Value = constr.FirstChild.InnerText.Trim();
                                // Both limits must be Closed, which is also the result when
                                // INTERVAL-TYPE is absent; an OPEN or INFINITE limit means the
                                // point is not actually included.
                                if ((ConvertXmlLimitIntervalType(constr.FirstChild) != EIntervalType.Closed) || (ConvertXmlLimitIntervalType(constr.LastChild) != EIntervalType.Closed))
                                {
                                    m_SendMessage(MessageIDList.DM_ECUNetworkReader_FIBEX4_1_2Imp_OpenOrInfiniteLimitFoundForInvalidValue, MessagePriority.Warning, this, new object[] { coding.Id.ToString() });
                                    coding.GetParameter("InvalidValueCorrectness").Value = false;
                                    // Both the physical and the coded invalid values are cleared
                                    // here, whichever constraint kind is being read.
                                    coding.GetParameter("PhysInvalidValue").Value = null;
                                    coding.GetParameter("CodedInvalidValue").Value = null;
                                }
                                else
                                    coding.GetParameter("InvalidValueCorrectness").Value = true;
                            }
                        }
                    }
                    // This is checked separately, not as else, but the two VALIDITY values exclude
                    // each other, so a child takes at most one branch.
                    if (constr.Attributes["VALIDITY"].Value.Trim() == "VALID")
                    {
                        if (flagScales)
                        {
                            // A second VALID range clears the min and max already stored for this
                            // kind; their interval-type parameters keep the values from the first
                            // range.
                            m_SendMessage(MessageIDList.DM_ECUNetworkReader_FIBEX4_1_2Imp_SeveralValidityScales, MessagePriority.Warning, this, new object[] { coding.Id.ToString() });
                            if (constrs.LocalName == "PHYS-CONSTRS")
                            {
                                coding.GetParameter("PhysicalMaxValue").Value = null;
                                coding.GetParameter("PhysicalMinValue").Value = null;
                            }
                            else if (constrs.LocalName == "INTERNAL-CONSTRS")
                            {
                                coding.GetParameter("CodedMaxValue").Value = null;
                                coding.GetParameter("CodedMinValue").Value = null;
                            }
                        }
                        else
                        {
                            // The foreach casts each child to XmlElement, so a comment or text
                            // node inside the range throws InvalidCastException.
                            foreach (XmlElement aScale in constr.ChildNodes)
                            {
                                if (aScale.LocalName == "LOWER-LIMIT")
                                {
                                    if (constrs.LocalName == "PHYS-CONSTRS")
                                    {
                                        // Limits are stored as trimmed text together with their
                                        // interval type; for example LOWER-LIMIT "0" with no
                                        // INTERVAL-TYPE gives min "0" and Closed.
                                        coding.GetParameter("PhysicalMinValue").Value = aScale.InnerText.Trim();
                                        coding.GetParameter("PhysicalMinValueIntervalType").Value = ConvertXmlLimitIntervalType(aScale);
                                    }
                                    else if (constrs.LocalName == "INTERNAL-CONSTRS")
                                    {
                                        coding.GetParameter("CodedMinValue").Value = aScale.InnerText.Trim();
                                        coding.GetParameter("CodedMinValueIntervalType").Value = ConvertXmlLimitIntervalType(aScale);
                                    }

                                }
                                // Child elements named anything other than LOWER-LIMIT or
                                // UPPER-LIMIT are ignored, and a range may set only one of the two
                                // bounds.
                                if (aScale.LocalName == "UPPER-LIMIT")
                                {
                                    if (constrs.LocalName == "PHYS-CONSTRS")
                                    {
                                        coding.GetParameter("PhysicalMaxValue").Value = aScale.InnerText.Trim();
                                        coding.GetParameter("PhysicalMaxValueIntervalType").Value = ConvertXmlLimitIntervalType(aScale);
                                    }
                                    else if (constrs.LocalName == "INTERNAL-CONSTRS")
                                    {
                                        coding.GetParameter("CodedMaxValue").Value = aScale.InnerText.Trim();
                                        coding.GetParameter("CodedMaxValueIntervalType").Value = ConvertXmlLimitIntervalType(aScale);
                                    }
                                }
                            }
                            // Set after the whole first range has been read, whether or not it
                            // held any limit elements.
                            flagScales = true;

                        }
                    }
                }
            }
        }
        #endregion
    }
}
