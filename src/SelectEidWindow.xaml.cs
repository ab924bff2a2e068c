/*
 * Modal dialog that lists the available eIDs. On load the signer fills the model and the loader is
 * hidden. The SelectEid command stores the chosen EidModel and closes the window, and GetSelected
 * then returns its slot, or null when the window closed without a choice.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using eIDSigner.Interfaces;
using eIDSigner.Models;
using eIDSigner.Properties;
using Net.Sf.Pkcs11;

namespace eIDSigner
{
    public partial class SelectEidWindow : ISelectEidView
    {
        private readonly SelectEidModel _viewModel;
        private readonly ISigner _signer;

        private EidModel? _selected;

        public SelectEidWindow(ISigner signer)
        {
            InitializeComponent();

            DataContext = _viewModel = new SelectEidModel();
            Title = Properties.Resources.eIdSelectTitle;
            _signer = signer;

            Loaded += OnLoaded;
            Closing += OnClosing;
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            Activate();
            _signer.UpdateSelectEidModel(_viewModel);
            _viewModel.LoaderVisibility = Visibility.Hidden;
        }

        private void OnClosing(object? sender, CancelEventArgs cancelEventArgs)
        {
        }

        public Slot? GetSelected()
        {
            return _selected?.Slot;
        }

        private void SelectEid(object sender, ExecutedRoutedEventArgs e)
        {
            // A parameter that is not an EidModel leaves the window open with nothing selected.
            _selected = e.Parameter as EidModel;
            if (_selected == null)
            {
                return;
            }

            Close();
        }
    }
}
