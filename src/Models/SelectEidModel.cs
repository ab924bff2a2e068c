/*
 * Holds the eID selection view's state: a loader visibility and a list of eID entries, which
 * callers refill by calling Reset and then Add. Every list change and every LoaderVisibility set
 * raises PropertyChanged.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;

namespace eIDSigner.Models
{
    public class SelectEidModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Stays at the enum default, Visible, until it is set.
        /// </summary>
        private Visibility _loaderVisibility;
        public Visibility LoaderVisibility
        {
            get { return _loaderVisibility; }
            set
            {
                _loaderVisibility = value;
                OnPropertyChanged(nameof(LoaderVisibility));
            }
        }

        public ObservableCollection<EidModel> EidList { get; private set; }

        public SelectEidModel()
        {
            EidList = new ObservableCollection<EidModel>();
            EidList.CollectionChanged += (sender, args) => OnPropertyChanged(nameof(EidList));
        }

        public void Reset()
        {
            EidList.Clear();
        }

        public void Add(EidModel eid)
        {
            EidList.Add(eid);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
