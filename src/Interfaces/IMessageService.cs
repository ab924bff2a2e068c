/*
 * Disposable contract for sending protocol messages to a service at a URI.
 */
using System;
using eIDSigner.Shared.Messages;

namespace eIDSigner.Interfaces;

public interface IMessageService : IDisposable
{
    Uri GetServiceUri();
    object SendMessage(ProtocolMessage message);
}
