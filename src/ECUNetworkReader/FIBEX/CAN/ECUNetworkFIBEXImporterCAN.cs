/*
 * Adds CAN support to a FIBEX import by subscribing to an importer's initialisation event, which
 * then builds the CAN topology, communication and processing-info parsers and a CAN model checker.
 * RegisterAt must be called first; until the event fires, the parser and checker fields stay null.
 */
using torneTec.FlexRayMM.MessageManager.Interfaces;
using DataManager.InternalDesign.ECUNetworkReader.InternalDesign.FIBEX.CAN;

namespace torneTec.FlexRayMM.DataManager.ECUNetworkReader.FIBEX.CAN
{
    class ECUNetworkFIBEXImporterCAN
    {
        #region Members

        protected SendMessage m_SendMessage;

        public FIBEXTopologyParserCAN m_FIBEXTopologyParserCAN;
        public FIBEXCommunicationParserCAN m_FIBEXCommunicationParserCAN;
        public FIBEXProcessingInfoParserCAN m_FIBEXProcessingInfoParserCAN;

        public DataModelCheckerCAN m_ModelCheckerCAN;

        #endregion Members

        #region Constructors

        public ECUNetworkFIBEXImporterCAN(SendMessage sendMessage)
        {
            m_SendMessage = sendMessage;
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Each call replaces the parsers and checker with new instances, so nothing from an
        /// earlier initialisation is kept.
        /// </summary>
        public void InitialiseCANParser(ParserInformation parserInfo, DataModelChecker commonChecker)
        {
            m_FIBEXCommunicationParserCAN = new FIBEXCommunicationParserCAN();
            m_FIBEXProcessingInfoParserCAN = new FIBEXProcessingInfoParserCAN();
            m_FIBEXTopologyParserCAN = new FIBEXTopologyParserCAN();

            // All three parsers are given the same parserInfo object.
            m_FIBEXTopologyParserCAN.SetParserInformation(parserInfo);
            m_FIBEXProcessingInfoParserCAN.SetParserInformation(parserInfo);
            m_FIBEXCommunicationParserCAN.SetParserInformation(parserInfo);

            m_ModelCheckerCAN = new DataModelCheckerCAN();
            m_ModelCheckerCAN.ECUNetworkData = parserInfo.ecuNetworkData;
            m_ModelCheckerCAN.FormatProvider = parserInfo.formatProvider;
            m_ModelCheckerCAN.SendMessage = parserInfo.sendMessage;

            // Done last so the checker is fully configured before it is handed to the common
            // checker.
            m_ModelCheckerCAN.RegisterAt(commonChecker);
        }

        public void RegisterAt(ECUNetworkFIBEXImporter importer)
        {
            // Calling this twice adds the handler twice, so initialisation would run twice per
            // event.
            importer.InitialiseParserEvent +=  new ECUNetworkFIBEXImporter.InitialiseParserDelegate(InitialiseCANParser);
        }

        #endregion Public Methods
    }
}
