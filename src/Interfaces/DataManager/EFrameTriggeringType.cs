// Written from its callers: the data manager's interface assembly is not in the repository.
namespace torneTec.FlexRayMM.DataManager.Interfaces
{
    /// <summary>
    /// How a frame is triggered (timing kind), as the importers determine it.
    /// </summary>
    public enum EFrameTriggeringType
    {
        /// <summary>
        /// A frame in the static segment.
        /// </summary>
        Static,

        /// <summary>
        /// A dynamic-segment frame with no further timing.
        /// </summary>
        Periodic,

        /// <summary>
        /// A frame with no timing of its own yet (the FIBEX 2.0 parser's start value).
        /// </summary>
        Cyclic,

        /// <summary>
        /// A non-static frame with a cyclic timing.
        /// </summary>
        Predefined,

        /// <summary>
        /// A frame with a cyclic and an event-controlled timing.
        /// </summary>
        EventPredefined,

        /// <summary>
        /// A frame with an event-controlled or request-controlled timing only.
        /// </summary>
        Spontaneous,

        /// <summary>
        /// The triggering could not be determined.
        /// </summary>
        Undefined,

        /// <summary>
        /// A signal triggered dynamically (input of the missing-type calculation).
        /// </summary>
        DynamicTriggered,

        /// <summary>
        /// A signal triggered cyclically (input of the missing-type calculation).
        /// </summary>
        CyclicMultipleTriggered,

        /// <summary>
        /// A signal triggered cyclically and dynamically (input of the missing-type calculation).
        /// </summary>
        Cyclic_and_Dynamic_Multiple_Triggered,

        /// <summary>
        /// Result of the missing-type calculation: pull triggered.
        /// </summary>
        Pull_Triggered,

        /// <summary>
        /// Result of the missing-type calculation: push and pull triggered.
        /// </summary>
        Push_Pull_Triggered,

        /// <summary>
        /// Result of the missing-type calculation: dynamic, not yet decided.
        /// </summary>
        Undefined_Dynamic
    }
}
