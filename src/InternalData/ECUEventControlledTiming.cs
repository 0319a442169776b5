using torneTec.FlexRayMM.DataManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.InternalData {
    /// <summary>
    /// Represents a event controlled timing within the ecu network
    /// </summary>
    internal class ECUEventControlledTiming : ECUFrameTiming {
        #region members
        /// <summary>
        /// A debounce time range with its relative and absolute tolerance. All three start unset
        /// (null).
        /// </summary>
        private IParameter m_DebounceTimeRange;
        private IParameter m_DebounceTimeRangeToleranceRelative;
        private IParameter m_DebounceTimeRangeToleranceAbsolute;
        #endregion

        #region constructor
        /// <summary>
        /// .ctor of ECUEventControlledTiming
        /// </summary>
        /// <param name="id">Identifier of the simulation root element</param>
        /// <param name="sendMessage">Delegate, provided by the message manager for sending messages</param>
        public ECUEventControlledTiming(string id, MessageManager.Interfaces.SendMessage sendMessage) : base(id, sendMessage) {
            m_Type = EElementType.ECUEventControlledTiming;

            // This runs after the ECUFrameTiming constructor, so these parameters go into the
            // collection the base already uses. Names must not clash with parameters the base
            // registers.
            CreateParameters();
        }
        #endregion

        #region public methods
        /// <summary>
        /// Creates all parameters this object can contain
        /// </summary>
        protected void CreateParameters() {
            m_DebounceTimeRange = new Parameter("DebounceTimeRange", typeof(double), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_DebounceTimeRange.Id, m_DebounceTimeRange);

            m_DebounceTimeRangeToleranceRelative = new Parameter("DebounceTimeRangeToleranceRelative", typeof(double), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_DebounceTimeRangeToleranceRelative.Id, m_DebounceTimeRangeToleranceRelative);

            m_DebounceTimeRangeToleranceAbsolute = new Parameter("DebounceTimeRangeToleranceAbsolute", typeof(double), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_DebounceTimeRangeToleranceAbsolute.Id, m_DebounceTimeRangeToleranceAbsolute);
        }
        #endregion
    }      
}
