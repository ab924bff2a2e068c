namespace eIDSigner.Shared.Enums;

/// <summary>
/// The outcome of a session as the service reports it in a FinishedMessage.
/// </summary>
public enum ErrorCode
{
    none,
    securityError,
    certificateExpired,
    certificateRevoked,
    certificateNotTrusted,
    eidInvalidatedErrorCode,
    userCancelled,
    userCannotSignError,
    signingCancelled
}
