/*
 * WPF window acting as the view that the Controller drives. The constructor builds the HTTP
 * message service, signer, operation factory and controller. The controller starts on Loaded, is
 * released and the service disposed on Unloaded, and a cancel is sent on Closed. View methods
 * write into a MainViewModel bound as DataContext, and dialog methods marshal onto the UI thread
 * with Dispatcher.Invoke because the controller calls them from its worker thread.
 */
using System.Diagnostics;
using System.Text;
using System.Web;
using System.Windows;
using eIDSigner.UI;
using Net.Sf.Pkcs11;
using eIDSigner.Interfaces;
using Serilog;
using System.Windows.Controls;
using eIDSigner.IO;
using eIDSigner.Logging;
using eIDSigner.Models;
using eIDSigner.Operations;
using eIDSigner.Properties;
using eIDSigner.Shared.Enums;
using eIDSigner.Shared.Messages;

namespace eIDSigner
{
    public partial class MainWindow : Window, IView
    {
        private readonly ILogger _logger = LoggerFactory.Create<MainWindow>();
        private readonly MainViewModel _viewModel = new MainViewModel();

        /// <summary>
        /// Set to null on Unloaded, so the later null-conditional calls in OnLoaded and OnClosed do
        /// nothing once the window is unloaded.
        /// </summary>
        private Controller? _controller;
        private IMessageService? _messageService;
        /// <summary>
        /// Both counters start at 1, so a single-document run shows no multi-sign text; the current
        /// document index is 1-based.
        /// </summary>
        private int _totalNumberOfDocuments = 1;
        private int _numberOfCurrentDocument = 1;
        /// <summary>
        /// Mirrors ProgressValue so IncreaseProgress can count up without reading the view model.
        /// </summary>
        private int _progress;

        public MainWindow()
        {
            App.SetLanguage();
            InitializeComponent();

            DataContext = _viewModel;

            _messageService = new HttpMessageService(this, CommandLineArgsServiceUriProvider.Default,
                new Shared.Protocol.Unmarshaller(new ProtocolMessageCatalog()), new RetryPolicy(1, 2000));

            ISigner signer = SignerFactory.CreateSigner();
            var operationFactory = new OperationFactory();

            _controller = new Controller(this, signer, _messageService, operationFactory);

            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
            Closed += OnClosed;
        }

        public void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            _logger.Information("OnLoaded");
            Activate();
            _controller?.Run();
        }

