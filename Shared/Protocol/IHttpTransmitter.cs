namespace eIDSigner.Shared.Protocol;

/// <summary>
/// The outgoing HTTP request that Transport writes a message into.
/// </summary>
public interface IHttpTransmitter
{
    bool IsSecure();
    void AddHeader(string headerName, string headerValue);
    void SetBody(byte[] bodyValue, string contentType);
}
