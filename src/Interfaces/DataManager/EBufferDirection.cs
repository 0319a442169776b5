// Written from its callers: the data manager's interface assembly is not in the repository.
namespace torneTec.FlexRayMM.DataManager.Interfaces
{
    /// <summary>
    /// The direction of a CC buffer.
    /// </summary>
    public enum EBufferDirection
    {
        /// <summary>
        /// A transmit buffer.
        /// </summary>
        Out,

        /// <summary>
        /// A receive buffer.
        /// </summary>
        In,

        /// <summary>
        /// The transmit buffer of an XCP runtime configured LPDU.
        /// </summary>
        OutSpecial
    }
}
