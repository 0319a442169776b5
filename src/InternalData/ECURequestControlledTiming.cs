using torneTec.FlexRayMM.DataManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.InternalData {
    /// <summary>
    /// Represents a request controlled timing within the ecu network
    /// </summary>
    internal class ECURequestControlledTiming : ECUFrameTiming {
        #region members
        private IParameter m_ResponseTimeRange;
        private IParameter m_ResponseTimeRangeToleranceRelative;
        private IParameter m_ResponseTimeRangeToleranceAbsolute;
        #endregion

        #region constructor
        /// <summary>
        /// .ctor of ECURequestControlledTiming
        /// </summary>
        /// <param name="id">Identifier of the simulation root element</param>
        /// <param name="sendMessage">Delegate, provided by the message manager for sending messages</param>
        public ECURequestControlledTiming(string id, MessageManager.Interfaces.SendMessage sendMessage) : base(id, sendMessage) {
            // Set after the base constructor has run, so this type replaces whatever the base
            // chain assigned.
            m_Type = EElementType.ECURequestControlledTiming;

            // This CreateParameters hides the base method rather than overriding it, so the base
            // constructor never reaches it. It is called here, once m_ParametersCollection exists.
            CreateParameters();
        }
        #endregion

        #region public methods
        /// <summary>
        /// Creates all parameters this object can contain
        /// </summary>
        protected void CreateParameters() {
            // The three timing values start as null doubles. Each Id must be new to the
            // collection, because IDictionary.Add throws on a duplicate key.
            m_ResponseTimeRange = new Parameter("ResponseTimeRange", typeof(double), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_ResponseTimeRange.Id, m_ResponseTimeRange);

            m_ResponseTimeRangeToleranceRelative = new Parameter("ResponseTimeRangeToleranceRelative", typeof(double), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_ResponseTimeRangeToleranceRelative.Id, m_ResponseTimeRangeToleranceRelative);

            m_ResponseTimeRangeToleranceAbsolute = new Parameter("ResponseTimeRangeToleranceAbsolute", typeof(double), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_ResponseTimeRangeToleranceAbsolute.Id, m_ResponseTimeRangeToleranceAbsolute);
        }
        #endregion
    }
}