        public void OnUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            _logger.Information("OnUnloaded");
            _controller = null;
            _messageService?.Dispose();
            _messageService = null;
        }

        private void OnClosed(object? sender, EventArgs eventArgs)
        {
            _logger.Information("OnClosed");
            // Tells the server the user left; the current protocol state decides which cancel
            // message, if any, is sent.
            _controller?.SendCancelMessage();
        }

        public void SetDocumentTitle(string documentTitle)
        {
            _viewModel.DocumentTitle = documentTitle;
        }

        public void AddDetailMessage(string detailMessage, bool log = true)
        {
            if (log)
            {
                _logger.Information(detailMessage);
            }
            _viewModel.AddMessage(new DetailMessage { Timestamp = DateTime.Now, Message = detailMessage });
        }

        public void SetStatusMessage(Status status, string message)
        {
            _logger.Information("Setting status to {0} (type={1})", message, status);
            _viewModel.StatusMessage = message;
            // An error status also stops the indeterminate progress bar; a later normal status
            // does not clear IsErrorStatus.
            if (status == Status.error)
            {
                _viewModel.IsErrorStatus = true;
                _viewModel.ProgressIsIndeterminate = false;
            }
        }

        public void SetProgressIndeterminate()
        {
            _viewModel.ProgressIsIndeterminate = true;
        }

        public void ResetProgress(int max)
        {
            _viewModel.ProgressMinimum = 0;
            _viewModel.ProgressMaximum = max;
            _viewModel.ProgressValue = _progress = 0;
            _viewModel.ProgressIsIndeterminate = false;
        }

        public void IncreaseProgress()
        {
            _viewModel.ProgressValue = ++_progress;
        }

        /// <summary>
        /// Builds a text such as "question / info: identity, address, photo / usage: ..." and
        /// returns true only on Yes; No is the default button.
        /// </summary>
        public bool PrivacyQuestion(bool includeAddress, bool includePhoto, string? identityUsageData)
        {
            return Dispatcher.Invoke(() =>
            {
                var stringbuilder = new StringBuilder();
                stringbuilder.AppendLine(Properties.Resources.privacyQuestion);
                stringbuilder.AppendFormat("{0}: {1}", Properties.Resources.identityInfo, Properties.Resources.identityIdentity);
                if (includeAddress)
                {
                    stringbuilder.AppendFormat(", {0}", Properties.Resources.identityAddress);
                }
                if (includePhoto)
                {
                    stringbuilder.AppendFormat(", {0}", Properties.Resources.identityPhoto);
                }
                if (identityUsageData != null)
                {
                    stringbuilder.AppendLine();
                    stringbuilder.AppendFormat("{0}: {1}", Properties.Resources.usage, identityUsageData);
                }

                return MessageBoxResult.Yes == MessageBox.Show(this, stringbuilder.ToString(), "Privacy", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
            });
        }

        public void WaitForLock(TimeSpan timeout, WaitReason reason)
        {
            // Blocked PIN and locked card get the document wait text, and every other reason gets
            // the general wait text.
            var message = reason switch
            {
                WaitReason.pinBlocked or WaitReason.cardLocked
                    => Properties.Resources.waitForDocumentMessage,
                _ => Properties.Resources.waitMessage,
            };

            SetStatusMessage(Status.normal, message);
            SetProgressIndeterminate();
        }

        public bool ConfirmSigning(string description, string digestAlgo, string mechanism)
        {
            // Returns true only when Yes is clicked; No is the default button.
            return MessageBoxResult.Yes == Dispatcher.Invoke(() => MessageBox.Show(this, $"{Properties.Resources.signQuestion} \"{description}\"?{Environment.NewLine}{Properties.Resources.signatureAlgo}: {digestAlgo}{mechanism}", Properties.Resources.signatureCreation, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No));
        }

        /// <summary>
        /// Shows the selection dialog modally on the UI thread and reads the chosen slot from the
        /// closure once the dialog closes.
        /// </summary>
        public Slot SelectEid(ISigner signer)
        {
            Slot? slot = null;
            Dispatcher.Invoke(() =>
            {
                var eidSelectionWindow = new SelectEidWindow(signer);
                eidSelectionWindow.ShowDialog();
                slot = eidSelectionWindow.GetSelected();
            });
            return slot!;
        }

        public void Exit()
        {
            _logger.Information("Exit");
            // InvokeAsync queues the shutdown without blocking the calling worker thread.
            Dispatcher.InvokeAsync(()=>Application.Current.Shutdown());
        }

        public bool ConfirmMultiSign()
        {
            // Yes is the default here, and the count shown is the total set earlier by
            // SetTotalNumberOfDocuments, which DoWork calls before this.
            return MessageBoxResult.Yes == Dispatcher.Invoke(() => MessageBox.Show(this, string.Format(Properties.Resources.confirmMultiSignMessage, _totalNumberOfDocuments), Properties.Resources.confirmMultiSignCaption, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes));
        }

        public void ShowMessage(string message, string level = "Warning")
        {
            // The level is matched case-insensitively; any level other than information or error
            // shows a warning icon.
            var image = level.ToLower() switch
            {
                "information" => MessageBoxImage.Information,
                "error" => MessageBoxImage.Error,
                _ => MessageBoxImage.Warning
            };

            Dispatcher.Invoke(() => MessageBox.Show(this, message, Properties.Resources.title, MessageBoxButton.OK, image, MessageBoxResult.OK));
        }

        public void SetTotalNumberOfDocuments(int count)
        {
            _totalNumberOfDocuments = count;
            // A total of 1 or less stores the count but leaves the multi-sign display untouched.
            if (_totalNumberOfDocuments <= 1)
            {
                return;
            }

            _viewModel.IsMultiSign = _totalNumberOfDocuments > 1;
            _viewModel.MultiSignMessage = string.Format(Properties.Resources.numberOfDocuments, _numberOfCurrentDocument, _totalNumberOfDocuments);
        }

        public void IncreaseNumberOfDocumentsProcessed()
        {
            // Stops at the total: with 3 documents the index goes 1, 2, 3 and then stays at 3.
            if (_totalNumberOfDocuments <= 1 || _numberOfCurrentDocument >= _totalNumberOfDocuments)
            {
                return;
            }

            _numberOfCurrentDocument++;
            _viewModel.MultiSignMessage = string.Format(Properties.Resources.numberOfDocuments, _numberOfCurrentDocument, _totalNumberOfDocuments);
        }

        private void CopyAll(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(string.Join(Environment.NewLine, _viewModel.MessagesList), TextDataFormat.UnicodeText);
        }

        private void SendMail(object sender, RoutedEventArgs e)
        {
            var allmessages = string.Join(Environment.NewLine, _viewModel.MessagesList);
            // The detail log is URL-encoded into the mail body, one message per line.
            var mailTo = $"mailto:{Properties.Resources.supportEmailAddress}?subject={Properties.Resources.supportEmailSubject}&body={HttpUtility.UrlEncode(allmessages)}";

            Process.Start(new ProcessStartInfo(mailTo) { UseShellExecute = true });
        }
    }
}
