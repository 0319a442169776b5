// Written from its callers: the data manager's interface assembly is not in the repository.
namespace torneTec.FlexRayMM.DataManager.Interfaces
{
    /// <summary>
    /// The content of a frame (FIBEX FRAME-TYPE) or of a buffer.
    /// </summary>
    public enum EFrameContentType
    {
        /// <summary>
        /// FRAME-TYPE APPLICATION.
        /// </summary>
        Application,

        /// <summary>
        /// FRAME-TYPE TPL (transport protocol).
        /// </summary>
        TPL,

        /// <summary>
        /// FRAME-TYPE NM (network management).
        /// </summary>
        NM,

        /// <summary>
        /// FRAME-TYPE XCP_PRE_CONFIGURED.
        /// </summary>
        CCP_PRE_CONFIGURED,

        /// <summary>
        /// FRAME-TYPE XCP_RUNTIME_CONFIGURED.
        /// </summary>
        CCP_RUNTIME_CONFIGURED,

        /// <summary>
        /// FRAME-TYPE SERVICE.
        /// </summary>
        Service,

        /// <summary>
        /// Any other FRAME-TYPE.
        /// </summary>
        Undefined,

        /// <summary>
        /// A buffer that carries a normal (not null) frame.
        /// </summary>
        Normal,

        /// <summary>
        /// A buffer that sends the collision avoidance symbol at start (the buffer default).
        /// </summary>
        CasStart,

        /// <summary>
        /// A null frame, always.
        /// </summary>
        NULLframeAlways,

        /// <summary>
        /// A null frame if it is a sync frame.
        /// </summary>
        NullFrameIfSync,

        /// <summary>
        /// A null frame if it is not a sync frame.
        /// </summary>
        NullFrameIfNoSync,

        /// <summary>
        /// A multiplexer frame.
        /// </summary>
        PDU,

        /// <summary>
        /// A container frame of several PDUs.
        /// </summary>
        Composite
    }
}
