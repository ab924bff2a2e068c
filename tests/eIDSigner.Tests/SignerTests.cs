using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using eIDSigner.Constants;
using eIDSigner.Enums;
using eIDSigner.Models;
using eIDSigner.Test;

namespace eIDSigner.Tests;

/// <summary>
/// A root, a CA and a signing certificate issued by it for the given key.
/// </summary>
public sealed class TestChain
{
    public X509Certificate2 Root { get; }
    public X509Certificate2 Ca { get; }
    public X509Certificate2 Signature { get; }

    public TestChain(AsymmetricAlgorithm signatureKey)
    {
        // Starting a day back keeps the certificates valid even if the clock differs slightly from
        // the moment of creation.
        DateTimeOffset from = DateTimeOffset.Now.AddDays(-1), to = DateTimeOffset.Now.AddYears(1);
        using var rootKey = RSA.Create(2048);
        using var caKey = RSA.Create(2048);
        using var root = CaRequest("CN=Test Root", rootKey).CreateSelfSigned(from, to);
        // The CA is signed by the root's key with serial number 1; the holder certificate below
        // gets serial 2.
        using var ca = CaRequest("CN=Test CA", caKey).Create(root, from, to, [1]);
        // The holder request is built from whichever key type is passed in: ECDsa for the V18
        // setup, RSA with PKCS#1 padding otherwise.
        var request = signatureKey is ECDsa ecdsa
            ? new CertificateRequest("CN=Test Holder (Signature)", ecdsa, HashAlgorithmName.SHA256)
            : new CertificateRequest("CN=Test Holder (Signature)", (RSA)signatureKey, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);

        // The root and CA objects carry private keys and are disposed at the end of the
        // constructor, so only their raw bytes are reloaded, without keys.
        Root = X509CertificateLoader.LoadCertificate(root.RawData);
        Ca = X509CertificateLoader.LoadCertificate(ca.RawData);
        // The holder certificate names the CA as issuer and is signed with the CA's RSA key,
        // whatever type the holder key has.
        Signature = request.Create(ca.SubjectName, X509SignatureGenerator.CreateForRSA(caKey, RSASignaturePadding.Pkcs1), from, to, [2]);
    }

    static CertificateRequest CaRequest(string subject, RSA key)
    {
        var request = new CertificateRequest(subject, key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        // Marks the certificate as a CA with no path length limit, and the extension is critical.
        request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
        return request;
    }
}

/// <summary>
/// Two fresh SoftHSM2 tokens that stand for cards: each with a key and its certificate labelled
/// Signature, certificates labelled CA and Root, a data file labelled DATA_FILE and the card's
/// answer-to-reset labelled ATR. The first is a V17 card with an RSA key, the second a V18 card with
/// an ECDSA P-256 key.
/// </summary>
public sealed class SoftHsmCard
{
    /// <summary>
    /// Importing from libc ties this fixture to Unix-like systems.
    /// </summary>
    [DllImport("libc")]
    static extern int setenv(string name, string value, int overwrite);

    public TestChain Chain { get; }
    public TestChain ChainV18 { get; }
    /// <summary>
    /// One random 300-byte blob is written to both tokens, so either card's DATA_FILE should read
    /// back the same bytes.
    /// </summary>
    public byte[] DataFile { get; } = RandomNumberGenerator.GetBytes(300);
    /// <summary>
    /// Each fixture instance gets its own temporary folder, holding the SoftHSM config, the token
    /// store and the staged files.
    /// </summary>
    public string Folder { get; } = Directory.CreateTempSubdirectory("eidsigner-card-").FullName;

    public SoftHsmCard()
    {
        string tokens = Directory.CreateDirectory(Path.Combine(Folder, "tokens")).FullName;
        string config = Path.Combine(Folder, "softhsm2.conf");
        File.WriteAllText(config, $"directories.tokendir = {tokens}\nobjectstore.backend = file\n");
        // SoftHSM reads its setting from the native environment, this process's and the tools'.
        setenv("SOFTHSM2_CONF", config, 1);
        // The managed copy is needed too, since child processes started from .NET take their
        // environment from it.
        Environment.SetEnvironmentVariable("SOFTHSM2_CONF", config);

        using var key = RSA.Create(2048);
        Chain = AddToken("card", key, ATRConstants.BytesV17);
        using var keyV18 = ECDsa.Create(ECCurve.NamedCurves.nistP256);
        ChainV18 = AddToken("cardV18", keyV18, ATRConstants.BytesV18);
    }

