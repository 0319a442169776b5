namespace torneTec.FlexRayMM.DataManager.torneTecNodeManager
{
    /// <summary>
    /// Class containing information about FlexRay memory for microprocessor
    /// </summary>
    internal static class ERayMemory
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
        /// Nothing in this class assigns these fields after initialization, so each getter returns
        /// the value written here.
        /// </summary>
        private static int m_FlexRayMemorySize = 8192;
        private static int m_BuffersCount = 128;
        private static int m_FrameOverheadInMemory = 16;
        /// <summary>
        /// The payload limit is uint while the other limits are int, so comparing them needs a
        /// cast.
        /// </summary>
        private static uint m_MaxFramePayload = 254;
    }
}
