// Written from its callers: the message manager's interface assembly is not in the repository.
namespace torneTec.FlexRayMM.MessageManager.Interfaces
{
    /// <summary>
    /// Hands a message to the message manager.
    /// </summary>
    /// <param name="messageId">The id of the message.</param>
    /// <param name="priority">The priority of the message.</param>
    /// <param name="sender">The object that sends the message.</param>
    /// <param name="arguments">The values that fill the message text.</param>
    public delegate void SendMessage(MessageIDList messageId, MessagePriority priority, object sender, params object[] arguments);
}
