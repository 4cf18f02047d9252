/*
 * Connects web-view events to the view model and the URI service. It reports every page load to
 * the view model, opens absolute and relative links externally, and on the first load registers
 * the showBarcodeScanner callback that starts a scan in the view model.
 */
using System;
using Monitor.MobileG5.Shared.Services;
using Monitor.MobileG5.Shared.ViewModels;

namespace Monitor.MobileG5.Shared.Controls
{
    public class MonitorMainPageWebViewEventBus
    {
        private readonly IMonitorMainPageViewModel viewModel;
        private readonly IMonitorWebView webView;
        private readonly IOpenUriService openUriService;

        public MonitorMainPageWebViewEventBus(IMonitorMainPageViewModel viewModel, IMonitorWebView webView, IOpenUriService openUriService)
        {
            this.viewModel = viewModel;
            this.webView = webView;
            this.openUriService = openUriService;
            this.webView.PageLoaded += OnPageLoaded;
            this.webView.OpenRelativeUri += OnOpenRelativeUri;
            this.webView.OpenUri += OnOpenUri;
        }

        private void OnOpenRelativeUri(object sender, string e)
        {
            // Relative paths are joined to the monitor URL with one slash, so a base ending in
            // "app" and "docs/x.pdf" give "app/docs/x.pdf".
            OnOpenUri(sender, $"{viewModel.MonitorUrl}/{e}");
        }

        private void OnOpenUri(object sender, string e)
        {
            // Strings that do not parse as absolute URIs are dropped without any notice.
            if (Uri.TryCreate(e, UriKind.Absolute, out Uri uriResult))
            {
                openUriService.OpenUri(uriResult);
            }
        }

        /// <summary>
        /// Guards the registration below, because RegisterNativeCallback adds to a Dictionary and
        /// would throw on a second load with the same name.
        /// </summary>
        bool scriptsInjected = false;

        protected void OnPageLoaded(object sender, string url)
        {
            // Runs on every load, before the guard, so the view model sees each navigation.
            viewModel.FinishedLoading(url);
            if (scriptsInjected)
            {
                return;
            }

            webView.RegisterNativeCallback(MonitorWebView.ShowBarcodeScanner, (d) =>
            {
                viewModel.ScanBarCode(new MonitorBarcodeScanner(), d);
            });

            scriptsInjected = true;
        }
    }
}
