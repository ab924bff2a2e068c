/*
 * Calls ValidateServerCertificate directly, without a network. An allow-listed certificate passes
 * even with no chain, while a fresh self-signed one is refused because it neither matches a listed
 * certificate nor chains to the root.
 */
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using eIDSigner.IO;
using eIDSigner.IO.AllowList;

namespace eIDSigner.Tests;

public class HttpsClientHandlerTests
{
    static readonly HttpRequestMessage Request = new(HttpMethod.Post, "https://www.egovflow.be/sign");

    [Fact]
    public void AllowListedCertificateIsAccepted()
    {
        using var certificate = X509Certificate2.CreateFromPem(EGovFlow.EGovFlow2027);

        Assert.True(HttpsClientHandler.ValidateServerCertificate(Request, certificate, null, SslPolicyErrors.None));
    }

    [Fact]
    public void OtherCertificateIsRefused()
    {
        using var key = RSA.Create(2048);
        // Valid from yesterday to tomorrow, so only trust, never expiry, can be why it fails.
        using var certificate = new CertificateRequest("CN=www.egovflow.be", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
            .CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));

        Assert.False(HttpsClientHandler.ValidateServerCertificate(Request, certificate, null, SslPolicyErrors.None));
    }
}
