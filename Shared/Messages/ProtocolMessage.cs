namespace eIDSigner.Shared.Messages;

/// <summary>
/// Base of every message exchanged with the signing service.
/// </summary>
public abstract class ProtocolMessage
{
    public string? ClientName { get; set; }
    public string? ClientVersion { get; set; }

    /// <summary>
    /// The number of documents in the session, sent by the service in its reply to the hello.
    /// </summary>
    public int MultiSign { get; set; }
    public bool ShowMultiSignWarning { get; set; }
}
