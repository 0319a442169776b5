/*
 * Adds FlexRay-specific parsing to a common ECUNetworkFIBEXImporter. RegisterAt subscribes
 * InitialiseParser to the importer's InitialiseParserEvent. When the importer raises that event
 * during ReadECUNetwork, InitialiseParser builds the FlexRay topology, processing-info and
 * communication parsers on the same ParserInformation as the common parsers. It also attaches a
 * FlexRay model checker to the common DataModelChecker.
 */
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using DataManager.InternalDesign.ECUNetworkReader.InternalDesign.FIBEX.FlexRay;

namespace torneTec.FlexRayMM.DataManager.ECUNetworkReader.FIBEX.FlexRay
{
    internal class ECUNetworkFIBEXImporterFlexRay
    {

        protected SendMessage m_SendMessage;

        FIBEXTopologyParserFlexRay m_FIBEXTopologyParserFlexRay;
        FIBEXCommunicationParserFlexRay m_FIBEXCommunicationParserFlexRay;
        FIBEXProcessingInfoParserFlexRay m_FIBEXProcessingInfoParserFlexRay;
        DataModelCheckerFlexRay m_ModelCheckerFlexRay;

        public ECUNetworkFIBEXImporterFlexRay(SendMessage sendMessage)
        {
            m_SendMessage = sendMessage;
        }

        /// <summary>
        /// Runs once per import, after the common parsers are configured. The FlexRay checker gets
        /// its data, format provider and message sink before registering, so it is ready when the
        /// common checker runs.
        /// </summary>
        public void InitialiseParser(ParserInformation parserInfo, DataModelChecker commonChecker)
        {
            m_FIBEXCommunicationParserFlexRay = new FIBEXCommunicationParserFlexRay();
            m_FIBEXProcessingInfoParserFlexRay = new FIBEXProcessingInfoParserFlexRay();
            m_FIBEXTopologyParserFlexRay = new FIBEXTopologyParserFlexRay();

            m_FIBEXTopologyParserFlexRay.SetParserInformation(parserInfo);
            m_FIBEXProcessingInfoParserFlexRay.SetParserInformation(parserInfo);
            m_FIBEXCommunicationParserFlexRay.SetParserInformation(parserInfo);

            m_ModelCheckerFlexRay = new DataModelCheckerFlexRay();
            m_ModelCheckerFlexRay.ECUNetworkData = parserInfo.ecuNetworkData;
            m_ModelCheckerFlexRay.FormatProvider = parserInfo.formatProvider;
            m_ModelCheckerFlexRay.SendMessage = parserInfo.sendMessage;
            m_ModelCheckerFlexRay.RegisterAt(commonChecker);

        }

        public void RegisterAt(ECUNetworkFIBEXImporter importer)
        {
            importer.InitialiseParserEvent += new ECUNetworkFIBEXImporter.InitialiseParserDelegate(InitialiseParser);
        }
    }
}
