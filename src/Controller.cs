/*
 * Runs the client side of a message exchange with a signing service on a BackgroundWorker and
 * reports every step to the view. DoWork sends a Hello, optionally switches to multi-signing,
 * waits for an eID in a reader, then loops, handing each server request to an operation built by
 * the operation factory, until a FinishedMessage arrives. Error codes and exceptions become status
 * texts on the view. Every outgoing message passes through SendMessage, which checks allowed
 * response types and has the protocol state machine check request and response. SendCancelMessage
 * reads the same protocol context to pick a cancel message, and RunAsync exposes the worker run as
 * a Task.
 */
using eIDSigner.Exceptions;
using eIDSigner.Interfaces;
using eIDSigner.Logging;
using eIDSigner.Operations;
using eIDSigner.UI;
using Net.Sf.Pkcs11;
using Net.Sf.Pkcs11.Wrapper;
using Serilog;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using eIDSigner.Properties;
using eIDSigner.Shared.Enums;
using eIDSigner.Shared.Messages;
using eIDSigner.Shared.Protocol;

namespace eIDSigner
{
    /// <summary>
    /// Controller
    /// Implements the C part of the MVC pattern, is the client side of the signing protocol
    /// </summary>
    internal class Controller
    {
        private readonly ILogger _logger = LoggerFactory.Create<Controller>();
        private readonly BackgroundWorker _runWorker;
        private readonly IMessageService _messageService;
        private readonly IOperationFactory _operationFactory;
        private readonly IProtocolContext _protocolContext;
        private readonly ProtocolStateMachine _protocolStateMachine;
        private readonly SlotEventHandlers _slotEventHandlers;
        /// <summary>
        /// Created by RunAsync and completed by RunWorkerCompleted; it stays null when the worker
        /// was started through Run, and RunWorkerCompleted then returns without doing anything.
        /// </summary>
        private TaskCompletionSource<object?>? _runCompletion;

        public IView View { get; }

        public ISigner Signer { get; }

        public Controller(IView view, ISigner signer, IMessageService messageService, IOperationFactory operationFactory)
        {
            View = view;
            Signer = signer;
            _messageService = messageService;
            _operationFactory = operationFactory;

            // The state machine is built on the same context that SendCancelMessage reads, so both
            // see one protocol state.
            _protocolContext = new LocalProtocolContext(View);
            _protocolStateMachine = new ProtocolStateMachine(_protocolContext);

            // Passed to Signer.WaitForSlotEvents in DoWork, turning "no card yet" and "no reader"
            // into status texts.
            _slotEventHandlers = new SlotEventHandlers
            {
                OnWaitingForEid = () => View.SetStatusMessage(Status.normal, Resources.insertCardQuestion),
                OnNoSmartCardReaderFound = () => View.SetStatusMessage(Status.error, Resources.connectReader)
            };

            // DoWork runs on a thread-pool thread, so every view call made from it comes from
            // outside the UI thread.
            _runWorker = new BackgroundWorker
            {
                WorkerReportsProgress = true,
                WorkerSupportsCancellation = true,
            };

            _runWorker.DoWork += new DoWorkEventHandler(DoWork);
        }

        /// <summary>
        /// Starts the worker without a completion Task; calling it while the worker is still busy
        /// makes RunWorkerAsync throw InvalidOperationException.
        /// </summary>
        public void Run()
        {
            _runWorker.RunWorkerAsync();
        }

