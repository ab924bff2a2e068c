/*
 * Holds the main window's bindable state: status text and error flag, multi-sign text, document
 * title, progress range and value, log expansion, and a log of detail messages. Each setter stores
 * its value and raises PropertyChanged, even when the value is unchanged. AddMessage may be called
 * from any thread, because it uses the same lock that the constructor registers for WPF collection
 * synchronization.
 */
using eIDSigner.UI;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;

namespace eIDSigner.Models
{
    public class MainViewModel : INotifyPropertyChanged
    {
        private string _statusMessage;
        public string StatusMessage
        {
            get => _statusMessage;
            set
            {
                _statusMessage = value;
                OnPropertyChanged(nameof(StatusMessage));
            }
        }

        private bool _isErrorStatus;
        public bool IsErrorStatus
        {
            get => _isErrorStatus;
            set
            {
                _isErrorStatus = value;
                OnPropertyChanged(nameof(IsErrorStatus));
            }
        }

        private bool _isMultiSign;
        public bool IsMultiSign
        {
            get => _isMultiSign;
            set
            {
                _isMultiSign = value;
                OnPropertyChanged(nameof(IsMultiSign));
            }
        }

        private string _multiSignMessage;
        public string MultiSignMessage
        {
            get => _multiSignMessage;
            set
            {
                _multiSignMessage = value;
                OnPropertyChanged(nameof(MultiSignMessage));
            }
        }

        private string _documentTitle;
        public string DocumentTitle
        {
            get => _documentTitle;
            set
            {
                _documentTitle = value;
                OnPropertyChanged(nameof(DocumentTitle));
            }
        }

        private bool _progressIsIndeterminate;
        public bool ProgressIsIndeterminate
        {
            get => _progressIsIndeterminate;
            set
            {
                _progressIsIndeterminate = value;
                OnPropertyChanged(nameof(ProgressIsIndeterminate));
            }
        }

        /// <summary>
        /// The constructor sets the range to 0 to 1 with a value of 0, so a determinate bar starts
        /// empty with a non-zero range.
        /// </summary>
        private int _progressMinimum;
        public int ProgressMinimum
        {
            get => _progressMinimum;
            set
            {
                _progressMinimum = value;
                OnPropertyChanged(nameof(ProgressMinimum));
            }
        }

        private int _progressMaximum;
        public int ProgressMaximum
        {
            get => _progressMaximum;
            set
            {
                _progressMaximum = value;
                OnPropertyChanged(nameof(ProgressMaximum));
            }
        }

        private int _progressValue;
        public int ProgressValue
        {
            get => _progressValue;
            set
            {
                _progressValue = value;
                OnPropertyChanged(nameof(ProgressValue));
            }
        }

        private bool _isLogExpanded;
        public bool IsLogExpanded
        {
            get => _isLogExpanded;
            set
            {
                _isLogExpanded = value;
                OnPropertyChanged(nameof(IsLogExpanded));
            }
        }

        /// <summary>
        /// Writers go through AddMessage so that each add happens under _messagesListLock.
        /// </summary>
        public ObservableCollection<DetailMessage> MessagesList { get; } = new ObservableCollection<DetailMessage>();
        private readonly object _messagesListLock = new();

        public MainViewModel()
        {
            StatusMessage = "";
            IsErrorStatus = false;
            MultiSignMessage = "";
            DocumentTitle = "";
            ProgressIsIndeterminate = false;
            ProgressMinimum = 0;
            ProgressMaximum = 1;
            ProgressValue = 0;
            // Re-raises every collection change as a change of the MessagesList property, so
            // PropertyChanged listeners also see log updates.
            MessagesList.CollectionChanged += (sender, args) => OnPropertyChanged(nameof(MessagesList));
            // Registers the lock with WPF so bound views take it while reading the collection.
            // Without this, WPF rejects changes made off the dispatcher thread.
            BindingOperations.EnableCollectionSynchronization(MessagesList, _messagesListLock);
        }

        public void AddMessage(DetailMessage msg)
        {
            // Null, empty or whitespace-only text is dropped; for example, a message of "  " never
            // reaches the log.
            if(string.IsNullOrWhiteSpace(msg.Message))
            {
                return;
            }

            // This is the lock registered in the constructor, so this add never overlaps WPF's
            // reads of the list.
            lock (_messagesListLock)
            {
                MessagesList.Add(msg);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
