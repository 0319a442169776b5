// Written from its callers: the data manager's interface assembly is not in the repository.
namespace torneTec.FlexRayMM.DataManager.Interfaces
{
    /// <summary>
    /// The transmission mode of a CC buffer.
    /// </summary>
    public enum EBufferTransmissionMode
    {
        /// <summary>
        /// Normal (continuous) transmission.
        /// </summary>
        NormalTransmission,

        /// <summary>
        /// Single shot transmission.
        /// </summary>
        SingleShotData
    }
}
