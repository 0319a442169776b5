using torneTec.FlexRayMM.DataManager.ECUNetworkReader.FIBEX;

namespace DataManager.InternalDesign.ECUNetworkReader.InternalDesign.FIBEX.CAN
{
    /// <summary>
    /// The default implementation for the FIBEX processing parser
    /// </summary>
    internal class FIBEXProcessingInfoParserCAN : SpecialisedFIBEXParser
    {
        /// <summary>
        /// No state to set up here, and RegisterEvents adds no handlers, so this parser contributes
        /// no events for CAN processing info.
        /// </summary>
        public FIBEXProcessingInfoParserCAN()
        {

        }

        /// <summary>
        /// Registers the default events.
        /// </summary>
        /// <param name="parserInfo">The parser info.</param>
        protected override void RegisterEvents(ParserInformation parserInfo)
        {
        }

    }
}
