using System.Security;
using System.Text.Json;
using System.Text.Json.Serialization;
using eIDSigner.Shared.Messages;

namespace eIDSigner.Shared.Protocol;

/// <summary>
/// Writes a message into a request: its type name in a header, the message as JSON in the body.
/// </summary>
public static class Transport
{
    public const string MessageTypeHeader = "X-Protocol-Message";

    internal static readonly JsonSerializerOptions JsonOptions = new() { Converters = { new JsonStringEnumConverter() } };

    public static void Transfer(ProtocolMessage message, IHttpTransmitter transmitter)
    {
        if (!transmitter.IsSecure())
            throw new SecurityException("Messages are only sent over a secure channel.");

        transmitter.AddHeader(MessageTypeHeader, message.GetType().Name);
        transmitter.SetBody(JsonSerializer.SerializeToUtf8Bytes(message, message.GetType(), JsonOptions), "application/json; charset=utf-8");
    }
}
