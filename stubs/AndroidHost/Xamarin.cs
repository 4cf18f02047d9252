// Stand-in of the Android halves of Xamarin.Forms (Xamarin.Forms.Platform.Android), Xamarin.Essentials
// and Xamarin.Android.Net, which no registry serves: Forms.Init puts the phone under Xamarin.Forms'
// own netstandard assembly, and LoadApplication gives the page's elements their registered renderers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using AndroidHost;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public enum AndroidTitleBarVisibility
    {
        Default,
        Never,
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }

    public static class Forms
    {
        public static void Init(Context activity, Bundle bundle)
        {
            Device.PlatformServices = new AndroidPlatformServices(activity.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
        }

        /// <summary>
        /// Does nothing, whereas Xamarin.Forms hides the activity's title bar for Never.
        /// </summary>
        public static void SetTitleBarVisibility(Activity activity, AndroidTitleBarVisibility visibility) { }
    }

    internal class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    internal class AndroidPlatformServices : IPlatformServices
    {
        private readonly Phone phone;

        public AndroidPlatformServices(Phone phone) => this.phone = phone;

        public bool IsInvokeRequired => !phone.IsMainThread;
        /// <summary>
        /// Always Light, where Xamarin.Forms reads the device's night-mode setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => phone.Post(action);

        public void OpenUriAction(Uri uri) =>
            phone.Launch(new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(uri.ToString())));

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        /// <summary>
        /// These members throw here, so calls such as Device.StartTimer or named font sizes fail,
        /// unlike on Xamarin.Forms for Android.
        /// </summary>
        public Ticker CreateTicker() => throw new NotSupportedException();
        public string GetHash(string input) => throw new NotSupportedException();
        public string GetMD5Hash(string input) => throw new NotSupportedException();
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => throw new NotSupportedException();
        public Color GetNamedColor(string name) => throw new NotSupportedException();
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();
        public void QuitApplication() => throw new NotSupportedException();
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => throw new NotSupportedException();
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    internal interface IElementRenderer
    {
        void SetElement(VisualElement element);
    }

    public class ViewRenderer<TView, TNativeView> : global::Android.Views.ViewGroup, IElementRenderer
        where TView : View where TNativeView : global::Android.Views.View
    {
        public ViewRenderer(Context context) : base(context) { }

        public TView Element { get; private set; }
        public TNativeView Control { get; private set; }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e) { }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }

        /// <summary>
        /// Gives back the constraints as the size; Xamarin.Forms measures the native control.
        /// </summary>
        public virtual SizeRequest GetDesiredSize(int widthConstraint, int heightConstraint) =>
            new SizeRequest(new Size(widthConstraint, heightConstraint));

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
            AddView(control);
        }

        void IElementRenderer.SetElement(VisualElement element)
        {
            var oldElement = Element;
            Element = (TView)element;
            Element.PropertyChanged += (sender, e) => OnElementPropertyChanged(sender, e);
            OnElementChanged(new ElementChangedEventArgs<TView>(oldElement, Element));
        }
    }

    public class FormsApplicationActivity : Activity
    {
        private readonly Dictionary<Element, global::Android.Views.View> renderers =
            new Dictionary<Element, global::Android.Views.View>();
        private Application application;
        private bool paused;

        /// <summary>
        /// Makes the app current and puts a renderer's view under the content view for each
        /// element of the main page that has one registered.
        /// </summary>
        protected void LoadApplication(Application application)
        {
            Xamarin.Forms.Application.Current = this.application = application;
            var root = new FrameLayout(this);
            SetContentView(root);
            // Elements with no exported renderer get no view here, while Xamarin.Forms renders
            // them with its built-in renderers.
            foreach (var element in ((IElementController)application.MainPage).Descendants())
            {
                var type = Registrar.Registered.GetHandlerTypeForObject(element);
                if (type == null) continue;

                var renderer = (global::Android.Views.View)Activator.CreateInstance(type, (Context)this);
                root.AddView(renderer);
                renderers[element] = renderer;
                ((IElementRenderer)renderer).SetElement((VisualElement)element);
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
            application.SendStart();
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (paused) application.SendResume();
            paused = false;
        }

        protected override void OnPause()
        {
            base.OnPause();
            paused = true;
            application.SendSleep();
        }

        public override void OnBackPressed()
        {
            if (!application.MainPage.SendBackButtonPressed()) base.OnBackPressed();
        }

        /// <summary>
        /// The page's visible elements: a web view with its address, an image with its file.
        /// </summary>
        internal override void DescribeContent(StringBuilder screen)
        {
            foreach (var line in Visible(application.MainPage))
            {
                screen.AppendLine($"  {line}");
            }
        }

        private IEnumerable<string> Visible(Element element)
        {
            var children = ((IElementController)element).LogicalChildren;
            if (element is VisualElement visual && !visual.IsVisible) return Enumerable.Empty<string>();
            if (renderers.TryGetValue(element, out var renderer))
                return new[] { $"{element.GetType().Name} {(renderer.All().OfType<global::Android.Webkit.WebView>().FirstOrDefault()?.Url)}" };
            if (children.Count == 0)
                return new[] { $"{element.GetType().Name} {((element as Image)?.Source as FileImageSource)?.File}".Trim() };
            return children.SelectMany(Visible);
        }
    }
}

namespace Xamarin.Android.Net
{
    /// <summary>
    /// Adds nothing, so requests go through the managed HttpClientHandler rather than Android's
    /// native HTTP stack as in Xamarin.Android.
    /// </summary>
    public class AndroidClientHandler : System.Net.Http.HttpClientHandler
    {
    }
}

namespace Xamarin.Essentials
{
    public static class Platform
    {
        /// <summary>
        /// Does nothing; Xamarin.Essentials keeps the activity here for its later calls.
        /// </summary>
        public static void Init(Activity activity, Bundle bundle) { }
    }
}
