/*
 * Session steps kept by IProtocolContext; a hello fits only unknown.
 */
namespace eIDSigner.Shared.Protocol;

public enum ProtocolState
{
    unknown,
    lockAwaited,
    waitForSignCertificates,
    waitForServerSignature
}
