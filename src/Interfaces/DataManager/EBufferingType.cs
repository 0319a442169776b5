// Written from its callers: the data manager's interface assembly is not in the repository.
namespace torneTec.FlexRayMM.DataManager.Interfaces
{
    /// <summary>
    /// The buffering of a CC buffer.
    /// </summary>
    public enum EBufferingType
    {
        /// <summary>
        /// Single buffered.
        /// </summary>
        Single,

        /// <summary>
        /// Dynamically buffered.
        /// </summary>
        Dynamic
    }
}
