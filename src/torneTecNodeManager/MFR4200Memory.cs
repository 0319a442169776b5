namespace torneTec.FlexRayMM.DataManager.torneTecNodeManager
{
    /// <summary>
    /// Class containing information about FlexRay memory for mfr4200
    /// </summary>
    internal static class MFR4200Memory
    {
        /// <summary>
        /// Gets number of buffers for FlexRay message allocation
        /// </summary>
        public static uint BuffersCount
        {
            get
            {
                return m_BuffersCount;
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
        /// Both limits are uint here, unlike the int buffer counts in ERayMemory and MFR4300Memory,
        /// so code mixing them must convert.
        /// </summary>
        private static uint m_BuffersCount = 59;
        private static uint m_MaxFramePayload = 32;
    }
}
