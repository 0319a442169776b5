// Written from its callers: the data manager's interface assembly is not in the repository.
namespace torneTec.FlexRayMM.DataManager.Interfaces
{
    /// <summary>
    /// The transmission mode of a HIL frame or LPDU.
    /// </summary>
    public enum ETransmissionMode
    {
        /// <summary>
        /// Event triggered transmission (the default).
        /// </summary>
        Event
    }
}
