// Written from its callers: the data manager's interface assembly is not in the repository.
namespace torneTec.FlexRayMM.DataManager.Interfaces
{
    /// <summary>
    /// The direction of a frame as seen from a communication task.
    /// </summary>
    public enum EFrameDirection
    {
        /// <summary>
        /// Received.
        /// </summary>
        RX,

        /// <summary>
        /// Transmitted.
        /// </summary>
        TX,

        /// <summary>
        /// Transmitted and received.
        /// </summary>
        TXRX
    }
}
