// Written from its callers: the data manager's interface assembly is not in the repository.
namespace torneTec.FlexRayMM.DataManager.Interfaces
{
    /// <summary>
    /// The bit counting policy of a cluster (FIBEX BIT-COUNTING-POLICY).
    /// </summary>
    public enum EBitCountingPolicyType
    {
        /// <summary>
        /// No policy given (the cluster default).
        /// </summary>
        AUTOSAR,

        /// <summary>
        /// MONOTONE.
        /// </summary>
        Monotone,

        /// <summary>
        /// SAWTOOTH.
        /// </summary>
        Strobed
    }
}
