namespace eIDSigner.Shared.Protocol;

/// <summary>
/// Holds the protocol state of the session.
/// </summary>
public interface IProtocolContext
{
    ProtocolState GetProtocolState();
    void SetProtocolState(ProtocolState protocolState);
    void RemoveProtocolState();
}
