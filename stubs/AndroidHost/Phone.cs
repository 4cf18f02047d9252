// Stand-in of an Android phone (no device or SDK can be had here): its one main thread, its activity
// stack and screen, its saved preferences, and the commands that a person, or the page, types.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Preferences;
using Newtonsoft.Json;
using WebView = Android.Webkit.WebView;

namespace AndroidHost
{
    public class Phone : SynchronizationContext
    {
        public const int ScreenHeight = 1920, KeyboardHeight = 720;
        internal static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        public static new Phone Current { get; private set; }

        private readonly Queue<Action> queue = new Queue<Action>();
        private readonly StringBuilder log = new StringBuilder();
        private readonly Assembly app;
        private int pending;
        private Thread mainThread;
        private CultureInfo mainCulture;

        /// <summary>
        /// Activities, and intents handed to other apps, the top last.
        /// </summary>
        internal readonly List<object> Stack = new List<object>();
        internal readonly string DataDir, AppDir, Locale;
        internal readonly XElement Manifest;
        internal readonly Android.App.Application Application;
        internal readonly SharedPreferences Preferences;
        internal bool KeyboardShown;
        internal string Camera;

        /// <summary>
        /// Installs the app: its assembly, with Properties/AndroidManifest.xml and Resources/ beside it.
        /// The device's language is the process's culture.
        /// </summary>
        public Phone(string dataDir, Assembly app)
        {
            Current = this;
            this.app = app;
            DataDir = Directory.CreateDirectory(dataDir).FullName;
            AppDir = Path.GetDirectoryName(app.Location);
            Manifest = XElement.Load(Path.Combine(AppDir, "Properties", "AndroidManifest.xml"));
            mainCulture = CultureInfo.CurrentCulture;
            Locale = mainCulture.Name.Replace('-', '_');
            Application = new Android.App.Application();
            Preferences = new SharedPreferences(Path.Combine(DataDir, "preferences.json"));
        }

        public bool Closed => Stack.Count == 0;

        public WebView WebView => (Stack.LastOrDefault() as Activity)?.Find<WebView>();

        /// <summary>
        /// Starts the activity marked MainLauncher and gives the screen once the app is idle.
        /// </summary>
        public string Start()
        {
            Launch(app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true));
            return Idle();
        }

        /// <summary>
        /// Takes one typed command once the main thread is idle, and gives the screen after it.
        /// </summary>
        public string Execute(string line)
        {
            var words = line.Trim().Split(new[] { ' ' }, 2);
            Post(() => Command(words[0], words.Length > 1 ? words[1] : "", line));
            return Idle();
        }

        private void Command(string name, string argument, string line)
        {
            var top = Stack.LastOrDefault();
            var activity = top as Activity;
            var dialog = activity?.Dialogs.LastOrDefault();
            var webView = WebView;
            var words = argument.Split(new[] { ' ' }, 2);
            var preference = (activity?.Fragments.FirstOrDefault() as PreferenceFragment)?.FindPreference(words[0]);

            if (name == "tap" && dialog != null && dialog.Buttons.Any(b => b.Text == argument))
                dialog.Click(argument);
            else if (name == "back" && dialog != null)
            {
                if (dialog.Cancelable) dialog.Hide();
            }
            else if (name == "back" && top != null)
            {
                if (activity != null) activity.OnBackPressed();
                else Finish(top);
            }
            else if (name == "set" && dialog == null && preference != null)
                Preferences.Put(preference.Key, preference.Parse(words.Length > 1 ? words[1] : ""));
            else if (name == "page" && webView != null)
                webView.Call("invokeAction", JsonConvert.SerializeObject(
                    new { action = words[0], data = words.Length > 1 ? words[1] : null }));
            else if (name == "call" && webView != null)
                webView.Call(argument);
            else if (name == "link" && dialog == null && webView != null)
                webView.Tap(argument);
            else if (name == "keyboard" && (argument == "show" || argument == "hide"))
            {
                KeyboardShown = argument == "show";
                activity?.Decor.ViewTreeObserver.DispatchGlobalLayout();
            }
            else if (name == "camera")
                Camera = argument == "" ? null : Path.GetFullPath(argument);
            else
                Log($"not taken (unknown, or nothing on the screen takes it): {line}");
        }

        internal void Launch(Type type) => Post(() =>
        {
            var attribute = type.GetCustomAttribute<ActivityAttribute>();
            var missing = new[] { attribute.Theme, attribute.Icon }.FirstOrDefault(r => !Ships(r));
            if (missing != null)
            {
                Log($"refused to start {type.Name}: the app ships no {missing}");
                return;
            }

            var activity = (Activity)Activator.CreateInstance(type);
            activity.Title = attribute.Label ?? (string)Manifest.Element("application").Attribute(AndroidNs + "label");
            Push(activity);
            activity.Create();
        });

        /// <summary>
        /// An intent that no activity of the app takes goes to another app, which comes on top.
        /// </summary>
        internal void Launch(Intent intent) => Post(() => Push(intent));

        private void Push(object next)
        {
            if (Stack.LastOrDefault() is Activity top)
            {
                top.Pause();
                if (top.GetType().GetCustomAttribute<ActivityAttribute>().NoHistory)
                {
                    Stack.Remove(top);
                    top.Destroy();
                }
            }

            Stack.Add(next);
        }

        internal void Finish(object finished)
        {
            var wasTop = Stack.LastOrDefault() == finished;
            Stack.Remove(finished);
            if (wasTop)
            {
                (finished as Activity)?.Pause();
                (Stack.LastOrDefault() as Activity)?.Resume();
            }

            (finished as Activity)?.Destroy();
        }

