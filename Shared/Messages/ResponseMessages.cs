using eIDSigner.Shared.Enums;

namespace eIDSigner.Shared.Messages;

// The messages that the service sends.

public class SignCertificatesRequestMessage : ProtocolMessage
{
    public bool IncludeIdentity { get; set; }
    public bool IncludeAddress { get; set; }
    public bool IncludePhoto { get; set; }
    public bool IncludeIntegrityData { get; set; }

    /// <summary>
    /// What the service uses the card holder's identity for; the service may leave it out.
    /// </summary>
    public string? IdentityUsageData { get; set; }
}

public class SignRequestMessage : ProtocolMessage
{
    public string? Description { get; set; }
    public string? DigestAlgo { get; set; }
    public byte[]? DigestValue { get; set; }
}

public class WaitForLockMessage : ProtocolMessage
{
    /// <summary>
    /// Seconds to wait.
    /// </summary>
    public int LockDuration { get; set; }

    /// <summary>
    /// The reason as the service sent it.
    /// </summary>
    public string? Reason { get; set; }

    /// <summary>
    /// Null when the reason is absent or unknown.
    /// </summary>
    public WaitReason? GetReason()
    {
        return Enum.TryParse(Reason, out WaitReason reason) && Enum.IsDefined(reason) ? reason : null;
    }
}

public class FinishedMessage : ProtocolMessage
{
    public ErrorCode ErrorCode { get; set; }
    public string? ErrorMessage { get; set; }

    public FinishedMessage()
    {
    }

    public FinishedMessage(ErrorCode errorCode)
    {
        ErrorCode = errorCode;
    }
}