    TestChain AddToken(string token, AsymmetricAlgorithm key, byte[] atr)
    {
        var chain = new TestChain(key);
        // The same PKCS#11 module that the signer loads is handed to p11tool and pkcs11-tool.
        string module = Path.Combine(AppContext.BaseDirectory, Pkcs11Modules.PlatformBased);
        string folder = Directory.CreateDirectory(Path.Combine(Folder, token)).FullName;
        // p11tool imports the private key from a file, so it is staged as unencrypted PKCS#8 PEM
        // next to the token.
        File.WriteAllText(Path.Combine(folder, "key.pem"), key.ExportPkcs8PrivateKeyPem());

        // --free puts the token in the next unused slot; the SO PIN and the user PIN are both
        // 1234.
        Run("softhsm2-util", "--init-token", "--free", "--label", token, "--so-pin", "1234", "--pin", "1234");
        // Visible without login, as the key on the card.
        Run("p11tool", "--provider", module, "--login", "--set-pin=1234", "--write", "pkcs11:token=" + token,
            "--load-privkey", Path.Combine(folder, "key.pem"), "--label", "Signature", "--no-mark-private");
        // Each object is written to a file first because pkcs11-tool reads object contents from a
        // path; the label is reused as the file name.
        foreach (var (label, type, value) in new[] { ("Signature", "cert", chain.Signature.RawData), ("CA", "cert", chain.Ca.RawData),
                     ("Root", "cert", chain.Root.RawData), ("DATA_FILE", "data", DataFile), ("ATR", "data", atr) })
        {
            File.WriteAllBytes(Path.Combine(folder, label), value);
            Run("pkcs11-tool", "--module", module, "--token-label", token, "--login", "--pin", "1234",
                "--write-object", Path.Combine(folder, label), "--type", type, "--label", label);
        }
        return chain;
    }

