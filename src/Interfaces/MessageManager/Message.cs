// Written from its callers: the message manager's interface assembly is not in the repository.
namespace torneTec.FlexRayMM.MessageManager.Interfaces
{
    /// <summary>
    /// Message ids under their older names, cast to <see cref="MessageIDList"/> by their callers;
    /// a label each, one member per name used.
    /// </summary>
    public enum Message
    {
        AttributeWithDefaultValue,
        BitLengthMissing,
        CompuMethodMissing,
        ContainerIPDUStructureInvalid,
        InvalidDataWarning3,
        InvalidDataWarning5,
        InvalidRefZero,
        LayoutDetailsMissing,
        MoreThanOneSubframeBitLengthFound,
        UnexpectedValueIgnored
    }
}
