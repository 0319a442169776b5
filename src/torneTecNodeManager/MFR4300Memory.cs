namespace torneTec.FlexRayMM.DataManager.torneTecNodeManager
{
    /// <summary>
    /// Class containing information about FlexRay memory for mfr4300
    /// </summary>
    internal static class MFR4300Memory
    {
        /// <summary>
        /// Gets size of FlexRay memory for microprocessor
        /// </summary>
        public static int FlexRayMemorySize
        {
            get
            {
                return m_FlexRayMemorySize;
            }
        }

        /// <summary>
        /// Gets number of buffers for FlexRay message allocation
        /// </summary>
        public static int BuffersCount
        {
            get
            {
                return m_BuffersCount;
            }
        }

        /// <summary>
        /// Gets number of buffers for FlexRay message allocation
        /// </summary>
        public static int FPGAv11BuffersCount
        {
            // This count is separate from BuffersCount and PFR4310BuffersCount despite the shared
            // summary, and the three differ (120, 64, 128), so the caller must pick the one that
            // applies.
            get
            {
                return m_FPGAv11BuffersCount;
            }
        }

        /// <summary>
        /// Gets number of buffers for FlexRay message allocation
        /// </summary>
        public static int PFR4310BuffersCount
        {
            get
            {
                return m_PFR4310BuffersCount;
            }
        }

        /// <summary>
        /// Gets memory overhead needed for one buffer
        /// </summary>
        public static int FrameOverheadInMemory
        {
            get
            {
                return m_FrameOverheadInMemory;
            }
        }

        /// <summary>
        /// Gets maximal size of payload which can be transmit in FlexRay frame
        /// </summary>
        public static uint MaxFramePayload
        {
            get
            {
                return m_MaxFramePayload;
            }
        }

        /// <summary>
        /// Memory size, overhead and the three counts are int, but the payload limit is uint;
        /// nothing here assigns these fields after initialization.
        /// </summary>
        private static int m_FlexRayMemorySize = 6144;
        private static int m_BuffersCount = 120;
        private static int m_PFR4310BuffersCount = 128;
        private static int m_FPGAv11BuffersCount = 64;
        private static int m_FrameOverheadInMemory = 10;
        private static uint m_MaxFramePayload = 254;
    }
}
