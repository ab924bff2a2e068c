/*
 * Reads a reply after checking that the channel is secure: it looks up the type named in the
 * header and deserializes the body as that type, with Transport's JSON options.
 */
using System.Security;
using System.Text.Json;
using eIDSigner.Shared.Messages;

namespace eIDSigner.Shared.Protocol;

/// <summary>
/// Builds the message that Transport wrote into a response, for the types that the catalog names.
/// </summary>
public class Unmarshaller(ProtocolMessageCatalog catalog)
{
    public object Receive(IHttpReceiver receiver)
    {
        if (!receiver.IsSecure())
            throw new SecurityException("Messages are only received over a secure channel.");

        string typeName = receiver.GetHeaderValue(Transport.MessageTypeHeader)
            ?? throw new InvalidDataException("The response has no " + Transport.MessageTypeHeader + " header.");
        // Only catalog types are built, so a header naming a request type is refused before the
        // body is read.
        Type type = catalog.Find(typeName)
            ?? throw new InvalidDataException("Unknown protocol message: " + typeName);

        return JsonSerializer.Deserialize(receiver.GetBody(), type, Transport.JsonOptions)
            ?? throw new InvalidDataException("The response holds no " + typeName + ".");
    }
}
