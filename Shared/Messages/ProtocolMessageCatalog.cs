namespace eIDSigner.Shared.Messages;

/// <summary>
/// The message types that the Unmarshaller may build, by type name.
/// </summary>
public class ProtocolMessageCatalog
{
    private readonly Dictionary<string, Type> _types = new Type[]
    {
        typeof(SignCertificatesRequestMessage),
        typeof(SignRequestMessage),
        typeof(WaitForLockMessage),
        typeof(FinishedMessage),
    }.ToDictionary(type => type.Name);

    /// <summary>
    /// Returns null for a name that the catalog does not hold.
    /// </summary>
    public Type? Find(string name)
    {
        return _types.GetValueOrDefault(name);
    }
}
