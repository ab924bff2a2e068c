/*
 * Tests the protocol layer in memory. Exchange loops a message through Transport and back through
 * Unmarshaller. The other tests cover the channel and catalog checks, a whole session through the
 * state machine, the reply lists on requests and the parsing of wait reasons.
 */
using System.Net.Http;
using System.Reflection;
using System.Security;
using eIDSigner.IO;
using eIDSigner.Shared.Attributes;
using eIDSigner.Shared.Messages;
using eIDSigner.Shared.Protocol;

namespace eIDSigner.Tests;

public class ProtocolTests
{
    /// <summary>
    /// Sends the message through Transport and hands the request back as the service's response.
    /// </summary>
    static object Exchange(ProtocolMessage message, string url)
    {
        var request = new HttpRequestMessage(HttpMethod.Post, url);
        Transport.Transfer(message, new HttpClientHttpTransmitter(request));

        // The response reuses the request's content and copies its headers unvalidated, so
        // Unmarshaller reads exactly the type header and JSON body that Transport wrote.
        var response = new HttpResponseMessage { RequestMessage = request, Content = request.Content };
        foreach (var header in request.Headers)
            response.Headers.TryAddWithoutValidation(header.Key, header.Value);

        return new Unmarshaller(new ProtocolMessageCatalog()).Receive(new HttpClientHttpReceiver(response));
    }

    [Fact]
    public void MessageComesBackWhole()
    {
        // Non-ASCII text and the byte 250, above 127, make the round trip prove that UTF-8 text
        // and arbitrary bytes survive unchanged.
        var sent = new SignRequestMessage { Description = "Overeenkomst – één handtekening", DigestAlgo = "SHA-256", DigestValue = [1, 2, 3, 250] };

        var received = Assert.IsType<SignRequestMessage>(Exchange(sent, "https://host/sign"));

        Assert.Equal(sent.Description, received.Description);
        Assert.Equal(sent.DigestAlgo, received.DigestAlgo);
        Assert.Equal(sent.DigestValue, received.DigestValue);
    }

    [Fact]
    public void InsecureChannelIsRefused()
    {
        Assert.Throws<SecurityException>(() => Exchange(new SignRequestMessage(), "http://host/sign"));

        // This response has no body, so it passes only because Receive checks the channel before
        // reading the header or body.
        var response = new HttpResponseMessage { RequestMessage = new HttpRequestMessage(HttpMethod.Post, "http://host/sign") };
        response.Headers.Add(Transport.MessageTypeHeader, nameof(FinishedMessage));
        Assert.Throws<SecurityException>(() => new Unmarshaller(new ProtocolMessageCatalog()).Receive(new HttpClientHttpReceiver(response)));
    }

    [Fact]
    public void TypeOutsideTheCatalogIsRefused()
    {
        // Transport sends a hello without complaint, but HelloMessage is not in the catalog, so
        // Receive refuses it and names the type.
        var exception = Assert.Throws<InvalidDataException>(() => Exchange(new HelloMessage(), "https://host/sign"));

        Assert.Contains(nameof(HelloMessage), exception.Message);
    }

    /// <summary>
    /// Removing the state resets it to unknown, the default of a new context, so each new session
    /// starts where a hello fits.
    /// </summary>
    class MemoryContext : IProtocolContext
    {
        public ProtocolState State { get; private set; }
        public ProtocolState GetProtocolState() => State;
        public void SetProtocolState(ProtocolState protocolState) => State = protocolState;
        public void RemoveProtocolState() => State = ProtocolState.unknown;
    }

    [Fact]
    public void StateMachineFollowsAWholeSession()
    {
        var context = new MemoryContext();
        var machine = new ProtocolStateMachine(context);
        (ProtocolMessage request, ProtocolMessage response)[] session =
        [
            (new HelloMessage(), new SignCertificatesRequestMessage()),
            (new SignCertificatesDataMessage(), new SignRequestMessage()),
            (new SignatureDataMessage(), new SignRequestMessage()),
            (new SignatureDataMessage(), new WaitForLockMessage()),
            (new WaitForLockFinishedMessage(), new FinishedMessage()),
        ];

        // Trace: hello in unknown, certificates request sets waitForSignCertificates, card data,
        // sign request sets waitForServerSignature, signature, a second sign request keeps it,
        // signature, wait sets lockAwaited, wait finished, finish resets to unknown.
        foreach (var (request, response) in session)
        {
            machine.CheckRequestMessage(request);
            // Each request is checked against the state the previous reply left, so the order of
            // these two calls matters.
            machine.CheckResponseMessage(response);
        }

        Assert.Equal(ProtocolState.unknown, context.State);
    }

    [Fact]
    public void StateMachineRefusesARequestInTheWrongState()
    {
        var context = new MemoryContext();
        var machine = new ProtocolStateMachine(context);

        // A new context is in unknown, so a signature cancel is refused. After the sign request
        // the state is waitForServerSignature, where neither a hello nor a certificates cancel
        // fits.
        Assert.Throws<InvalidOperationException>(() => machine.CheckRequestMessage(new SignatureCancelledMessage()));
        machine.CheckResponseMessage(new SignRequestMessage());
        Assert.Throws<InvalidOperationException>(() => machine.CheckRequestMessage(new HelloMessage()));
        Assert.Throws<InvalidOperationException>(() => machine.CheckRequestMessage(new SignCertificatesCancelledMessage()));
    }

    [Fact]
    public void SentMessagesNameTheirReplies()
    {
        Type[] sent =
        [
            typeof(HelloMessage), typeof(SignCertificatesDataMessage), typeof(SignatureDataMessage), typeof(WaitForLockFinishedMessage),
            typeof(SignCertificatesCancelledMessage), typeof(SignatureCancelledMessage), typeof(WaitForLockCancelledMessage),
        ];

        // Only FinishedMessage is checked, as the one reply every request shares; a request
        // without the attribute fails on the null-forgiving access.
        Assert.All(sent, type => Assert.Contains(typeof(FinishedMessage), type.GetCustomAttribute<ResponsesAllowed>()!.Value));
    }

    [Fact]
    public void MissingOrUnknownWaitReasonIsNull()
    {
        // Enum.TryParse also accepts numbers: "0" parses to 0, which no member has, so IsDefined
        // turns it into null; a null Reason fails TryParse.
        Assert.Equal(Shared.Enums.WaitReason.cardLocked, new WaitForLockMessage { Reason = "cardLocked" }.GetReason());
        Assert.Null(new WaitForLockMessage().GetReason());
        Assert.Null(new WaitForLockMessage { Reason = "0" }.GetReason());
    }
}