        private void DoWork(object? sender, DoWorkEventArgs e)
        {
            _logger.Information("Backgroundworker process started");
            App.SetLanguage();

            try
            {
                ShowEnvironment();

                View.SetDocumentTitle(string.Empty);
                View.SetStatusMessage(Status.normal, Resources.connecting);

                // The language is the lowercased two-letter code of the current culture, as
                // returned by GetUserLanguage.
                var request = new HelloMessage {Language = GetUserLanguage()};
                var response = SendMessage(request);

                bool multiSigning = false;
                // A MultiSign count above 1 means several documents, for example 3; a count of 0
                // or 1 keeps the single-document path.
                if (response is ProtocolMessage helloResponse && helloResponse.MultiSign > 1)
                {
                    // MultiSigning
                    multiSigning = true;
                    _logger.Information("MultiSigning is enabled");
                    Signer.AllowCertificateCaching = true;
                    View.SetTotalNumberOfDocuments(helloResponse.MultiSign);

                    // The warning is shown only when the server asks for it. A refusal sends the
                    // cancel that fits the current state and replaces the response with a local
                    // FinishedMessage(userCancelled), so the loop is skipped and the error switch
                    // shows the cancel text.
                    if (helloResponse.ShowMultiSignWarning && !View.ConfirmMultiSign())
                    {
                        // User cancel
                        _logger.Information("User cancelled MultiSigning");
                        SendCancelMessage();
                        response = new FinishedMessage(ErrorCode.userCancelled);
                    }
                }

                // Waits for a card only when the exchange goes on; a FinishedMessage from the
                // Hello, or a refused multi-sign, skips the wait.
                if (!(response is FinishedMessage))
                {
                    _logger.Information("Start waiting for eID in smartcard reader");
                    Signer.WaitForSlotEvents(_slotEventHandlers);
                    _logger.Information("Found eID in smartcard reader");
                }

                // The three type checks run in order within one pass, and each branch reassigns
                // response, so a response produced by an earlier branch can be handled by a later
                // branch in the same pass.
                while (response is not FinishedMessage)
                {
                    if (response is SignCertificatesRequestMessage signCertificatesRequest)
                    {
                        response = _operationFactory.Create<SignCertificatesOperation>(this).Process(signCertificatesRequest);
                    }

                    if (response is SignRequestMessage signRequest)
                    {
                        View.SetDocumentTitle(signRequest.Description);
                        // The second argument is true only when multi-signing is off.
                        response = _operationFactory.Create<SignOperation>(this).Process(signRequest, multiSigning == false);

                        // Only for multi signing
                        View.IncreaseNumberOfDocumentsProcessed();
                    }

                    if (response is WaitForLockMessage waitForLockMessage)
                    {
                        response = _operationFactory.Create<WaitForLockOperation>(this).Process(waitForLockMessage);
                    }
                }

                // Only a non-zero error code reaches this switch; ErrorCode.none falls through to
                // the "done" status and Exit. Every case except userCannotSignError returns
                // without Exit, so the window stays open showing the error.
                if (response is FinishedMessage finishedMessage && finishedMessage.ErrorCode != ErrorCode.none)
                {
                    switch (finishedMessage.ErrorCode)
                    {
                        case ErrorCode.securityError:
                            View.AddDetailMessage("Something wrong with your certificate", true);
                            View.SetStatusMessage(Status.error, Resources.securityError);
                            break;
                        case ErrorCode.certificateExpired:
                            View.SetStatusMessage(Status.error, Resources.certificateExpiredError);
                            break;
                        case ErrorCode.certificateRevoked:
                            View.SetStatusMessage(Status.error, Resources.certificateRevokedError);
                            break;
                        case ErrorCode.certificateNotTrusted:
                            View.SetStatusMessage(Status.error, Resources.certificateNotTrusted);
                            break;
                        case ErrorCode.eidInvalidatedErrorCode:
                            View.SetStatusMessage(Status.error, Resources.authorizationError);
                            break;
                        case ErrorCode.userCancelled:
                            View.SetStatusMessage(Status.error, Resources.userCancelledError);
                            break;
                        case ErrorCode.userCannotSignError:
                            View.SetStatusMessage(Status.error, Resources.serverRejectedError);
                            // The server's own error text is shown in a popup before the
                            // application shuts down.
                            View.ShowMessage(finishedMessage.ErrorMessage, "Warning");
                            View.Exit();
                            break;
                        default:
                            // Unlisted codes get the generic text, and the raw code goes to the
                            // detail log for diagnosis.
                            View.SetStatusMessage(Status.error, Resources.genericError);
                            View.AddDetailMessage("Error code @ finish: " + finishedMessage.ErrorCode, true);
                            break;
                    }

                    return;
                }
            }
            catch (AggregateException exception)
            {
                // Each inner exception is logged as its own detail line.
                View.SetStatusMessage(Status.error, Resources.genericError);
                View.AddDetailMessage("AggregateException occurred:", true);
                foreach (var ex in exception.InnerExceptions)
                {
                    View.AddDetailMessage("Exception: " + ex, true);
                }
                return;
            }
            catch (System.Security.SecurityException exception)
            {
                View.SetStatusMessage(Status.error, Resources.securityError);
                View.AddDetailMessage("SecurityException: " + exception, true);
                return;
            }
            catch (TokenException exception)
            {
                // A cancelled-function code maps to the user-cancelled text, a numeric code of 225
                // maps to the token-not-recognized text, and every other token error maps to the
                // card error text.
                var message = exception.ErrorCode == CKR.FUNCTION_CANCELED
                    ? Resources.userCancelledError
                    : ((int) exception.ErrorCode == 225 ? Resources.tokenNotRecognized : Resources.cardError);
                View.SetStatusMessage(Status.error, message);
                View.AddDetailMessage("TokenException: " + exception, true);
                return;
            }
            catch (ExposableMessageException exception)
            {
                View.SetStatusMessage(Status.error, exception.Message);
                View.AddDetailMessage("Exception: " + exception, true);
                return;
            }
            catch (FatalException exception)
            {
                // The only catch that also shows a popup, with the exception's own text and level,
                // and then exits.
                View.SetStatusMessage(Status.error, exception.Message);
                View.AddDetailMessage("Exception: " + exception, true);
                View.ShowMessage(exception.PopupMessage, exception.PopupLevel);
                View.Exit();
                return;
            }
            catch (Exception exception)
            {
                View.SetStatusMessage(Status.error, Resources.genericError);
                View.AddDetailMessage("Exception: " + exception, true);
                return;
            }

            // Reached only when the loop ended with a FinishedMessage whose ErrorCode is none.
            View.SetStatusMessage(Status.normal, Resources.done);
            View.Exit();
        }

