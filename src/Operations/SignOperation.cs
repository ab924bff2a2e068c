/*
 * Signs a digest with the card's signature key and sends the signature with the three
 * certificates, returning the controller's reply. Once a card session opens, the signature
 * certificate is read first, so the user can confirm with the key type shown. The CA and root
 * certificates are read after that, then the digest is signed.
 */
using eIDSigner.Exceptions;
using eIDSigner.Models;
using eIDSigner.Properties;
using eIDSigner.Shared;
using eIDSigner.Shared.Enums;
using eIDSigner.Shared.Messages;
using eIDSigner.UI;
using eIDSigner.Utils;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace eIDSigner.Operations
{
    class SignOperation : OperationBase
    {
        public SignOperation(Controller ctrl)
            : base(ctrl)
        {
        }

        public virtual object Process(SignRequestMessage signRequestMessage, bool askForConfirmation)
        {
            try
            {
                // Five steps: three certificate reads, the signature and the reply; each
                // IncreaseProgress below is one of them.
                Ctrl.View.ResetProgress(5);
                var slot = Ctrl.WaitForEid();
                if (slot is null)
                    throw new NoTokenException();

                Ctrl.Signer.OpenSession(slot);

                Ctrl.View.SetStatusMessage(Status.busy, Resources.signing);

                var signCertData = Ctrl.Signer.ReadCert("Signature");
                if (signCertData is null)
                    throw new MissingSignatureCertificateException();

                Ctrl.View.AddDetailMessage("Size sign cert file: " + signCertData.Length, true);
                Ctrl.View.IncreaseProgress();

                if (askForConfirmation)
                {
                    var certFile = X509CertificateLoader.LoadCertificate(signCertData);
                    // The label prefers ECDSA, then RSA, and is empty when the certificate has
                    // neither key type.
                    string keyType = certFile.GetECDsaPublicKey() != null ? " with ECDSA" : certFile.GetRSAPublicKey() != null ? " with RSA" : "";
                    // Declining sends SignatureCancelledMessage and returns signingCancelled
                    // without reading the other certificates.
                    if (!Ctrl.View.ConfirmSigning(signRequestMessage.Description!, signRequestMessage.DigestAlgo!, keyType))
                    {
                        Ctrl.SendMessage<SignatureCancelledMessage>();
                        return new FinishedMessage(ErrorCode.signingCancelled);
                    }
                }

                var citizenCaCertData = Ctrl.Signer.ReadCert("CA");
                if (citizenCaCertData is null)
                    throw new MissingSignatureCertificateException();

                Ctrl.View.AddDetailMessage("Size citizen CA cert file: " + citizenCaCertData.Length, true);
                Ctrl.View.IncreaseProgress();

                var rootCaCertData = Ctrl.Signer.ReadCert("Root");
                if (rootCaCertData is null)
                    throw new MissingSignatureCertificateException();

                Ctrl.View.AddDetailMessage("Size root CA cert file: " + rootCaCertData.Length, true);
                Ctrl.View.IncreaseProgress();

                byte[] signatureData;
                // A failing Sign also sends SignatureCancelledMessage before rethrowing. The inner
                // finally closes the session before the data message is sent, so no session is
                // open while the reply is awaited.
                try
                {
                    signatureData = Ctrl.Signer.Sign(signRequestMessage.DigestAlgo!, signRequestMessage.DigestValue!);
                    Ctrl.View.IncreaseProgress();
                }
                catch (Exception)
                {
                    Ctrl.SendMessage<SignatureCancelledMessage>();
                    throw;
                }
                finally
                {
                    Ctrl.Signer.CloseSession(false);
                }

                SignatureDataMessage signatureDataMessage = new SignatureDataMessage(signatureData, signCertData, citizenCaCertData, rootCaCertData);
                var result = Ctrl.SendMessage(signatureDataMessage);
                Ctrl.View.IncreaseProgress();
                Ctrl.View.SetProgressIndeterminate();
                return result;
            }
            finally
            {
                // Covers exits before the inner block, such as a missing card, a missing
                // certificate or a declined confirmation.
                Ctrl.Signer.CloseSession(false);
            }

        }

    }
}
