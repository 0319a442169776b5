// Written from its callers: the data manager's interface assembly is not in the repository.
namespace torneTec.FlexRayMM.DataManager.Interfaces
{
    /// <summary>
    /// The kinds of communication task.
    /// </summary>
    public enum ECommunciationTaskType
    {
        /// <summary>
        /// A communication task created by the user.
        /// </summary>
        STANDARD,

        /// <summary>
        /// No communication task.
        /// </summary>
        NOT_APPLICABLE,

        /// <summary>
        /// The wizard's task that delivers (transmits) the static frames.
        /// </summary>
        StaticDeliver,

        /// <summary>
        /// The wizard's task that fetches (receives) the static frames.
        /// </summary>
        StaticFetch,

        /// <summary>
        /// The wizard's task that delivers (transmits) the dynamic frames.
        /// </summary>
        DynamicDeliver,

        /// <summary>
        /// The wizard's task that fetches (receives) the dynamic frames.
        /// </summary>
        DynamicFetch,

        /// <summary>
        /// The entry or exit code section of an application task (it handles static frames, as its task does).
        /// </summary>
        Time,

        /// <summary>
        /// The XCP transmit task.
        /// </summary>
        XCPTransmit,

        /// <summary>
        /// The XCP schedule start task.
        /// </summary>
        InitSchedule
    }
}
