/*
 * Hosts an Android WebView for the shared MonitorWebView element and connects the two in both
 * directions. The element asks for script injection and back navigation through events, and the
 * renderer runs these on the WebView. Page scripts call the native side through a JavaScript
 * interface. Each call is a JSON request that is handled here (page loaded, PDF download, URI and
 * settings requests) or passed on to the element's InvokeNativeCallback. NativeWebViewClient
 * catches links that LinkActionContext recognises and asks for confirmation before starting dial,
 * email or map intents. Both helper classes reach the renderer through weak references.
 */
using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.Net;
using Android.Runtime;
using Android.Telephony;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Java.Interop;
using Monitor.MobileG5.Shared;
using Monitor.MobileG5.Shared.Controls;
using Newtonsoft.Json;
using Xamarin.Forms.Platform.Android;
using AlertDialog = Android.App.AlertDialog;
using Build = Android.OS.Build;
using BuildVersionCodes = Android.OS.BuildVersionCodes;
using Environment = Android.OS.Environment;
using File = System.IO.File;
using FileProvider = Android.Support.V4.Content.FileProvider;
using Handler = Android.OS.Handler;
using Java.IO;
using Uri = Android.Net.Uri;

[assembly: Xamarin.Forms.ExportRenderer(typeof(MonitorWebView), typeof(Monitor.MobileG5.Droid.CustomRenderers.MonitorWebViewRenderer))]

namespace Monitor.MobileG5.Droid.CustomRenderers
{
    public class MonitorWebViewRenderer : ViewRenderer<MonitorWebView, WebView>
    {
        /// <summary>
        /// Global name under which the bridge object appears in page JavaScript; NativeFunction
        /// calls through this same name.
        /// </summary>
        private const string JsBridgeName = "jsBridge";

        /// <summary>
        /// JavaScript helper that wraps an action and its data into a JSON object of the form
        /// {action, data}, which InvokeAction deserializes into NativeCallbackRequest.
        /// </summary>
        private const string NativeFunction =
            "function Native(action, data){jsBridge.invokeAction(JSON.stringify({ action: action, data: data }));}";

        public MonitorWebViewRenderer(Context context) : base(context) { }

        public override Xamarin.Forms.SizeRequest GetDesiredSize(int widthConstraint, int heightConstraint)
        {
            var request = base.GetDesiredSize(widthConstraint, heightConstraint);
            // Keeps the measured width but requests zero height, so the WebView's height comes
            // from the surrounding layout rather than from its own measurement.
            request.Request = new Xamarin.Forms.Size(request.Request.Width, 0);
            return request;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<MonitorWebView> e)
        {
            base.OnElementChanged(e);

            // The native WebView is created only once; later element changes reuse the same
            // control and only swap the bridge and event subscriptions.
            if (Control == null)
            {
                var webView = new WebView(Context);

                // SafeBrowsingEnabled exists only from API 26 (Oreo), so older devices skip the
                // setting.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                {
                    webView.Settings.SafeBrowsingEnabled = false;
                }

                webView.Settings.JavaScriptEnabled = true;
                webView.Settings.DomStorageEnabled = true;
                webView.Settings.AllowFileAccess = true;
                webView.Settings.JavaScriptCanOpenWindowsAutomatically = true;

                // The client keeps a weak reference to this renderer so it can show dialogs with
                // its Context.
                webView.SetWebViewClient(new NativeWebViewClient(this));
                webView.SetWebChromeClient(new WebChromeClient());

                SetNativeControl(webView);

                webView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                    ViewGroup.LayoutParams.MatchParent);
            }

            // Removing the bridge and unsubscribing first means the old element no longer drives
            // this control, and the name is free before the new bridge is added below.
            if (e.OldElement != null)
            {
                // Cleanup old element
                Control.RemoveJavascriptInterface(JsBridgeName);
                e.OldElement.JavaScriptInjectionRequested -= JavaScriptInjectionRequested;
                e.OldElement.JavaScriptInjectionWithResultCallbackRequested -=
                    JavaScriptInjectionWithResultCallbackRequested;
                e.OldElement.BackNavigationWithCallbackRequested -= BackNavigationRequested;
            }

