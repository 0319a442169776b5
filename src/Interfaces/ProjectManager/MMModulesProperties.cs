// Written from its callers: the project manager's interface assembly is not in the repository.
namespace torneTec.FlexRayMM.ProjectManager.Interfaces
{
    /// <summary>
    /// The names of the element parameters that the hardware modules read (the names the element classes create).
    /// </summary>
    public static class MMModulesProperties
    {
        /// <summary>
        /// The parameters of an LPDU.
        /// </summary>
        public static class ECULPDUPartConstants
        {
            public const string SlotId = "SlotId";
        }

        /// <summary>
        /// The parameters of a CC buffer that the E-Ray memory reads.
        /// </summary>
        public static class ERayBufferConstants
        {
            public const string PayloadLength = "PayloadLength";
        }

        /// <summary>
        /// The parameters of a CC buffer.
        /// </summary>
        public static class RuntimeBufferConstants
        {
            public const string BufferNumber = "BufferNumber";

            public const string BufferDirection = "BufferDirection";
        }

        /// <summary>
        /// The parameters of a HIL frame.
        /// </summary>
        public static class FlexRayFrameConstants
        {
            public const string FlexRayKeyFrameType = "FlexRayKeyFrameType";
        }
    }
}
