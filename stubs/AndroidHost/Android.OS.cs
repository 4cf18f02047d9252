// Stand-in of Mono.Android's Android.OS and Android.Runtime, and of Java.Lang, Java.IO, Java.Util
// and Java.Interop (no Android SDK can be had here). The main looper is the phone's main thread.
using System;
using System.IO;
using AndroidHost;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
    }

    /// <summary>
    /// Only the level the app compares with is named, so the device's level shows as its number.
    /// </summary>
    public enum BuildVersionCodes
    {
        O = 26,
    }

    public class Build : Java.Lang.Object
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => (BuildVersionCodes)30;
        }
    }

    public static class Environment
    {
        public const string DirectoryDownloads = "Download";
    }

    public class Looper : Java.Lang.Object
    {
        public static Looper MainLooper { get; } = new Looper();
    }

    public class Handler : Java.Lang.Object
    {
        public Handler(Looper looper) { }

        public bool Post(Action action)
        {
            Phone.Current.Post(action);
            return true;
        }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public class GeneratedEnumAttribute : Attribute
    {
    }

    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}

namespace Java.Lang
{
    public class Object
    {
    }
}

namespace Java.IO
{
    public class File : Lang.Object
    {
        public File(string path) => AbsolutePath = Path.GetFullPath(path);

        public string AbsolutePath { get; }
    }
}

namespace Java.Util
{
    public class Locale : Lang.Object
    {
        private readonly string name;

        private Locale(string name) => this.name = name;

        /// <summary>
        /// The device's language, as Android writes it ("sv_SE").
        /// </summary>
        public static Locale Default => new Locale(Phone.Current.Locale);

        public override string ToString() => name;
    }
}

namespace Java.Interop
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ExportAttribute : Attribute
    {
        public ExportAttribute(string name) => Name = name;

        public string Name { get; }
    }
}
