// Written from its callers: the message manager's interface assembly is not in the repository.
namespace torneTec.FlexRayMM.MessageManager.Interfaces
{
    /// <summary>
    /// The priorities of the messages; a label each, one member per name used.
    /// </summary>
    public enum MessagePriority
    {
        Always,
        CRITICAL,
        Debug,
        ERROR,
        Error,
        Exception,
        Fatal,
        High,
        IMPORT_EXPORT_ERROR,
        INFO,
        Important,
        Log,
        Low,
        MP_Error,
        Minimal,
        Normal,
        Priority_Error,
        REQUIRED_USER_INFORMATION,
        SuperImportant,
        USER_INFORMATION,
        VeryImportant,
        WARNING,
        Warning,
        high
    }
}
