/*
 * Builds the app's single page: a start screen with an image and a spinner shown while the view
 * model is loading, and a MonitorWebView shown once it is ready, both driven by bindings to the
 * view model. After the layout exists, it creates two event buses that wire the view model, the
 * web view and the injected services to each other. It also refreshes the view model on "reload"
 * messages and routes the hardware back button into the web view.
 */
using System.Threading.Tasks;
using Monitor.MobileG5.Shared.Extensions;
using Monitor.MobileG5.Shared.Services;
using Monitor.MobileG5.Shared.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace Monitor.MobileG5.Shared.Controls
{
    public class MonitorMainPage : ContentPage
    {
        public MonitorMainPageViewModelEventBus ViewModelEventBus { get; }
        public MonitorMainPageWebViewEventBus WebViewEventBus { get; }
        public IMonitorWebView WebView { get; }

        /// <summary>
        /// Stored as the BindingContext, so the string binding paths below ("Loading", "Ready",
        /// "MonitorUrl") resolve against it. The getter yields null if the context is set to some
        /// other type.
        /// </summary>
        public IMonitorMainPageViewModel ViewModel
        {
            get => BindingContext as IMonitorMainPageViewModel;
            private set => BindingContext = value;
        }

        public MonitorMainPage(IMonitorMainPageViewModel viewModel,
            IScriptInjector scriptInjector,
            IRuntimePlatformService runtimePlatformService,
            IOpenUriService openUriService, 
            ISettingsHandler settingsHandler)
        {
            // On iOS this lets content extend outside the safe area, so it can sit under the
            // status bar and notch.
            this.SetSafeArea(false);
            ViewModel = viewModel;

            
            var startScreenIndicator = new ActivityIndicator()
            {
                IsRunning = true,
                BackgroundColor = Color.Transparent,
                HeightRequest = 30,
                WidthRequest = 30,
            };

            // With the All flag, every bound value below is a proportion of the layout: the
            // spinner is centred horizontally, 90% of the way down, and sized to 20% of the width
            // and height.
            AbsoluteLayout.SetLayoutFlags(startScreenIndicator, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(startScreenIndicator, new Rectangle(.5, .9, .2, .2));

            var startScreenImage = new Image()
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
            };

            // Android gets its own splash file. iOS and every other platform share Default.png.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    startScreenImage.Source = ImageSource.FromFile("Default.png");
                    break;
                case Device.Android:
                    startScreenImage.Source = ImageSource.FromFile("splash_image.png");
                    break;
                default:
                    startScreenImage.Source = ImageSource.FromFile("Default.png");
                    break;
            }

            var startScreen = new AbsoluteLayout()
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Children = { startScreenImage, startScreenIndicator }
            };
            // The start screen and the web view use opposite view-model flags, so each one's
            // visibility depends on the view model keeping Loading and Ready in step.
            startScreen.SetBinding(IsVisibleProperty, "Loading");

            var monitorWebView = new MonitorWebView(settingsHandler)
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            monitorWebView.SetBinding(MonitorWebView.UrlProperty, "MonitorUrl");
            monitorWebView.SetBinding(IsVisibleProperty, "Ready");

            Content = new StackLayout()
            {
                BackgroundColor = Color.FromHex("#FFFFFF"),
                Children = { startScreen, monitorWebView }
            };

            // WebView and ViewModel must both be set before the buses are built, because each bus
            // subscribes to their events in its constructor.
            WebView = monitorWebView;
            ViewModelEventBus = new MonitorMainPageViewModelEventBus(ViewModel, WebView, scriptInjector);
            WebViewEventBus = new MonitorMainPageWebViewEventBus(ViewModel, WebView, openUriService);
            
            // Only messages sent with object as the sender type reach this subscription, because
            // MessagingCenter matches on that type.
            MessagingCenter.Subscribe<object>(this, "reload", async (sender) =>
            {
                await Refresh();
            });
        }

        public async Task Refresh()
        {
            await ViewModel.Refresh();
        }

        /// <summary>
        /// Returning true marks the press as handled, so the page stays. False lets the platform do
        /// its default back action.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return ViewModelEventBus.GoBack();
        }
    }
}
