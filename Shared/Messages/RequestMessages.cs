/*
 * Declares the requests that the client sends to the service, each marked with the reply types
 * that may answer it. ProtocolStateMachine.CheckRequestMessage decides in which protocol state
 * each request may go out, and every list here includes FinishedMessage, so the service can end
 * the session after any request. Transport writes them as JSON under their runtime type name.
 */
using eIDSigner.Shared.Attributes;
using eIDSigner.Shared.Data;

namespace eIDSigner.Shared.Messages;

// The messages that the client sends, each with the replies that the service may give to it.

[ResponsesAllowed(typeof(SignCertificatesRequestMessage), typeof(SignRequestMessage), typeof(WaitForLockMessage), typeof(FinishedMessage))]
public class HelloMessage : ProtocolMessage
{
    public string? Language { get; set; }
}

/// <summary>
/// Unlike a hello, these card data can't be answered by another SignCertificatesRequestMessage.
/// </summary>
[ResponsesAllowed(typeof(SignRequestMessage), typeof(WaitForLockMessage), typeof(FinishedMessage))]
public class SignCertificatesDataMessage : ProtocolMessage
{
    public byte[]? SignCert { get; set; }
    public byte[]? CaCert { get; set; }
    public byte[]? RootCert { get; set; }
    public EidData? EidData { get; set; }

    public SignCertificatesDataMessage()
    {
    }

    /// <summary>
    /// Sets all four values, for a message that is sent filled in; the parameterless constructor
    /// gives an empty one.
    /// </summary>
    public SignCertificatesDataMessage(byte[] signCert, byte[] caCert, byte[] rootCert, EidData eidData)
    {
        SignCert = signCert;
        CaCert = caCert;
        RootCert = rootCert;
        EidData = eidData;
    }
}

[ResponsesAllowed(typeof(SignRequestMessage), typeof(WaitForLockMessage), typeof(FinishedMessage))]
public class SignatureDataMessage : ProtocolMessage
{
    public byte[]? Signature { get; set; }
    public byte[]? SignCert { get; set; }
    public byte[]? CaCert { get; set; }
    public byte[]? RootCert { get; set; }

    public SignatureDataMessage()
    {
    }

    public SignatureDataMessage(byte[] signature, byte[] signCert, byte[] caCert, byte[] rootCert)
    {
        Signature = signature;
        SignCert = signCert;
        CaCert = caCert;
        RootCert = rootCert;
    }
}

/// <summary>
/// Same reply list as HelloMessage, since after the wait the service may resume from the start.
/// </summary>
[ResponsesAllowed(typeof(SignCertificatesRequestMessage), typeof(SignRequestMessage), typeof(WaitForLockMessage), typeof(FinishedMessage))]
public class WaitForLockFinishedMessage : ProtocolMessage
{
}

/// <summary>
/// A cancelled step can only be answered by the end of the session.
/// </summary>
[ResponsesAllowed(typeof(FinishedMessage))]
public class SignCertificatesCancelledMessage : ProtocolMessage
{
}

[ResponsesAllowed(typeof(FinishedMessage))]
public class SignatureCancelledMessage : ProtocolMessage
{
}

[ResponsesAllowed(typeof(FinishedMessage))]
public class WaitForLockCancelledMessage : ProtocolMessage
{
}
