// Written from its callers: the data manager's interface assembly is not in the repository.
namespace torneTec.FlexRayMM.DataManager.Interfaces
{
    /// <summary>
    /// The bus protocol of a network.
    /// </summary>
    public enum EProtocolType
    {
        /// <summary>
        /// FlexRay.
        /// </summary>
        FlexRay,

        /// <summary>
        /// CAN.
        /// </summary>
        CAN
    }
}
