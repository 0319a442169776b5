/*
 * Models a cyclic frame timing in the ECU network. The constructor tags the element type and then
 * creates six double-valued parameters: a repeating time range and a starting time range, each
 * with a relative and an absolute tolerance. Each parameter is kept in its own field and also
 * added to the inherited parameter collection, and all of them share the element's message
 * delegate.
 */
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.InternalData {
    /// <summary>
    /// Represents a cyclic timing within the ecu network
    /// </summary>
    internal class ECUCyclicTiming : ECUFrameTiming {
        #region members
        /// <summary>
        /// Repeating range and its two tolerances, each created with a null initial value.
        /// </summary>
        private IParameter m_RepeatingTimeRange;
        private IParameter m_RepeatingTimeRangeToleranceRelative;
        private IParameter m_RepeatingTimeRangeToleranceAbsolute;
        /// <summary>
        /// Starting range with the same pair of relative and absolute tolerances.
        /// </summary>
        private IParameter m_StartingTimeRange;
        private IParameter m_StartingTimeRangeToleranceRelative;
        private IParameter m_StartingTimeRangeToleranceAbsolute;
        #endregion

        #region constructor
        /// <summary>
        /// .ctor of ECUCyclicTiming
        /// </summary>
        /// <param name="id">Identifier of the simulation root element</param>
        /// <param name="sendMessage">Delegate, provided by the message manager for sending messages</param>
        public ECUCyclicTiming(string id, SendMessage sendMessage) : base(id, sendMessage) {
            // Runs after the base constructor, so the cyclic timing type is the one the element
            // ends up with.
            m_Type = EElementType.ECUCyclicTiming;

            // Parameters are given the inherited m_SendMessage delegate, so each reports through
            // the same message channel as this element.
            CreateParameters();
        }
        #endregion

        #region public methods
        /// <summary>
        /// Creates all parameters this object can contain
        /// </summary>
        protected void CreateParameters() {
            // The collection is keyed by each parameter's Id, so every name added here must differ
            // from the others in this element.
            m_RepeatingTimeRange = new Parameter("RepeatingTimeRange", typeof(double), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_RepeatingTimeRange.Id, m_RepeatingTimeRange);

            m_RepeatingTimeRangeToleranceRelative = new Parameter("RepeatingTimeRangeToleranceRelative", typeof(double), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_RepeatingTimeRangeToleranceRelative.Id, m_RepeatingTimeRangeToleranceRelative);

            m_RepeatingTimeRangeToleranceAbsolute = new Parameter("RepeatingTimeRangeToleranceAbsolute", typeof(double), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_RepeatingTimeRangeToleranceAbsolute.Id, m_RepeatingTimeRangeToleranceAbsolute);

            // The starting range group mirrors the repeating group above.
            m_StartingTimeRange = new Parameter("StartingTimeRange", typeof(double), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_StartingTimeRange.Id, m_StartingTimeRange);

            m_StartingTimeRangeToleranceRelative = new Parameter("StartingTimeRangeToleranceRelative", typeof(double), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_StartingTimeRangeToleranceRelative.Id, m_StartingTimeRangeToleranceRelative);

            m_StartingTimeRangeToleranceAbsolute = new Parameter("StartingTimeRangeToleranceAbsolute", typeof(double), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_StartingTimeRangeToleranceAbsolute.Id, m_StartingTimeRangeToleranceAbsolute);
        }
        #endregion
    }
}
