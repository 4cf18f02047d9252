// Stand-in of Mono.Android's Android.Webkit, .Net and .Telephony, and of the support library's
// FileProvider (no Android SDK can be had here). The web view renders nothing: it keeps the loaded
// addresses, the page's JavaScript interfaces, and shows each script that the app runs in the page.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Views;
using AndroidHost;
using Java.Interop;
using Uri = Android.Net.Uri;

namespace Android.Webkit
{
    [AttributeUsage(AttributeTargets.Method)]
    public class JavascriptInterfaceAttribute : Attribute
    {
    }

    public interface IValueCallback
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public interface IWebResourceRequest
    {
        Uri Url { get; }
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool SafeBrowsingEnabled { get; set; }
        public bool JavaScriptEnabled { get; set; }
        public bool DomStorageEnabled { get; set; }
        public bool AllowFileAccess { get; set; }
        public bool JavaScriptCanOpenWindowsAutomatically { get; set; }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => false;
    }

    public class WebChromeClient : Java.Lang.Object
    {
    }

    public class WebView : View
    {
        private readonly List<string> history = new List<string>();
        private readonly Dictionary<string, Java.Lang.Object> javascriptInterfaces = new Dictionary<string, Java.Lang.Object>();
        private readonly Queue<IValueCallback> waitingForAnswers = new Queue<IValueCallback>();
        private WebViewClient client = new WebViewClient();
        private int current = -1;

        public WebView(Context context) : base(context) { }

        public WebSettings Settings { get; } = new WebSettings();
        public string Url => current >= 0 ? history[current] : null;

        public void SetWebViewClient(WebViewClient client) => this.client = client;
        /// <summary>
        /// Drops the client, which Android keeps to report page events.
        /// </summary>
        public void SetWebChromeClient(WebChromeClient client) { }
        public void AddJavascriptInterface(Java.Lang.Object obj, string interfaceName) => javascriptInterfaces[interfaceName] = obj;
        public void RemoveJavascriptInterface(string interfaceName) => javascriptInterfaces.Remove(interfaceName);

        public void LoadUrl(string url)
        {
            history.RemoveRange(current + 1, history.Count - current - 1);
            history.Add(url);
            current++;
        }

        public bool CanGoBack() => current > 0;

        public void GoBack()
        {
            if (CanGoBack()) current--;
        }

        /// <summary>
        /// Runs nothing: the script is logged and its callback waits until Answer, where Android
        /// runs it in the page and returns its result.
        /// </summary>
        public void EvaluateJavascript(string script, IValueCallback resultCallback)
        {
            Context.Phone.Log($"script: {script}");
            if (resultCallback != null) waitingForAnswers.Enqueue(resultCallback);
        }

        /// <summary>
        /// The page's answer, a JSON value as Android hands it on, to the oldest script that waits for one.
        /// </summary>
        public void Answer(string json) => waitingForAnswers.Dequeue().OnReceiveValue(new JsonValue(json));

        /// <summary>
        /// A tapped link loads only when the client does not take it.
        /// </summary>
        internal void Tap(string url)
        {
            if (!client.ShouldOverrideUrlLoading(this, new WebResourceRequest(Uri.Parse(url))))
            {
                LoadUrl(url);
            }
        }

        /// <summary>
        /// The page calls a JavaScript interface's method by its exported name, off the main thread.
        /// </summary>
        internal void Call(string name, params object[] arguments)
        {
            // Searches every added object for the first [JavascriptInterface] method with this
            // [Export] name, where Android reaches methods only through the name the object was
            // added under.
            var call = javascriptInterfaces.Values
                .SelectMany(o => o.GetType().GetMethods().Select(m => (Target: o, Method: m)))
                .FirstOrDefault(c => c.Method.IsDefined(typeof(JavascriptInterfaceAttribute))
                    && c.Method.GetCustomAttribute<ExportAttribute>()?.Name == name);
            if (call.Method == null)
            {
                Context.Phone.Log($"the page has no {name} to call");
                return;
            }

            Context.Phone.Background(() =>
            {
                var result = call.Method.Invoke(call.Target, arguments);
                if (call.Method.ReturnType != typeof(void)) Context.Phone.Log($"{name}: {result}");
            });
        }

        private class JsonValue : Java.Lang.Object
        {
            private readonly string json;

            public JsonValue(string json) => this.json = json;

            public override string ToString() => json;
        }

        private class WebResourceRequest : Java.Lang.Object, IWebResourceRequest
        {
            public WebResourceRequest(Uri url) => Url = url;

            public Uri Url { get; }
        }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private readonly string text;

        private Uri(string text) => this.text = text;

        public static Uri Parse(string uriString) => new Uri(uriString);

        public override string ToString() => text;
    }

    public class MailTo : Java.Lang.Object
    {
        public string To { get; private set; }

        /// <summary>
        /// Keeps the raw text between mailto: and any '?', and throws FormatException where Android
        /// throws its ParseException.
        /// </summary>
        public static MailTo Parse(string url) => url.StartsWith("mailto:")
            ? new MailTo { To = url.Substring(7).Split('?')[0] }
            : throw new FormatException($"not a mailto: link: {url}");
    }
}

namespace Android.Telephony
{
    public enum PhoneType
    {
        None,
        Gsm,
    }

    public class TelephonyManager : Java.Lang.Object
    {
        /// <summary>
        /// Always GSM, whatever the device.
        /// </summary>
        public PhoneType PhoneType => PhoneType.Gsm;
    }
}

namespace Android.Support.V4.Content
{
    public class FileProvider : Java.Lang.Object
    {
        /// <summary>
        /// As on Android: only for an authority that the manifest declares, and a file under a path
        /// that the provider's paths resource names.
        /// </summary>
        public static Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            var phone = context.Phone;
            var provider = phone.Manifest.Descendants("provider")
                .FirstOrDefault(p => (string)p.Attribute(Phone.AndroidNs + "authorities") == authority)
                ?? throw new ArgumentException($"Couldn't find meta-data for provider with authority {authority}");
            var paths = phone.XmlResource((string)provider.Element("meta-data").Attribute(Phone.AndroidNs + "resource"));
            // Reads only external-files-path roots; Android's FileProvider also takes files-path,
            // cache-path and others.
            foreach (var path in paths.Elements("external-files-path"))
            {
                var root = Path.Combine(context.GetExternalFilesDir(null).AbsolutePath, (string)path.Attribute("path"))
                    .TrimEnd('/') + "/";
                if (file.AbsolutePath.StartsWith(root))
                {
                    return Uri.Parse($"content://{authority}/{(string)path.Attribute("name")}/{file.AbsolutePath.Substring(root.Length)}");
                }
            }

            throw new ArgumentException($"Failed to find configured root that contains {file.AbsolutePath}");
        }
    }
}
