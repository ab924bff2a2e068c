/*
 * Keeps a signing session in order through the IProtocolContext it shares with its caller. Before
 * a request goes out, CheckRequestMessage compares the one state that request needs with the
 * stored state. When a reply comes in, CheckResponseMessage stores the state that reply leads to.
 * The calls must therefore alternate, request then reply, for each check to see the state the last
 * reply left.
 */
using eIDSigner.Shared.Messages;

namespace eIDSigner.Shared.Protocol;

/// <summary>
/// Moves the protocol state on each reply and refuses a request sent in the wrong state.
/// </summary>
public class ProtocolStateMachine(IProtocolContext context)
{
    public void CheckRequestMessage(ProtocolMessage message)
    {
        // For example, SignatureCancelledMessage needs waitForServerSignature, which only an
        // earlier SignRequestMessage sets.
        ProtocolState allowedState = message switch
        {
            HelloMessage => ProtocolState.unknown,
            SignCertificatesDataMessage or SignCertificatesCancelledMessage => ProtocolState.waitForSignCertificates,
            SignatureDataMessage or SignatureCancelledMessage => ProtocolState.waitForServerSignature,
            WaitForLockFinishedMessage or WaitForLockCancelledMessage => ProtocolState.lockAwaited,
            _ => throw new InvalidOperationException("Unknown request message: " + message.GetType().Name),
        };

        ProtocolState state = context.GetProtocolState();
        // The check writes nothing, so a refused request leaves the stored state as it was.
        if (state != allowedState)
            throw new InvalidOperationException($"{message.GetType().Name} is not allowed in protocol state {state}");
    }

    /// <summary>
    /// Takes object, the type Unmarshaller.Receive returns; a reply type not handled here throws.
    /// </summary>
    public void CheckResponseMessage(object message)
    {
        switch (message)
        {
            case SignCertificatesRequestMessage:
                context.SetProtocolState(ProtocolState.waitForSignCertificates);
                break;
            case SignRequestMessage:
                context.SetProtocolState(ProtocolState.waitForServerSignature);
                break;
            case WaitForLockMessage:
                context.SetProtocolState(ProtocolState.lockAwaited);
                break;
            // The session is over, so the state is removed rather than set.
            case FinishedMessage:
                context.RemoveProtocolState();
                break;
            default:
                throw new InvalidOperationException("Unknown response message: " + message.GetType().Name);
        }
    }
}
