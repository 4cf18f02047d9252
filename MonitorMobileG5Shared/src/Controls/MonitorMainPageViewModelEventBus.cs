/*
 * Connects the view model to the web view in two ways: a barcode result raised by the view model
 * is written into the page through the script injector, and a back press is forwarded to the web
 * view.
 */
using Monitor.MobileG5.Shared.ViewModels;

namespace Monitor.MobileG5.Shared.Controls
{
    public class MonitorMainPageViewModelEventBus
    {
        private readonly IMonitorMainPageViewModel viewModel;
        private readonly IMonitorWebView webView;
        private readonly IScriptInjector scriptInjector;
        
        public MonitorMainPageViewModelEventBus(IMonitorMainPageViewModel viewModel, IMonitorWebView webView, IScriptInjector scriptInjector)
        {
            this.viewModel = viewModel;
            this.viewModel.HasBarcodeScanningResult += ViewModel_HasBarcodeScanningResult;
            this.webView = webView;
            this.scriptInjector = scriptInjector;
        }

        public bool GoBack()
        {
            var handled = false;
            // handled becomes true only if a subscriber calls the callback with true before
            // RequestBackNavigation returns. With no subscriber, or a deferred callback, this
            // returns false.
            webView.RequestBackNavigation(couldNavigateBack =>
            {
                handled = couldNavigateBack;
            });
            return handled;
        }

        private void ViewModel_HasBarcodeScanningResult(object sender, string e)
        {
            // The target field comes from the view model's ScannerInputId, not from the event.
            scriptInjector.InjectBarcodeScanningResultScript(webView, e, viewModel.ScannerInputId);
        }
    }
}
