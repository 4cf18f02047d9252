/*
 * Holds the main page's state. Refresh reads and verifies the settings and, for a valid new URL,
 * raises Loading and MonitorUrl through PropertyChanged. FinishedLoading clears Loading, which
 * also flips Ready. ScanBarCode passes each scan's text on through HasBarcodeScanningResult.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Monitor.MobileG5.Shared.ViewModels
{
    /// <summary>
    /// Keeps the start screen up until the page at the verified Monitor URL reports that it has
    /// loaded.
    /// </summary>
    public class MonitorMainPageViewModel : IMonitorMainPageViewModel, INotifyPropertyChanged
    {
        private readonly ISettingsHandler settingsHandler;
        /// <summary>
        /// Starts true, so Ready is false from construction until the first FinishedLoading call.
        /// </summary>
        private bool loading = true;
        private string monitorUrl;

        public event EventHandler<string> HasBarcodeScanningResult;
        public event PropertyChangedEventHandler PropertyChanged;

        public MonitorMainPageViewModel(ISettingsHandler settingsHandler)
        {
            this.settingsHandler = settingsHandler;
        }

        public bool Loading
        {
            get => loading;
            private set
            {
                loading = value;
                OnPropertyChanged(nameof(Loading));
                // Ready is derived from Loading and has no setter, so its change is raised here
                // too.
                OnPropertyChanged(nameof(Ready));
            }
        }

        public bool Ready => !Loading;

        public string MonitorUrl
        {
            get => monitorUrl;
            private set
            {
                monitorUrl = value;
                OnPropertyChanged(nameof(MonitorUrl));
            }
        }

        public string ScannerInputId { get; private set; }

        public void FinishedLoading(string url)
        {
            Loading = false;
        }

        /// <summary>
        /// A missing or failing URL shows its dialog; the same good URL again leaves the loaded
        /// page as it is.
        /// </summary>
        public async Task Refresh()
        {
            // The URL is verified only after the preferences have been read again, and URLIsValid
            // and MonitorURL are read after both steps.
            settingsHandler.SetupFromPreferences();
            await settingsHandler.VerifyUrlAsync();

            if (!settingsHandler.URLIsValid)
            {
                settingsHandler.ShowGoToSettingsDialog();
            }
            else if (settingsHandler.MonitorURL != MonitorUrl)
            {
                // Loading is raised before the URL, so listeners see the start screen requested
                // before they see the new address.
                Loading = true;
                MonitorUrl = settingsHandler.MonitorURL;
            }
        }

        public async void ScanBarCode(IMonitorBarCodeScanner scanner, string inputId)
        {
            // Stored because HasBarcodeScanningResult carries only the scanned text, so a handler
            // reads the target input from here.
            ScannerInputId = inputId;
            scanner.OnScanResult += (sender, result) => HasBarcodeScanningResult?.Invoke(this, result.Text);
            await scanner.ScanWithDefaultOptions();
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
