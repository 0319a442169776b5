/*
 * Imports a FIBEX 2.x file into the ECU network data model. ReadECUNetwork first checks that the
 * file exists and loads it without resolving external resources. It then removes XML comments,
 * records file metadata on the root element, rejects unsupported nested multiplexers and builds
 * the ID lookup tables. Next, InitialiseParser creates the shared topology, communication and
 * processing-info parsers and raises InitialiseParserEvent, so protocol-specific importers
 * registered through RegisterAt can add their own parsers and checkers. Finally the topology
 * parser walks project and bus, the model checker fills in and checks parameters, and LPDUs are
 * created. Each fatal condition sends a message and throws InvalidDataException.
 */
using System;
using torneTec.FlexRayMM.DataManager.InternalData;
using System.Xml;
using System.Globalization;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using System.IO;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;

namespace torneTec.FlexRayMM.DataManager.ECUNetworkReader.FIBEX
{
    internal class ECUNetworkFIBEXImporter : ECUNetworkFileReaderWorker
    {
        /// <summary>
        /// Handlers receive the same ParserInformation as the common parsers, plus the common
        /// DataModelChecker so they can attach their own checker to it.
        /// </summary>
        internal delegate void InitialiseParserDelegate(ParserInformation parserInfo, DataModelChecker commonChecker);
        /// <summary>
        /// Raised without a null check in InitialiseParser, so at least one handler must be
        /// registered before ReadECUNetwork is called. The creator registers a FlexRay or CAN
        /// handler for every importer of this class it builds.
        /// </summary>
        internal event InitialiseParserDelegate InitialiseParserEvent;


        System.Xml.XmlElement m_XmlRoot;
        System.Xml.XmlNamespaceManager m_XmlNamespaceManager;
        System.Xml.XmlDocument m_FibexDoc;
        IDataStructureSuperUser m_ECUNetworkData;

        DictionaryManager m_DictionaryManager;

        /// <summary>
        /// Fixed to en-US so numbers in the file are parsed the same way regardless of the
        /// machine's culture.
        /// </summary>
        public IFormatProvider m_FormatProvider;

        FIBEXTopologyParser m_FIBEXTopologyParser;
        FIBEXCommunicationParser m_FIBEXCommunicationParser;
        FIBEXProcessingInfoParser m_FIBEXProcessingInfoParser;
        ImportFilter m_ImportFilter;
        DataModelChecker m_ModelChecker; 

        public ECUNetworkFIBEXImporter(SendMessage sendMessage)
            : base(sendMessage)
        {
            m_FibexDoc = new System.Xml.XmlDocument();
            // With no resolver, external DTDs and entities referenced by the file are not fetched
            // while loading.
            m_FibexDoc.XmlResolver = null;
            m_DictionaryManager = new DictionaryManager();
            m_ModelChecker = new DataModelChecker();
            m_FormatProvider = CultureInfo.GetCultureInfo("en-US");
        }

        /// <summary>
        /// Reads the ECU network without a filter of the reader: the default filter (FlexRay)
        /// </summary>
        public override void ReadECUNetwork(string inputFileName, IDataStructureSuperUser ECUNetworkData)
        {
            ReadECUNetwork(inputFileName, ECUNetworkData, new ImportFilter());
        }

