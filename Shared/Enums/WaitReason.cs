namespace eIDSigner.Shared.Enums;

/// <summary>
/// Why the service asks the client to wait. The default value is neither reason, so a missing
/// reason gives the plain wait message.
/// </summary>
public enum WaitReason
{
    pinBlocked = 1,
    cardLocked
}