        private bool Ships(string resource)
        {
            if (resource == null || resource.StartsWith("@android:"))
            {
                return true;
            }

            var parts = resource.TrimStart('@').Split('/');
            var folder = Path.Combine(AppDir, "Resources", parts[0] == "style" ? "values" : parts[0]);
            return Directory.Exists(folder) && (parts[0] == "style"
                ? Directory.GetFiles(folder, "*.xml").Any(f =>
                    XElement.Load(f).Elements("style").Any(s => (string)s.Attribute("name") == parts[1]))
                : Directory.GetFiles(folder, parts[1] + ".*").Any());
        }

        /// <summary>
        /// The app's Resources/xml file named "@xml/NAME", or whose Resource.Xml constant is id.
        /// </summary>
        internal XElement XmlResource(string reference) =>
            XElement.Load(Path.Combine(AppDir, "Resources", "xml", reference.Split('/').Last() + ".xml"));

        internal XElement XmlResource(int id) => XmlResource(app.GetTypes()
            .First(t => t.Name == "Xml" && t.DeclaringType?.Name == "Resource").GetFields()
            .First(f => f.IsLiteral && (int)f.GetRawConstantValue() == id).Name);

        internal void Log(string line)
        {
            lock (log) log.AppendLine(line);
        }

        private string Screen()
        {
            var screen = new StringBuilder();
            switch (Stack.LastOrDefault())
            {
                case null:
                    screen.AppendLine("(app closed)");
                    break;
                case Intent intent:
                    screen.AppendLine($"other app: {intent}");
                    break;
                case Activity activity:
                    activity.Describe(screen);
                    break;
            }

            lock (log)
            {
                screen.Append(log);
                log.Clear();
            }

            return screen.ToString();
        }

        /// <summary>
        /// The calling thread becomes the main thread until nothing is queued for it and no async
        /// work started on it is still under way.
        /// </summary>
        private string Idle()
        {
            var callerContext = SynchronizationContext.Current;
            var callerCulture = CultureInfo.CurrentCulture;
            var callerUICulture = CultureInfo.CurrentUICulture;
            SetSynchronizationContext(this);
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = mainCulture;
            mainThread = Thread.CurrentThread;
            try
            {
                while (true)
                {
                    Action next;
                    lock (queue)
                    {
                        while (queue.Count == 0 && pending > 0) Monitor.Wait(queue);
                        if (queue.Count == 0) break;
                        next = queue.Dequeue();
                    }

                    next();
                }
            }
            finally
            {
                mainCulture = CultureInfo.CurrentUICulture;
                SetSynchronizationContext(callerContext);
                CultureInfo.CurrentCulture = callerCulture;
                CultureInfo.CurrentUICulture = callerUICulture;
            }

            return Screen();
        }

        internal bool IsMainThread => Thread.CurrentThread == mainThread;

        internal void Post(Action action)
        {
            lock (queue)
            {
                queue.Enqueue(action);
                Monitor.PulseAll(queue);
            }
        }

        /// <summary>
        /// Runs work off the main thread, as Android runs a page's calls into the app.
        /// </summary>
        internal void Background(Action action)
        {
            OperationStarted();
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try { action(); }
                catch (Exception e) { Log($"failed: {(e as TargetInvocationException)?.InnerException?.Message ?? e.Message}"); }
                finally { OperationCompleted(); }
            });
        }

        /// <summary>
        /// Queues the callback for Idle to run on the main thread, unlike the base
        /// SynchronizationContext, which hands it to the thread pool.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state) => Post(() => d(state));

        /// <summary>
        /// Gives back this same context, where the base class makes a new one, so every copy feeds
        /// the one queue.
        /// </summary>
        public override SynchronizationContext CreateCopy() => this;

        /// <summary>
        /// Counts async work that Idle waits on; the base class does nothing here.
        /// </summary>
        public override void OperationStarted()
        {
            lock (queue) pending++;
        }

        /// <summary>
        /// Pulses the waiting Idle so it can stop once the count is zero and nothing is queued.
        /// </summary>
        public override void OperationCompleted()
        {
            lock (queue)
            {
                pending--;
                Monitor.PulseAll(queue);
            }
        }
    }

    /// <summary>
    /// Saved preferences, kept in a file in the device's data folder.
    /// </summary>
    internal class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        private readonly string file;
        private readonly Dictionary<string, object> values;
        /// <summary>
        /// Held strongly; Android's SharedPreferences keeps listeners only weakly, so there an
        /// unreferenced listener can stop being called.
        /// </summary>
        private readonly List<ISharedPreferencesOnSharedPreferenceChangeListener> listeners =
            new List<ISharedPreferencesOnSharedPreferenceChangeListener>();

        public SharedPreferences(string file)
        {
            this.file = file;
            values = File.Exists(file)
                ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file))
                : new Dictionary<string, object>();
        }

        internal object Get(string key) => values.TryGetValue(key, out var value) ? value : null;

        public string GetString(string key, string defValue) => (string)Get(key) ?? defValue;

        public bool GetBoolean(string key, bool defValue) => (bool?)Get(key) ?? defValue;

        public void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener) =>
            listeners.Add(listener);

        public void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener) =>
            listeners.Remove(listener);

        internal void Put(string key, object value)
        {
            values[key] = value;
            File.WriteAllText(file, JsonConvert.SerializeObject(values));
            foreach (var listener in listeners.ToList())
            {
                listener.OnSharedPreferenceChanged(this, key);
            }
        }
    }
}
