/*
 * Contract the main page binds to: its Loading and Ready flags switch visibility, MonitorUrl feeds
 * the web view and relative links, and barcode scans report back through HasBarcodeScanningResult.
 */
using System;
using System.Threading.Tasks;

namespace Monitor.MobileG5.Shared.ViewModels
{
    public interface IMonitorMainPageViewModel
    {
        event EventHandler<string> HasBarcodeScanningResult;
        
        bool Loading { get; }
        string MonitorUrl { get; }
        bool Ready { get; }
        string ScannerInputId { get; }
        
        /// <summary>
        /// Called by WebViewEventBus on every page load, with the loaded URL.
        /// </summary>
        void FinishedLoading(string url);
        Task Refresh();
        /// <summary>
        /// Invoked with the data from the page's showBarcodeScanner callback.
        /// </summary>
        void ScanBarCode(IMonitorBarCodeScanner scanner, string inputId);
    }
}
