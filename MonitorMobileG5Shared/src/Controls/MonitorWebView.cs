/*
 * Defines a Xamarin.Forms view that holds no web engine itself. Outbound requests (inject script,
 * inject with result, go back) are raised as events for a subscriber to carry out, and inbound
 * notifications (page loaded, open URI, open settings) arrive through public methods that raise
 * events or call the settings handler. Pages can register named callbacks for the page to invoke,
 * and JSON models describe the messages exchanged.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Newtonsoft.Json;

namespace Monitor.MobileG5.Shared.Controls
{
    public interface IMonitorWebView
    {
        string Url { get; set; }
        void RegisterNativeCallback(string name, Action<string> action);
        void InjectJavaScript(string script);
        void InvokeNativeCallback(string name, string data);
        
        void InjectJavaScriptWithResultCallback(string script, Action<string> callback);
        void RequestBackNavigation(Action<bool> navigationCallback);

        event EventHandler<string> PageLoaded;
        event EventHandler<string> JavaScriptInjectionRequested;
        event EventHandler<string> OpenUri;
        event EventHandler<string> OpenRelativeUri;
    }

    public class MonitorWebView : View, IMonitorWebView
    {
        public string Url
        {
            get => (string)GetValue(UrlProperty);
            set => SetValue(UrlProperty, value);
        }

        /// <summary>
        /// Binds two-way by default, so changes made by the platform side can flow back to the
        /// bound source.
        /// </summary>
        public static readonly BindableProperty UrlProperty =
            BindableProperty.Create(nameof(Url), typeof(string), typeof(MonitorWebView),
                defaultValue: null,
                defaultBindingMode: BindingMode.TwoWay);

        public event EventHandler<string> PageLoaded;
        public event EventHandler<string> JavaScriptInjectionRequested;
        /// <summary>
        /// These two events exist only on the class and not on IMonitorWebView, so handlers must
        /// hold the concrete MonitorWebView.
        /// </summary>
        public event EventHandler<InjectionWithResultCallbackRequest> JavaScriptInjectionWithResultCallbackRequested;
        public event EventHandler<Action<bool>> BackNavigationWithCallbackRequested;
        public event EventHandler<string> OpenUri;
        public event EventHandler<string> OpenRelativeUri;

        private readonly ISettingsHandler settingsHandler;

        /// <summary>
        /// Callback names map to handlers. Names are case-sensitive, using the default comparer.
        /// </summary>
        Dictionary<string, Action<string>> nativeCallbacks;

        /// <summary>
        /// Action names used as keys. WebViewEventBus registers ShowBarcodeScanner as a native
        /// callback.
        /// </summary>
        public const string LoadingCompletedActionName = "loadingCompleted";
        public const string PdfDownloadRequested = "pdfDownloadRequested";
        public const string OpenUriRequested = "openUriRequested";
        public const string OpenRelativeUriRequested = "openRelativeUriRequested";
        public const string OpenSettingsRequested = "openSettingsRequested";
        public const string ShowBarcodeScanner = "showBarcodeScanner";

        public MonitorWebView(ISettingsHandler settingsHandler)
        {
            this.settingsHandler = settingsHandler;
            nativeCallbacks = new Dictionary<string, Action<string>>();
        }

        public void RegisterNativeCallback(string name, Action<string> action)
        {
            // A null or empty name is ignored. Registering the same name twice throws
            // ArgumentException from Dictionary.Add.
            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            nativeCallbacks.Add(name, action);
        }

        public void InjectJavaScript(string script)
        {
            if (string.IsNullOrEmpty(script))
            {
                return;
            }

            JavaScriptInjectionRequested?.Invoke(this, script);
        }

        public void InjectJavaScriptWithResultCallback(string script, Action<string> callback)
        {
            if (string.IsNullOrEmpty(script))
            {
                return;
            }

            // Packs the script and the callback together, so a single event argument carries both
            // to the handler.
            JavaScriptInjectionWithResultCallbackRequested?.Invoke(this, new InjectionWithResultCallbackRequest()
            {
                Script = script,
                ResultCallback = callback
            });
        }

        public void RequestBackNavigation(Action<bool> navigationCallback)
        {
            // With no subscriber the callback never runs, which is why GoBack then reports false.
            BackNavigationWithCallbackRequested?.Invoke(this, navigationCallback);
        }

        public void InvokeNativeCallback(string name, string data)
        {
            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            // Unknown or empty names are ignored without any notice.
            if (nativeCallbacks.TryGetValue(name, out var value))
            {
                value.Invoke(data);
            }
        }

        /// <summary>
        /// Inbound entry points: these are called from outside and pass the value on to subscribers
        /// such as WebViewEventBus.
        /// </summary>
        public void PageFinishedLoading(string url)
        {
            PageLoaded?.Invoke(this, url);
        }

        public void OnOpenUri(string url)
        {
            OpenUri?.Invoke(this, url);
        }

        public void OnOpenRelativeUri(string url)
        {
            OpenRelativeUri?.Invoke(this, url);
        }

        public void OnOpenSettings()
        {
            // Does not raise an event but goes straight to the injected settings handler.
            settingsHandler.ShowSettingsActivity();
        }
    }

    public class PdfDownloadRequest
    {
        [JsonProperty("fileName")]
        public string FileName { get; set; }

        [JsonProperty("payload")]
        public string Payload { get; set; }
    }

    /// <summary>
    /// JSON shape of a named action with its string data, the same pair InvokeNativeCallback takes.
    /// </summary>
    public class NativeCallbackRequest
    {
        [JsonProperty("action")]
        public string Action { get; set; }

        [JsonProperty("data")]
        public string Data { get; set; }
    }

    public class InjectionWithResultCallbackRequest
    {
        public string Script { get; set; }
        public Action<string> ResultCallback { get; set; }
    }
}
