/*
 * Reads the card's three certificates and, on request, its identity, address, photo and integrity
 * files, then sends them in one SignCertificatesDataMessage and returns the reply. Process asks
 * for consent, gets a card slot, opens a session and sizes the progress bar. It then reads the
 * certificates and hands the file reads to ReadData. ReadData must raise progress exactly as often
 * as maxProgress counted, so the two condition sets have to change together.
 */
using eIDSigner.Exceptions;
using eIDSigner.Properties;
using eIDSigner.Shared.Data;
using eIDSigner.Shared.Enums;
using eIDSigner.Shared.Messages;
using eIDSigner.Utils;
using Net.Sf.Pkcs11;

namespace eIDSigner.Operations
{
    class SignCertificatesOperation : OperationBase
    {
        public SignCertificatesOperation(Controller ctrl)
            : base(ctrl)
        {
        }

        /// <summary>
        /// Returns a FinishedMessage with userCancelled when consent is refused, or else the
        /// controller's reply to the data message. A missing card or certificate ends in an
        /// exception, and the finally block still closes the session.
        /// </summary>
        public virtual object Process(SignCertificatesRequestMessage signCertificatesRequestMessage)
        {
            try
            {
                // The four Include flags are copied once, so the consent question, the progress
                // count and ReadData all see the same values.
                EidDataRequest eidDataRequest = new()
                {
                    Identity = signCertificatesRequestMessage.IncludeIdentity,
                    Address = signCertificatesRequestMessage.IncludeAddress,
                    Photo = signCertificatesRequestMessage.IncludePhoto,
                    IntegrityData = signCertificatesRequestMessage.IncludeIntegrityData
                };

                // The user is asked before the card holder's identity is read; No cancels the
                // session, as declining a batch does in Controller.
                if (eidDataRequest.Identity && !Ctrl.View.PrivacyQuestion(eidDataRequest.Address, eidDataRequest.Photo, signCertificatesRequestMessage.IdentityUsageData))
                {
                    Ctrl.SendCancelMessage();
                    return new FinishedMessage(ErrorCode.userCancelled);
                }

                // Gets a card slot from the controller; a null slot means no card was found and
                // ends the operation with NoTokenException.
                var slot = Ctrl.WaitForEid();
                if (slot is null)
                    throw new NoTokenException();

                Ctrl.Signer.OpenSession(slot);
                Ctrl.View.SetStatusMessage(Status.busy, Resources.readingIdentity);

                // The three certificate reads always count; each optional file read adds one step.
                // Example: identity, address and integrity give 3+1+1+1+1+1 = 8.
                int maxProgress = 3;
                if (eidDataRequest.Identity)
                    maxProgress += 1;
                if (eidDataRequest.Identity && eidDataRequest.IntegrityData)
                    maxProgress += 1;
                if (eidDataRequest.Address)
                    maxProgress += 1;
                if (eidDataRequest.Address && eidDataRequest.IntegrityData)
                    maxProgress += 1;
                if (eidDataRequest.Photo)
                    maxProgress += 1;
                if ((eidDataRequest.Identity || eidDataRequest.Address) && eidDataRequest.IntegrityData)
                    maxProgress += 1;
                Ctrl.View.ResetProgress(maxProgress);

                // Certificates are read in the fixed order signature, CA, root; a null for any of
                // them, not only the signature, throws MissingSignatureCertificateException and
                // skips the remaining reads.
                var signCertData = Ctrl.Signer.ReadCert("Signature");
                if (signCertData is null)
                    throw new MissingSignatureCertificateException();
                Ctrl.View.AddDetailMessage("Size sign cert file: " + signCertData.Length, true);
                Ctrl.View.IncreaseProgress();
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


                // The session is closed right after the last read, so it is already closed while
                // the message is sent. The finally block closes it again on every exit, including
                // exceptions and the early consent return.
                var eidData = ReadData(eidDataRequest);
                Ctrl.Signer.CloseSession(false);

                Ctrl.View.SetProgressIndeterminate();
                SignCertificatesDataMessage signCertificatesDataMessage = new SignCertificatesDataMessage(
                    signCertData, citizenCaCertData, rootCaCertData, eidData);

                return Ctrl.SendMessage(signCertificatesDataMessage);
            }
            finally
            {
                Ctrl.Signer.CloseSession(false);
            }
        }

        /// <summary>
        /// Reads the requested files in the order identity, identity sign, address, address sign,
        /// photo, NRN certificate, raising progress once per file read. Example: with only Address
        /// and IntegrityData set, three files are read (address, address sign, NRN). Added to the
        /// three certificate steps, the bar reaches 6, matching maxProgress.
        /// </summary>
        EidData ReadData(EidDataRequest request)
        {
            EidData data = new();

            if (request.Identity == true)
            {
                Ctrl.View.AddDetailMessage("Reading identity file", true);
                data.IdentityFile = Ctrl.Signer.ReadData("DATA_FILE");
                Ctrl.View.IncreaseProgress();
                // The identity sign file is read only under an identity request, so IntegrityData
                // alone reads no files.
                if (request.IntegrityData == true)
                {
                    Ctrl.View.AddDetailMessage("Reading identity sign file", true);
                    data.IdentitySignFile = Ctrl.Signer.ReadData("SIGN_DATA_FILE");
                    Ctrl.View.IncreaseProgress();
                }
            }
            if (request.Address == true)
            {
                Ctrl.View.AddDetailMessage("Reading address file", true);
                data.AddressFile = Ctrl.Signer.ReadData("ADDRESS_FILE");
                Ctrl.View.IncreaseProgress();
                if (request.IntegrityData == true)
                {
                    Ctrl.View.AddDetailMessage("Reading address sign file", true);
                    data.AddressSignFile = Ctrl.Signer.ReadData("SIGN_ADDRESS_FILE");
                    Ctrl.View.IncreaseProgress();
                }
            }
            if (request.Photo == true)
            {
                Ctrl.View.AddDetailMessage("Reading photo file", true);
                data.PhotoFile = Ctrl.Signer.ReadData("PHOTO_FILE");
                Ctrl.View.IncreaseProgress();
            }
            // The NRN certificate is read whenever a sign file was, which maxProgress counts too.
            if (data.IdentitySignFile is not null || data.AddressSignFile is not null)
            {
                Ctrl.View.AddDetailMessage("Reading NRN certificate file", true);
                data.NrnCertFile = Ctrl.Signer.ReadData("CERT_RN_FILE");
                Ctrl.View.IncreaseProgress();
            }

            // The ATR is copied only when the signer knows a card model; otherwise Atr keeps its
            // default.
            if (Ctrl.Signer.EidCardModel != null)
            {
                data.Atr = Ctrl.Signer.EidCardModel.ATR;
            }

            return data;
        }
    }

    /// <summary>
    /// Flags that choose which optional card files are read; all default to false.
    /// </summary>
    class EidDataRequest
    {
        public bool Identity { get; set; } = false;
        public bool Address { get; set; } = false;
        public bool Photo { get; set; } = false;
        public bool IntegrityData { get; set; } = false;
    }
}