    static void Run(string program, params string[] arguments)
    {
        // Both streams are redirected so that a failing tool's messages can be put into the
        // exception.
        var startInfo = new ProcessStartInfo(program, arguments) { RedirectStandardOutput = true, RedirectStandardError = true };
        using var process = Process.Start(startInfo)!;
        // Reading stdout to the end before stderr can block if the tool fills the stderr pipe
        // first; the tools used here write little output.
        string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
        process.WaitForExit();
        if (process.ExitCode != 0)
            throw new InvalidOperationException($"{program} failed: {output}");
    }
}

/// <summary>
/// Tests in one xUnit collection do not run in parallel, which keeps the environment variables set
/// by CardTests and P12Tests from overlapping.
/// </summary>
[Collection("Signer settings")]
public class CardTests(SoftHsmCard card) : IClassFixture<SoftHsmCard>
{
    [Fact]
    public void CardSignerReadsTheCardAndSigns()
    {
        // With no P12 setting, the factory is expected to fall back to the card signer.
        Environment.SetEnvironmentVariable("EIDSIGNER_P12_FILE", null);
        using (var withoutSetting = SignerFactory.CreateSigner())
            Assert.IsType<BeidMwSigner>(withoutSetting);
        // A setting that points to a file that does not exist must still yield the card signer.
        Environment.SetEnvironmentVariable("EIDSIGNER_P12_FILE", Path.Combine(card.Folder, "missing.p12"));
        using var signer = Assert.IsType<BeidMwSigner>(SignerFactory.CreateSigner());
        // Cleared straight after creation, since the variable is process-wide and other tests read
        // it.
        Environment.SetEnvironmentVariable("EIDSIGNER_P12_FILE", null);

        OpenCard(signer, card.Chain);
        Assert.Equal(CardVersion.V17, signer.EidCardModel.Version);
        Assert.Equal(ATRConstants.BytesV17, signer.EidCardModel.ATR);
        Assert.Equal(card.Chain.Signature.RawData, signer.ReadCert("Signature"));
        Assert.Equal(card.Chain.Ca.RawData, signer.ReadCert("CA"));
        Assert.Equal(card.Chain.Root.RawData, signer.ReadCert("Root"));
        Assert.Equal(card.DataFile, signer.ReadData("DATA_FILE"));

        byte[] digest = SHA256.HashData("document"u8);
        byte[] signature = signer.Sign("sha256", digest);

        // The signature is checked with the public key of the chain's holder certificate, using
        // PKCS#1 v1.5 padding over the SHA-256 digest.
        Assert.True(card.Chain.Signature.GetRSAPublicKey()!.VerifyHash(digest, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
    }

    [Fact]
    public void V18CardSignsWithItsEcdsaKey()
    {
        using var signer = Assert.IsType<BeidMwSigner>(SignerFactory.CreateSigner());
        OpenCard(signer, card.ChainV18);
        Assert.Equal(CardVersion.V18, signer.EidCardModel.Version);

        byte[] digest = SHA256.HashData("document"u8);
        byte[] signature = signer.Sign("sha256", digest);

        // ECDsa.VerifyHash expects the IEEE P1363 r||s format, so the signer must return
        // signatures in that form.
        Assert.True(card.ChainV18.Signature.GetECDsaPublicKey()!.VerifyHash(digest, signature));
    }

    /// <summary>
    /// Opens the session with the token whose Signature certificate is that of the chain.
    /// </summary>
    static void OpenCard(BeidMwSigner signer, TestChain chain)
    {
        // Each slot is tried by opening a session and reading its Signature certificate. Single
        // throws unless exactly one token matches, and the matching slot is then opened again so
        // it is the one left open.
        signer.OpenSession(signer.GetSlotsWithToken().Single(slot =>
        {
            signer.OpenSession(slot);
            return chain.Signature.RawData.SequenceEqual(signer.ReadCert("Signature"));
        }));
    }
}

[Collection("Signer settings")]
public class P12Tests
{
    [Theory]
    [InlineData("RSA")]
    [InlineData("ECDSA")]
    public void P12FileStandsForTheCard(string keyType)
    {
        using AsymmetricAlgorithm key = keyType == "RSA" ? RSA.Create(2048) : ECDsa.Create(ECCurve.NamedCurves.nistP256);
        var chain = new TestChain(key);
        // Attaching the private key lets the PKCS#12 export include it alongside the holder
        // certificate.
        using var signatureWithKey = key is RSA rsa ? chain.Signature.CopyWithPrivateKey(rsa) : chain.Signature.CopyWithPrivateKey((ECDsa)key);
        string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".p12");
        // The password written into the file must match EIDSIGNER_P12_PWD below.
        File.WriteAllBytes(file, new X509Certificate2Collection { chain.Root, chain.Ca, signatureWithKey }.Export(X509ContentType.Pkcs12, "secret")!);
        Environment.SetEnvironmentVariable("EIDSIGNER_P12_FILE", file);
        Environment.SetEnvironmentVariable("EIDSIGNER_P12_PWD", "secret");
        try
        {
            // With an existing file and its password set, the factory is expected to return the
            // file-based signer.
            using var signer = Assert.IsType<P12Signer>(SignerFactory.CreateSigner());

            // The file acts as exactly one token.
            Assert.Single(signer.GetSlotsWithToken());
            Assert.Equal(chain.Root.RawData, signer.ReadCert("Root"));
            Assert.Equal(chain.Ca.RawData, signer.ReadCert("CA"));
            Assert.Equal(chain.Signature.RawData, signer.ReadCert("Signature"));

            byte[] digest = SHA256.HashData("document"u8);
            byte[] signature = signer.Sign("sha256", digest);
            Assert.True(key is RSA rsaKey
                ? rsaKey.VerifyHash(digest, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
                : ((ECDsa)key).VerifyHash(digest, signature));
        }
        finally
        {
            // Clearing the variables and deleting the file keeps later tests in the collection on
            // the card path.
            Environment.SetEnvironmentVariable("EIDSIGNER_P12_FILE", null);
            Environment.SetEnvironmentVariable("EIDSIGNER_P12_PWD", null);
            File.Delete(file);
        }
    }
}
