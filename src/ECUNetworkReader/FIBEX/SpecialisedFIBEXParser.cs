/*
 * Abstract parser base that ties event registration to setup: setting parser information runs the
 * base handling first, then the subclass's own registration.
 */
namespace torneTec.FlexRayMM.DataManager.ECUNetworkReader.FIBEX
{
    internal abstract class SpecialisedFIBEXParser : FIBEXParser
    {
        public SpecialisedFIBEXParser()
            : base ()
        {
        }

        public override void SetParserInformation(ParserInformation parserInformation)
        {
            base.SetParserInformation(parserInformation);
            this.RegisterEvents(parserInformation);
        }

        /// <summary>
        /// Subclasses attach their handlers here, using the same information that
        /// SetParserInformation has just passed to the base.
        /// </summary>
        protected abstract void RegisterEvents(ParserInformation parserInformation);
    }
}
