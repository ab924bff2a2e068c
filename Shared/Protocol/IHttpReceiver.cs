namespace eIDSigner.Shared.Protocol;

/// <summary>
/// The HTTP response that the Unmarshaller reads a message from.
/// </summary>
public interface IHttpReceiver
{
    bool IsSecure();
    IEnumerable<string> GetHeaderNames();
    string? GetHeaderValue(string headerName);
    byte[] GetBody();
}