        /// <summary>
        /// Returns the slot the signer already holds. Otherwise it waits for an eID and counts the
        /// slots with a token: 0 gives null, 1 gives that slot, and 2 or more let the user choose
        /// in a dialog.
        /// </summary>
        public Slot? WaitForEid()
        {
            if (Signer.Slot != null)
            {
                return Signer.Slot;
            }

            View.SetStatusMessage(Status.normal, Resources.detectingCard);
            Signer.WaitForEid();

            var slots = Signer.GetSlotsWithToken();

            switch (slots.Length)
            {
                case 0:
                    return null;
                case 1:
                    return slots[0];
            }

            return View.SelectEid(Signer);
        }

        /// <summary>
        /// Chooses the cancel message from the current protocol state; unknown and other states
        /// send nothing. Exceptions are shown on the view rather than rethrown, so a caller such as
        /// the window's Closed handler does not fail.
        /// </summary>
        public void SendCancelMessage()
        {
            try
            {
                var state = _protocolContext.GetProtocolState();
                if (state == ProtocolState.unknown) return;
                switch (state)
                {
                    case ProtocolState.lockAwaited:
                        SendMessage<WaitForLockCancelledMessage>();
                        break;

                    case ProtocolState.waitForSignCertificates:
                        SendMessage<SignCertificatesCancelledMessage>();
                        break;

                    case ProtocolState.waitForServerSignature:
                        SendMessage<SignatureCancelledMessage>();
                        break;
                }
            }
            catch (Exception exception)
            {
                View.SetStatusMessage(Status.error, Resources.genericError);
                View.AddDetailMessage("Exception: " + exception, true);
            }
        }

