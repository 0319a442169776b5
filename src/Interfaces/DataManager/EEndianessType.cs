// Written from its callers: the data manager's interface assembly is not in the repository.
namespace torneTec.FlexRayMM.DataManager.Interfaces
{
    /// <summary>
    /// The byte order of a signal (FIBEX IS-HIGH-LOW-BYTE-ORDER).
    /// </summary>
    public enum EEndianessType
    {
        /// <summary>
        /// High byte first (big endian, Motorola).
        /// </summary>
        Big,

        /// <summary>
        /// Low byte first (little endian, Intel).
        /// </summary>
        Little
    }
}
