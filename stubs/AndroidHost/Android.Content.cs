// Stand-in of Mono.Android's Android.Content, .Content.PM and .Preferences (no Android SDK can be had
// here): the app's context on the phone (AndroidHost.Phone), intents, and saved preferences.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Telephony;
using AndroidHost;
using Uri = Android.Net.Uri;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string TelephonyService = "phone";
        internal readonly Phone Phone = Phone.Current;

        public Context ApplicationContext => Phone.Application;
        public string PackageName => (string)Phone.Manifest.Attribute("package");
        public PM.PackageManager PackageManager => new PM.PackageManager(Phone);

        public Java.IO.File GetExternalFilesDir(string type) =>
            new Java.IO.File(Directory.CreateDirectory(Path.Combine(Phone.DataDir, "files", type ?? "")).FullName);

        /// <summary>
        /// Does nothing in this stub. On Android, this grants the package access to the URI.
        /// </summary>
        public void GrantUriPermission(string toPackage, Uri uri, ActivityFlags modeFlags) { }

        /// <summary>
        /// Any name other than "phone" gives null here, while Android also returns services such as
        /// the connectivity or notification managers.
        /// </summary>
        public Java.Lang.Object GetSystemService(string name) => name == TelephonyService ? new TelephonyManager() : null;

        public void StartActivity(Type type) => Phone.Launch(type);

        public void StartActivity(Intent intent) => Phone.Launch(intent);
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 1,
        ClearTask = 0x8000,
        NewTask = 0x10000000,
        NoHistory = 0x40000000,
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ExtraEmail = "android.intent.extra.EMAIL";

        private readonly string action;
        private readonly Dictionary<string, string[]> extras = new Dictionary<string, string[]>();
        private Uri data;
        private string type;

        public Intent(string action, Uri uri = null)
        {
            this.action = action;
            data = uri;
        }

        public Intent SetDataAndType(Uri data, string type)
        {
            this.data = data;
            return SetType(type);
        }

        public Intent SetType(string type)
        {
            this.type = type;
            return this;
        }

        public Intent PutExtra(string name, string[] value)
        {
            extras[name] = value;
            return this;
        }

        /// <summary>
        /// The flags are dropped and the intent is returned unchanged, whereas Android records them
        /// on the intent.
        /// </summary>
        public Intent AddFlags(ActivityFlags flags) => this;

        public override string ToString() => $"{action} data={data} type={type}" +
            string.Concat(extras.Select(e => $" {e.Key}={string.Join(",", e.Value)}"));
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        bool GetBoolean(string key, bool defValue);
        void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
        void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
    }

    public interface ISharedPreferencesOnSharedPreferenceChangeListener
    {
        void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key);
    }

    public class DialogClickEventArgs : EventArgs
    {
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
        ScreenSize = 1024,
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    public class PackageManager : Java.Lang.Object
    {
        private readonly Phone phone;

        internal PackageManager(Phone phone) => this.phone = phone;

        /// <summary>
        /// The package name and flags are ignored and the version name comes from the manifest.
        /// Android throws NameNotFoundException for a package that is not installed.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, int flags) =>
            new PackageInfo { VersionName = (string)phone.Manifest.Attribute(Phone.AndroidNs + "versionName") };
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string VersionName { get; internal set; }
    }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) => context.Phone.Preferences;
    }

    public class Preference : Java.Lang.Object
    {
        public string Key { get; internal set; }
        public string Title { get; internal set; }
        public string Summary { get; set; }
        public ISharedPreferences SharedPreferences { get; internal set; }

        /// <summary>
        /// The value that the preference's editor makes of typed text.
        /// </summary>
        internal virtual object Parse(string text) => text;
    }

    public class EditTextPreference : Preference
    {
    }

    public class CheckBoxPreference : Preference
    {
        internal override object Parse(string text) => bool.Parse(text);
    }

    public class PreferenceScreen : Java.Lang.Object
    {
        internal readonly List<Preference> Preferences = new List<Preference>();
        public ISharedPreferences SharedPreferences { get; internal set; }
    }

    public class PreferenceFragment : App.Fragment
    {
        public PreferenceScreen PreferenceScreen { get; private set; }

        /// <summary>
        /// Reads the app's Resources/xml file whose Resource.Xml constant is the id.
        /// </summary>
        public void AddPreferencesFromResource(int preferencesResId)
        {
            var phone = Activity.Phone;
            PreferenceScreen = new PreferenceScreen { SharedPreferences = phone.Preferences };
            foreach (var element in phone.XmlResource(preferencesResId).Elements())
            {
                var preference = (Preference)Activator.CreateInstance(
                    typeof(Preference).Assembly.GetType("Android.Preferences." + element.Name.LocalName, true));
                // Only key and title are read. Android also applies attributes such as
                // android:summary and android:defaultValue.
                preference.Key = (string)element.Attribute(Phone.AndroidNs + "key");
                preference.Title = (string)element.Attribute(Phone.AndroidNs + "title");
                preference.SharedPreferences = phone.Preferences;
                PreferenceScreen.Preferences.Add(preference);
            }
        }

        public Preference FindPreference(string key) => PreferenceScreen.Preferences.FirstOrDefault(p => p.Key == key);
    }
}
