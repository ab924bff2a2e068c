namespace eIDSigner.Shared.Data;

/// <summary>
/// The card files sent to the service; a file that was not requested stays null.
/// </summary>
public class EidData
{
    public byte[]? IdentityFile { get; set; }
    public byte[]? IdentitySignFile { get; set; }
    public byte[]? AddressFile { get; set; }
    public byte[]? AddressSignFile { get; set; }
    public byte[]? PhotoFile { get; set; }
    public byte[]? NrnCertFile { get; set; }
    public byte[]? Atr { get; set; }
}
