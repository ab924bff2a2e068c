/*
 * Signs with a key from a PKCS#12 file instead of a card, implementing ISigner. The constructor
 * loads the file and sorts its certificates into root, issuing CA and signing roles. ReadCert and
 * Sign use these certificates, while the session, slot and data members do nothing or return empty
 * values.
 */
using eIDSigner.Enums;
using eIDSigner.Exceptions;
using eIDSigner.Interfaces;
using eIDSigner.Models;
using eIDSigner.Utils;
using Net.Sf.Pkcs11;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace eIDSigner.Test
{
    class P12Signer : ISigner
    {
        X509Certificate2? _signingCertificate = null;
        X509Certificate2? _issuingCaCertificate = null;
        X509Certificate2? _rootCaCertificate = null;

        public P12Signer(P12Settings settings)
        {
            LoadCertificates(settings);
        }

        void LoadCertificates(P12Settings settings)
        {
            // Exportable lets the loaded private keys be exported.
            var loader = X509CertificateLoader.LoadPkcs12CollectionFromFile(settings.File, settings.Password, X509KeyStorageFlags.Exportable);
            foreach (var cert in loader)
            {
                // A self-issued certificate counts as root, one with a private key as signing, and
                // anything else as the issuing CA. When there are several of one kind, the last in
                // the file wins.
                if (cert.Subject == cert.Issuer)
                {
                    _rootCaCertificate = cert;
                }
                else if (cert.HasPrivateKey)
                {
                    _signingCertificate = cert;
                }
                else
                {
                    _issuingCaCertificate = cert;
                }
            }
        }

        public byte[] Sign(string hashAlgorithm, byte[] digest)
        {
            if (_signingCertificate is null)
            {
                throw new InvalidOperationException("No signing certificate found");
            }

            // ECDSA is tried first and ignores hashAlgorithm; only RSA uses it, with PKCS#1 v1.5
            // padding.
            var ecdsa = _signingCertificate.GetECDsaPrivateKey();
            if (ecdsa != null)
            {
                return ecdsa.SignHash(digest);
            }

            var rsa = _signingCertificate.GetRSAPrivateKey();
            if (rsa != null)
            {
                // The name is normalized, so "sha-256" becomes "SHA256".
                var hashName = new HashAlgorithmName(hashAlgorithm.ToUpper().Replace("-", ""));
                return rsa.SignHash(digest, hashName, RSASignaturePadding.Pkcs1);
            }

            throw new NotSupportedException();
        }

        public byte[] ReadCert(string certname)
        {
            switch (certname)
            {
                case "Root":
                    // A missing certificate yields an empty array, not null.
                    return _rootCaCertificate?.RawData ?? [];
                case "CA":
                    return _issuingCaCertificate?.RawData ?? [];
                case "Signature":
                    return _signingCertificate?.RawData ?? [];
                default:
                    throw new Exception("Invalid certname");
            }
        }

        /// <summary>
        /// Every card file reads as empty.
        /// </summary>
        public byte[] ReadData(string filename)
        {
            return [];
        }


        public Slot[] GetSlotsWithToken()
        {
            // The file stands for the one token.
            return [new Slot()];
        }

        public bool AllowCertificateCaching { get; set; }
        public Slot? Slot => null;

        /// <summary>
        /// Never assigned, so it stays null.
        /// </summary>
        public EidCardModel? EidCardModel { get; }

        public void Init()
        {
        }


        public void WaitForSlotEvents(SlotEventHandlers handlers)
        {
        }

        public void OpenSession(Slot slot)
        {
        }

        public void CloseSession(bool forgetSlot)
        {
        }

        public void WaitForEid()
        {
        }

        public void UpdateSelectEidModel(SelectEidModel model)
        {
        }

        public void Dispose()
        {

        }
    }
}