            if (e.NewElement != null)
            {
                // Subscribe to new Element Interaction and inject with relevant methods
                Control.AddJavascriptInterface(new JSBridge(this), JsBridgeName);
                e.NewElement.JavaScriptInjectionRequested += JavaScriptInjectionRequested;
                e.NewElement.JavaScriptInjectionWithResultCallbackRequested +=
                    JavaScriptInjectionWithResultCallbackRequested;
                e.NewElement.BackNavigationWithCallbackRequested += BackNavigationRequested;
                // Loads the element's initial URL; later Url changes arrive through
                // OnElementPropertyChanged.
                LoadUrl();
            }
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == MonitorWebView.UrlProperty.PropertyName)
            {
                LoadUrl();
            }
        }

        /// <summary>
        /// Goes back only when the WebView has history and is not on the "/#/home" route. The
        /// callback receives true when the back step was consumed here and false when the caller
        /// must handle it.
        /// </summary>
        private void BackNavigationRequested(object sender, Action<bool> navigationCallback)
        {
            if (Control.CanGoBack() && !Control.Url.Contains("/#/home"))
            {
                Control.GoBack();
                navigationCallback(true);
            }
            else
            {
                navigationCallback(false);
            }
        }

        private void JavaScriptInjectionRequested(object sender, string script)
        {
            // Runs the script without a result callback; nothing happens if the native control is
            // gone.
            Control?.EvaluateJavascript(script, null);
        }

        private void JavaScriptInjectionWithResultCallbackRequested(object sender, InjectionWithResultCallbackRequest e)
        {
            Control?.EvaluateJavascript(e.Script, new ValueCallback(e.ResultCallback));
        }

        /// <summary>
        /// Adapts a .NET Action to Android's IValueCallback. EvaluateJavascript delivers its result
        /// JSON-encoded, so a script result of "abc" arrives as "\"abc\"" and is deserialized to
        /// abc. A null value means the callback is never invoked.
        /// </summary>
        public class ValueCallback : Java.Lang.Object, IValueCallback
        {
            private readonly Action<string> callback;

            public ValueCallback(Action<string> callback) => this.callback = callback;

            public void OnReceiveValue(Java.Lang.Object value)
            {
                if (value != null)
                {
                    callback(JsonConvert.DeserializeObject<string>(value.ToString()));
                }
            }
        }

        public class JSBridge : Java.Lang.Object
        {
            /// <summary>
            /// Weak reference so the Java-side bridge object does not keep the renderer alive; once
            /// the renderer is collected, the bridge methods return null or do nothing.
            /// </summary>
            private readonly System.WeakReference<MonitorWebViewRenderer> rendererReference;

            public JSBridge(MonitorWebViewRenderer renderer) =>
                rendererReference = new System.WeakReference<MonitorWebViewRenderer>(renderer);

            [JavascriptInterface]
            [Export("getAppVersion")]
            public string GetAppVersion()
            {
                if (!rendererReference.TryGetTarget(out var target)) return null;
                return target.Context.PackageManager.GetPackageInfo(target.Context.PackageName,
                    0).VersionName;
            }

            [JavascriptInterface]
            [Export("getPlatformVersion")]
            public string GetPlatformVersion()
            {
                // Formats the text of the SDK level enum behind a fixed "[Android]: " prefix; it
                // does not need the renderer.
                return $"[Android]: {Build.VERSION.SdkInt}";
            }

            [JavascriptInterface]
            [Export("invokeAction")]
            public void InvokeAction(string data)
            {
                if (rendererReference == null || !rendererReference.TryGetTarget(out var target)) return;

                // The payload must be JSON matching NativeCallbackRequest; for some actions Data
                // is itself a further JSON string.
                var request = JsonConvert.DeserializeObject<NativeCallbackRequest>(data);

                // JavaScript interface methods run on a WebView background thread, so every piece
                // of UI or element work is posted to the main looper.
                var mainHandler = new Handler(global::Android.OS.Looper.MainLooper);

                // Each locally handled action returns early. The exception is showBarcodeScanner,
                // which falls through and is also forwarded to the element.
                if (request.Action == "loadingCompleted")
                {
                    mainHandler.Post(() => target.OnPageFinished());
                    return;
                }

                if (request.Action == "pdfDownloadRequested")
                {
                    mainHandler.Post(() =>
                    {
                        // Data holds a nested JSON object whose Payload is base64 file content and
                        // whose FileName is the name to save under.
                        var pdfRequest = JsonConvert.DeserializeObject<PdfDownloadRequest>(request.Data);
                        var decodedBytes = Convert.FromBase64String(pdfRequest.Payload);
                        // Uses the app-specific external Downloads directory, fully resolved so
                        // the prefix check below compares normalised paths.
                        var downloadsDir = Path.GetFullPath(
                            target.Context.GetExternalFilesDir(Environment.DirectoryDownloads).AbsolutePath);
                        var filePath = Path.GetFullPath(Path.Combine(downloadsDir, pdfRequest.FileName));
                        // Rejects names that resolve outside the downloads directory. For example,
                        // "../x.pdf" resolves to the parent and is silently dropped. The separator
                        // is added so a sibling such as "Download2" does not pass the prefix test.
                        if (!filePath.StartsWith(
                                downloadsDir.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar,
                                StringComparison.Ordinal))
                        {
                            return;
                        }
                        // Writes the decoded bytes, replacing any existing file with the same
                        // name.
                        File.WriteAllBytes(filePath, decodedBytes);
                        var javaFile = new Java.IO.File(filePath);

                        // FileProvider turns the file into a content URI; the authority
                        // "<package>.fileprovider" must match a provider declared in the app
                        // manifest.
                        var contentUri = FileProvider.GetUriForFile(target.Context.ApplicationContext,
                            $"{target.Context.ApplicationContext.PackageName}.fileprovider", javaFile);

                        target.Context.GrantUriPermission(target.Context.ApplicationContext.PackageName, contentUri,
                            ActivityFlags.GrantReadUriPermission);

                        var pdfOpenIntent = new Intent(Intent.ActionView);
                        pdfOpenIntent.SetDataAndType(contentUri, "application/pdf");

                        // The read grant lets the viewer app open the content URI, and NewTask is
                        // needed because the intent starts from a Context rather than an Activity.
                        pdfOpenIntent.AddFlags(ActivityFlags.GrantReadUriPermission);
                        pdfOpenIntent.AddFlags(ActivityFlags.NewTask);
                        pdfOpenIntent.AddFlags(ActivityFlags.ClearTask);
                        pdfOpenIntent.AddFlags(ActivityFlags.NoHistory);

                        // If no installed app can open PDFs, starting the activity throws, and the
                        // user sees a short toast instead.
                        try
                        {
                            target.Context.StartActivity(pdfOpenIntent);
                        }
                        catch (Exception)
                        {
                            Toast.MakeText(target.Context, "Unable to open PDF-file", ToastLength.Short).Show();
                        }
                    });
                    return;
                }

                if (request.Action == "openUriRequested")
                {
                    mainHandler.Post(() => { target.OnOpenUri(request.Data); });

                    return;
                }

                if (request.Action == "openRelativeUriRequested")
                {
                    mainHandler.Post(() => { target.OnOpenRelativeUri(request.Data); });

                    return;
                }

                if (request.Action == "openSettingsRequested")
                {
                    mainHandler.Post(() => target.OpenSettings());

                    return;
                }

                // The content view is reset on the main thread before the forwarded callback
                // below, because both are posted to the same handler in order.
                if (request.Action == "showBarcodeScanner")
                {
                    mainHandler.Post(() =>
                    {
                        Workaround.AndroidResizeOnSoftKeyboardInputWorkaround.ResetContentView(target.RootView);
                    });
                }

                // Actions with no local handler, plus showBarcodeScanner, reach the element with
                // their raw action name and data.
                mainHandler.Post(() => { target.Element.InvokeNativeCallback(request.Action, request.Data); });
            }
        }

        /// <summary>
        /// Intercepts link navigation and replaces certain links with a confirmation dialog and a
        /// system intent.
        /// </summary>
        public class NativeWebViewClient : WebViewClient
        {
            private readonly System.WeakReference<MonitorWebViewRenderer> rendererReference;

            public NativeWebViewClient(MonitorWebViewRenderer renderer) =>
                rendererReference = new System.WeakReference<MonitorWebViewRenderer>(renderer);

            public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
            {
                var url = request.Url.ToString();
                var ctx = new LinkActionContext(url);

                // Links that LinkActionContext does not classify follow normal WebView loading.
                if (ctx.LinkAction == LinkAction.Unknown)
                {
                    return base.ShouldOverrideUrlLoading(view, request);
                }

                if (!rendererReference.TryGetTarget(out var target))
                {
                    return base.ShouldOverrideUrlLoading(view, request);
                }

                var context = target.Context;

                var telephonyManager = (TelephonyManager) context.GetSystemService(Context.TelephonyService);

                // Phone links on devices without telephony are swallowed: returning true stops
                // loading, and no dialog is shown.
                if (ctx.LinkAction == LinkAction.Tel && telephonyManager.PhoneType == PhoneType.None)
                {
                    return true;
                }

                // Cancel only closes the dialog. Returning true stops the WebView from loading the
                // URL itself in either case.
                var builder = new AlertDialog.Builder(context);
                builder.SetMessage(ctx.Message);
                builder.SetNegativeButton(ctx.CancelButtonText, (s, a) => { });
                builder.SetPositiveButton(ctx.OkButtonText, PositiveButtonAction(url, ctx, context));
                builder.Show();
                return true;
            }

            /// <summary>
            /// Builds the positive-button handler, capturing the URL and context so the intent is
            /// created only when the user confirms.
            /// </summary>
            private static EventHandler<DialogClickEventArgs> PositiveButtonAction(string url, LinkActionContext ctx,
                Context context)
            {
                return (s, a) =>
                {
                    Intent intent = null;

                    if (ctx.LinkAction == LinkAction.Email)
                    {
                        MailTo.Parse(url);
                        intent = new Intent(Intent.ActionSend);
                        intent.SetType("message/rfc822");
                        intent.PutExtra(Intent.ExtraEmail, new[] {ctx.Message});
                    }
                    else if (ctx.LinkAction == LinkAction.Tel)
                    {
                        var uri = Uri.Parse(url);

                        intent = new Intent(Intent.ActionDial, uri);
                    }
                    else if (ctx.LinkAction == LinkAction.GoogleMaps)
                    {
                        var uri = Uri.Parse(url);

                        intent = new Intent(Intent.ActionView, uri);
                    }

                    // Link actions other than Email, Tel and GoogleMaps leave intent null, so
                    // confirming them starts nothing.
                    if (intent != null)
                    {
                        context.StartActivity(intent);
                    }
                };
            }
        }

        /// <summary>
        /// Triggered by the page's "loadingCompleted" bridge action rather than by WebViewClient,
        /// and reports the WebView's current URL to the element.
        /// </summary>
        private void OnPageFinished()
        {
            if (Control != null)
                Element?.PageFinishedLoading(Control.Url);
        }

        private void OnOpenUri(string url)
        {
            Element?.OnOpenUri(url);
        }

        private void OnOpenRelativeUri(string url)
        {
            Element?.OnOpenRelativeUri(url);
        }

        private void OpenSettings()
        {
            Element?.OnOpenSettings();
        }

        /// <summary>
        /// A null or empty Url is ignored. This runs when a new element attaches and whenever its
        /// Url property changes.
        /// </summary>
        private void LoadUrl()
        {
            if (!string.IsNullOrEmpty(Element?.Url))
            {
                Control?.LoadUrl(Element.Url);
            }
        }
    }
}
