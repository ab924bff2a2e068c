/*
 * Wraps a PKCS#11 module, loaded lazily from the application directory, to find card slots that
 * hold a token, keep one open session, read objects by label and sign digests with the key
 * labelled "Signature". OpenSession must come before Sign, ReadData and ReadCert, because each
 * needs the session. Sign also depends on the card model that OpenSession builds from the
 * answer-to-reset. A background thread started by WaitForSlotEvents watches for a token and
 * releases WaitForEid through a shared reset event. UpdateSelectEidModel opens and closes a
 * session for each slot, so afterwards no session or slot stays selected.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using eIDSigner.Enums;
using eIDSigner.Exceptions;
using eIDSigner.Extensions;
using eIDSigner.Interfaces;
using eIDSigner.Logging;
using eIDSigner.Models;
using eIDSigner.Shared.Data;
using Microsoft.Win32;
using Net.Sf.Pkcs11;
using Net.Sf.Pkcs11.Objects;
using Net.Sf.Pkcs11.Wrapper;
using Serilog;

namespace eIDSigner
{
    public class SlotEventHandlers
    {
        public required Action OnWaitingForEid { get; set; }
        public required Action OnNoSmartCardReaderFound { get; set; }
    }

    public class BeidMwSigner : ISigner
    {
        readonly ILogger _logger;
        Module _pkcs11Module;
        Session _session;

        Module Pkcs11Module
        {
            // Loads the library on first access from the app base directory, using the
            // platform-specific file name, and reuses that instance after that.
            get { return _pkcs11Module ??= Module.GetInstance(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Pkcs11Modules.PlatformBased)); }
        }

        /// <summary>
        /// Slots whose reader names appear here are passed to GetSlotList, so they are left out of
        /// every slot listing.
        /// </summary>
        readonly string[] _excludedReaderNames =
        {
            "Windows Hello for Business",
        };
        readonly Dictionary<string, byte[]> _certCache = new();
        Slot _slot;
        /// <summary>
        /// Starts unsignalled; only the watcher thread sets it, and it does so once a slot with a
        /// token is seen.
        /// </summary>
        readonly ManualResetEvent _slotEvent = new(false);

        Thread _waitForSlotEventsThread;

        public Slot Slot
        {
            get { return _slot; }
        }
        public EidCardModel EidCardModel { get; private set; }
        /// <summary>
        /// Default off.
        /// Only turn on if there are no eID card readers and readers can't be removed while this app is running.
        /// </summary>
        public bool AllowCertificateCaching { get; set; } = false;

        public BeidMwSigner()
        {
            _logger = LoggerFactory.Create<BeidMwSigner>();
        }

        public void WaitForSlotEvents(SlotEventHandlers handlers)
        {
            // Only one watcher thread runs per instance; later calls are ignored, even if they
            // pass different handlers.
            if (_waitForSlotEventsThread != null)
                return;

            _waitForSlotEventsThread = new Thread(WaitForSlotEventsInternal) { IsBackground = true };
            _waitForSlotEventsThread.Start(handlers);
        }

        public void OpenSession(Slot slot)
        {
            if (slot == null)
                throw new NoTokenException();

            // Drops any earlier session and slot first, so at most one session is open at a time.
            CloseSession(true);

            _slot = slot;
            _session = _slot.Token.OpenSession(true);
            _logger.Information("Session started");
            
            CK_ATR answer = Pkcs11Module.P11Module.GetATR(_session.HSession);
            _logger.Information($"answer-to-reset ({answer.length} bytes): {answer.GetBytesString()}");

            // The card model is taken from the answer-to-reset bytes; Sign reads its Version to
            // choose the mechanism.
            EidCardModel = new EidCardModel(answer.GetBytes());
        }

        public void CloseSession(bool forgetSlot)
        {
            if (_session == null)
                return;

            _session.Dispose();
            _session = null;

            // Passing false keeps the slot selected, while the session is still released.
            if (forgetSlot)
                _slot = null;
        }

        public byte[] Sign(string hashAlgorithm, byte[] digest)
        {
            var key = GetPrivateKey();

            Mechanism mechanism;
            var digestToSign = digest;

            // A null model, before any session has been opened, falls through to the default case
            // and throws NotSupportedException.
            switch (EidCardModel?.Version)
            {
                case CardVersion.V17:
                    mechanism = new Mechanism(CKM.RSA_PKCS);
                    // RSA PKCS#1 v1.5 signs a DigestInfo, so the card needs the ASN.1 prefix for
                    // the hash prepended to the raw digest. ECDSA signs the bare digest.
                    digestToSign = ApplyPrefix(hashAlgorithm, digest);
                    break;
                case CardVersion.V18:
                    mechanism = new Mechanism(CKM.ECDSA);
                    break;
                default:
                    throw new NotSupportedException("Unsupported card version.");
            }

            if (_session == null)
                throw new InvalidOperationException("Session not initialized.");

            _session.SignInit(mechanism, key);
            return _session.Sign(digestToSign);
        }

        public byte[] ReadData(string filename)
        {
            var filenameAttr = new ByteArrayAttribute(CKA.LABEL) { Value = System.Text.Encoding.UTF8.GetBytes(filename) };
            var typeAttr = new ByteArrayAttribute(CKA.CLASS) { Value = BitConverter.GetBytes(0u) };
            var dataObj = Read<Data>(filenameAttr, typeAttr);
            return dataObj?.Value.Value ?? [];
        }

        public byte[] ReadCert(string certname)
        {
            if (AllowCertificateCaching && _certCache.TryGetValue(certname, out byte[] cached) && cached != null)
                return cached;

            var typeAttr = new ByteArrayAttribute(CKA.CLASS) { Value = BitConverter.GetBytes(1u) };
            var labelAttr = new CharArrayAttribute(CKA.LABEL) { Value = certname.ToCharArray() };
            var certObj = Read<X509PublicKeyCertificate>(typeAttr, labelAttr);

            // Null results are not cached, so a later call queries the token again.
            if (certObj == null)
                return null;

            return _certCache[certname] = certObj.Value.Value;
        }

        public void WaitForEid()
        {
            _slotEvent.WaitOne();
        }

        public Slot[] GetSlotsWithToken()
        {
            try
            {
                // A TokenException gets exactly one retry; if the second call also fails, an empty
                // array is returned instead of throwing.
                return Pkcs11Module.GetSlotList(true, _excludedReaderNames);
            }
            catch (TokenException)
            {
                try
                {
                    return Pkcs11Module.GetSlotList(true, _excludedReaderNames);
                }
                catch (TokenException)
                {
                    return [];
                }
            }
        }

        public void UpdateSelectEidModel(SelectEidModel model)
        {
            model.Reset();
            foreach (Slot eidSlot in GetSlotsWithToken())
            {
                try
                {
                    EidModel eidModel = new()
                    {
                        Slot = eidSlot,
                        ReaderName = eidSlot.SlotInfo.SlotDescription
                    };

                    // OpenSession replaces any session opened on the previous slot in the loop.
                    OpenSession(eidSlot);

                    byte[] signatureCertBytes = ReadCert("Signature");
                    // The finally block still closes the session when this continue runs.
                    if (signatureCertBytes == null)
                        continue;

                    eidModel.SignatureCertificate = System.Security.Cryptography.X509Certificates.X509CertificateLoader.LoadCertificate(signatureCertBytes);
                    model.Add(eidModel);
                }
                catch
                {
                    // Any failure on one slot, whether opening it, reading it or parsing the
                    // certificate, skips only that slot.
                    continue;
                }
                finally
                {
                    CloseSession(true);
                }
            }
        }

        public void Dispose()
        {
            _session?.Dispose();
            _pkcs11Module?.Dispose();
        }

        PrivateKey GetPrivateKey()
        {
            var label = new CharArrayAttribute(CKA.LABEL)
            {
                Value = "Signature".ToCharArray()
            };
            var objclass = new ObjectClassAttribute(CKO.PRIVATE_KEY);

            if (_session == null)
                throw new InvalidOperationException("Session not initialized.");

            _session.FindObjectsInit([label, objclass]);
            P11Object[] found;
            var keys = new List<P11Object>();
            // Pulls matching objects one at a time until FindObjects returns an empty batch.
            while ((found = _session.FindObjects(1)).Length > 0)
            {
                keys.Add(found[0]);
            }
            _session.FindObjectsFinal();

            // Only the first match is used; if the token has no matching key, indexing the empty
            // list throws.
            return (PrivateKey)keys[0];
        }

        byte[] ApplyPrefix(string hashAlgorithm, byte[] digest)
        {
            using var ms = new MemoryStream();
            var prefix = GetHashPrefix(hashAlgorithm);
            ms.Write(prefix, 0, prefix.Length);
            ms.Write(digest, 0, digest.Length);
            ms.Flush();

            return ms.ToArray();
        }

        byte[] GetHashPrefix(string hashAlgorithm)
        {
            // Normalises the name, so "sha-384" becomes "SHA384". Any name not listed, including
            // "SHA256" itself, gets the SHA-256 prefix.
            return hashAlgorithm.ToUpper().Replace("-", "") switch
            {
                "SHA1" => DigestPrefix.Sha1,
                "SHA384" => DigestPrefix.Sha384,
                "SHA512" => DigestPrefix.Sha512,
                _ => DigestPrefix.Sha256,
            };
        }

        // returns null if not found
        T Read<T>(params P11Attribute[] attrs)
            where T : class
        {
            T dataObject = default;

            if (_session == null)
                throw new InvalidOperationException("Session not initialized.");

            _session.FindObjectsInit(attrs);
            // Fetches up to 10 matches but keeps only the first, and only if it is of type T;
            // otherwise the result is null.
            var dataArr = _session.FindObjects(10);
            if (dataArr.Length >= 1 && dataArr[0] is T)
                dataObject = dataArr[0] as T;
            // Ends the search in every non-throwing path, so a later FindObjectsInit can start a
            // new one.
            _session.FindObjectsFinal();

            return dataObject;
        }

        void WaitForSlotEventsInternal(object handlersObj)
        {
            SlotEventHandlers handlers = handlersObj as SlotEventHandlers;

            // first check if we already have slots with a token
            if (GetSlotsWithToken().Length > 0)
            {
                _slotEvent.Set();
                return;
            }

            // No token is present yet, so any earlier signal is cleared and WaitForEid blocks.
            _slotEvent.Reset();

            if (handlers != null)
                handlers.OnWaitingForEid();

            while (true)
            {
                try
                {
                    // Blocks until a slot event occurs. Afterwards the slots are queried again,
                    // because an event may also be a removal.
                    Pkcs11Module.WaitForSlotEvent(false);
                }
                catch
                {
                    // assume no smartcard reader service
                    if (handlers != null)
                        handlers.OnNoSmartCardReaderFound();
                    // Ends the thread without setting the event.
                    break;
                }
                
                if (GetSlotsWithToken().Length > 0)
                {
                    _slotEvent.Set();
                    return;
                }
                
                _slotEvent.Reset();
                handlers?.OnWaitingForEid?.Invoke();
            }
        }

        public static void SetLanguage(CultureInfo culture)
        {
            try
            {
                using RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default);
                using RegistryKey key = baseKey.CreateSubKey(@"SOFTWARE\BEID\general");
                // Stores the two-letter ISO code, such as "fr" for fr-BE, under the current user's
                // key. Registry failures are swallowed.
                key.SetValue("language", culture.TwoLetterISOLanguageName);
            }
            catch { }
        }
    }
}