        /// <summary>
        /// Writes process, runtime, OS, culture and service URL details into the detail log before
        /// any message is sent.
        /// </summary>
        private void ShowEnvironment()
        {
            View.AddDetailMessage("Path to executable: " + Environment.GetCommandLineArgs()[0], true);
            View.AddDetailMessage("Commandline: " + Environment.CommandLine, true);
            View.AddDetailMessage("Product Version: " + System.Reflection.Assembly.GetCallingAssembly().GetName().Version, true);
            View.AddDetailMessage("64-bit process: " + Environment.Is64BitProcess, true);
            View.AddDetailMessage("CLR Version: " + Environment.Version, true);
            View.AddDetailMessage("OS Platform: " + Environment.OSVersion.Platform, true);
            View.AddDetailMessage("OS ServicePack: " + Environment.OSVersion.ServicePack, true);
            View.AddDetailMessage("OS Version: " + Environment.OSVersion.Version, true);
            View.AddDetailMessage("OS VersionString: " + Environment.OSVersion.VersionString, true);
            View.AddDetailMessage("OS 64-bit: " + Environment.Is64BitOperatingSystem, true);
            View.AddDetailMessage("Current time: " + DateTime.Now, true);
            View.AddDetailMessage("CurrentCulture: " + CultureInfo.CurrentCulture.Name, true);
            View.AddDetailMessage("CurrentUICulture: " + CultureInfo.CurrentUICulture.Name, true);
            View.AddDetailMessage("Service Url: " + _messageService.GetServiceUri(), true);
        }

        /// <summary>
        /// For example, a current culture of "nl-BE" gives "nl".
        /// </summary>
        private static string GetUserLanguage()
        {
            return CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToLower();
        }

        /// <summary>
        /// Steps in order: require a ResponsesAllowed attribute on the message type, let the state
        /// machine check the request, send it, reject a response whose type is not in the
        /// attribute's list, log it, then let the state machine check the response. A disallowed
        /// response throws before the state machine sees it.
        /// </summary>
        public object SendMessage(ProtocolMessage message)
        {
            View.AddDetailMessage("Sending message: " + message.GetType().Name, true);

            var customAttribute = message.GetType().GetCustomAttribute<Shared.Attributes.ResponsesAllowed>();
            if (customAttribute == null)
            {
                throw new ApplicationException("Message should have a ResponsesAllowed attribute");
            }

            _protocolStateMachine.CheckRequestMessage(message);

            var response = _messageService.SendMessage(message);
            if (!customAttribute.Value.Contains(response.GetType()))
            {
                throw new ApplicationException("Response not of correct type: " + response.GetType().Name);
            }

            View.AddDetailMessage("Response message: " + response.GetType().Name, true);

            _protocolStateMachine.CheckResponseMessage(response);

            return response;
        }

        /// <summary>
        /// The type check is exact, so a response of a subclass of T is rejected.
        /// </summary>
        public T SendMessage<T>(ProtocolMessage message)
        {
            var response = SendMessage(message);
            if (response.GetType() != typeof(T))
            {
                throw new ApplicationException("Response message not of type " + typeof(T).Name);
            }

            return (T) response;
        }

        /// <summary>
        /// Sends a default-constructed message of type T; SendCancelMessage uses this form.
        /// </summary>
        public object? SendMessage<T>() where T : ProtocolMessage, new()
        {
            var message = new T();
            return SendMessage(message);
        }

        internal Task RunAsync()
        {
            // RunContinuationsAsynchronously keeps code awaiting this Task from running inline
            // inside RunWorkerCompleted.
            _runCompletion = new TaskCompletionSource<object?>(TaskCreationOptions.RunContinuationsAsynchronously);
            _runWorker.RunWorkerCompleted += RunWorkerCompleted;
            _runWorker.RunWorkerAsync();
            return _runCompletion.Task;
        }

        /// <summary>
        /// Maps the worker outcome onto the Task: an error faults it, a cancellation cancels it,
        /// and otherwise it completes with null.
        /// </summary>
        private void RunWorkerCompleted(object? sender, RunWorkerCompletedEventArgs e)
        {
            if (_runCompletion == null)
            {
                return;
            }

            if (e.Error != null)
            {
                _runCompletion.TrySetException(e.Error);
                return;
            }

            if (e.Cancelled)
            {
                _runCompletion.TrySetCanceled();
                return;
            }

            _runCompletion.TrySetResult(null);
        }
    }
}