        /// <summary>
        /// The steps must run in this order. CheckInputFile and FillDictionaries need m_XmlRoot and
        /// the namespace manager. The parsers need the filled dictionaries and the stored data and
        /// filter. The model checker runs only after the topology has been explored.
        /// </summary>
        public override void ReadECUNetwork(string inputFileName, IDataStructureSuperUser ECUNetworkData, ImportFilter importFilter)
        {
            //check if file exists
            if (!System.IO.File.Exists(inputFileName))
            {
                m_SendMessage(MessageIDList.ID408_F, MessagePriority.high, this);
                throw new InvalidDataException();
            }

            //Load FIBEX File
            try
            {
                // A malformed file surfaces as XmlException. It is reported as ID410_F and
                // rethrown as InvalidDataException.
                m_FibexDoc.Load(inputFileName);
            }
            catch (XmlException)
            {
                m_SendMessage(MessageIDList.ID410_F, MessagePriority.high, this);
                throw new InvalidDataException();
            }

            //Create Namespace Manager
            m_XmlNamespaceManager = new System.Xml.XmlNamespaceManager(m_FibexDoc.NameTable);
            m_XmlNamespaceManager.AddNamespace("fx", "http://www.asam.net/xml/fbx");
            m_XmlNamespaceManager.AddNamespace("flexray", "http://www.asam.net/xml/fbx/flexray");
            m_XmlNamespaceManager.AddNamespace("ho", "http://www.asam.net/xml");
            m_XmlNamespaceManager.AddNamespace("xsi", "http://www.w3.org/2001/XMLSchema-instance");

            //remove comments from XmlDocument
            //this makes it easier to parse the file later
            XmlNodeList commentCol = m_FibexDoc.SelectNodes("//comment()", m_XmlNamespaceManager);
            foreach (XmlNode comment in commentCol)
            {
                comment.ParentNode.RemoveChild(comment);
            }
            m_XmlRoot = m_FibexDoc.DocumentElement;

            m_ECUNetworkData = ECUNetworkData;
            m_ImportFilter = importFilter;

            m_ECUNetworkData.GetRootElement().GetParameter("ECUNetworkFileName").Value = inputFileName;
            m_ECUNetworkData.GetRootElement().GetParameter("ECUNetworkFileFormat").Value = "FIBEX";
            // The version is read from the VERSION attribute of the document's last child node.
            m_ECUNetworkData.GetRootElement().GetParameter("ECUNetworkFileVersion").Value = m_FibexDoc.LastChild.Attributes["VERSION"].Value.Trim();
            m_ECUNetworkData.GetRootElement().GetParameter("ECUNetworkFileTime").Value = System.IO.File.GetLastWriteTime(inputFileName);

            CheckInputFile(inputFileName);

            //create lookup tables
            try
            {
                // A repeated ID within one element kind makes Dictionary.Add throw
                // ArgumentException, which is reported like a malformed file.
                m_DictionaryManager.FillDictionaries(m_XmlRoot, m_XmlNamespaceManager);
            }
            catch (ArgumentException)
            {
                m_SendMessage(MessageIDList.ID410_F, MessagePriority.high, this);
                throw new InvalidDataException();
            }

            InitialiseParser();

            m_FIBEXTopologyParser.ExploreProject();
            // ExploreProject runs before ExploreBus.
            m_FIBEXTopologyParser.ExploreBus();

            m_ModelChecker.FormatProvider = m_FormatProvider;
            m_ModelChecker.ECUNetworkData = m_ECUNetworkData;
            m_ModelChecker.SendMessage = m_SendMessage;
            m_ModelChecker.ImportFilter = m_ImportFilter;
            // The checker receives its inputs through properties just above. They must be set
            // before CalculateMissingParameter and PostChecking, which run in that order.
            m_ModelChecker.CalculateMissingParameter();
            m_ModelChecker.PostChecking();

            // the LPDUs of the FlexRay frames, which the node configuration works on (as after a FIBEX 1.2 import)
            LPDUsCreator.CreateLPDUs(m_ECUNetworkData);

        }

        /// <summary>
        /// All three parsers receive one ParserInformation that holds references to each other, so
        /// each parser can call the others. The object is complete before any SetParserInformation
        /// call.
        /// </summary>
        void InitialiseParser()
        {
            ParserInformation parserInfo = new ParserInformation();
            parserInfo.formatProvider = m_FormatProvider;
            parserInfo.sendMessage = m_SendMessage;
            parserInfo.dictionaryManager = m_DictionaryManager;
            parserInfo.ecuNetworkData = m_ECUNetworkData;
            parserInfo.xmlNamespaceManager = m_XmlNamespaceManager;
            parserInfo.xmlRoot = m_XmlRoot;
            parserInfo.importFilter = m_ImportFilter;

            m_FIBEXTopologyParser = new FIBEXTopologyParser();

            m_FIBEXCommunicationParser = new FIBEXCommunicationParser();

            m_FIBEXProcessingInfoParser = new FIBEXProcessingInfoParser();

            parserInfo.m_FIBEXCommunicationParser = m_FIBEXCommunicationParser;
            parserInfo.m_FIBEXProcessingInfoParser = m_FIBEXProcessingInfoParser;
            parserInfo.m_FIBEXTopologyParser = m_FIBEXTopologyParser;

            m_FIBEXTopologyParser.SetParserInformation(parserInfo);
            m_FIBEXCommunicationParser.SetParserInformation(parserInfo);
            m_FIBEXProcessingInfoParser.SetParserInformation(parserInfo);

            // Handlers run after the common parsers are configured, so protocol-specific parsers
            // get the same fully populated ParserInformation.
            InitialiseParserEvent(parserInfo, m_ModelChecker);
        }

        protected override void CheckInputFile(string inputFileName)
        {
            // Finds MULTIPLEXERS nested inside a multiplexed sub-frame, a structure this importer
            // rejects outright.
            XmlNodeList commentCol = m_XmlRoot.SelectNodes("/fx:FIBEX/fx:ELEMENTS/fx:FRAMES/fx:FRAME/fx:MULTIPLEXERS/fx:MULTIPLEXER/fx:DATA/fx:SUB-FRAMES/fx:SUB-FRAME/fx:MULTIPLEXERS", m_XmlNamespaceManager);

            if (commentCol.Count > 0)
            {
                // Six ParentNode steps climb from the nested MULTIPLEXERS through SUB-FRAME,
                // SUB-FRAMES, DATA, MULTIPLEXER and MULTIPLEXERS to the owning FRAME. Only the
                // first offending frame's ID is reported.
                XmlNode frameNode = commentCol[0].ParentNode.ParentNode.ParentNode.ParentNode.ParentNode.ParentNode;
                string frameId = frameNode.Attributes["ID"].Value.Trim();
                m_SendMessage(MessageIDList.ID875_E, MessagePriority.high, this, frameId);
                throw new InvalidDataException();
            }
        }

        protected override void CalculateMissingParameter()
        {
            m_ModelChecker.CalculateMissingParameter();
        }

    }


}
