using Autofac;
using Monitor.MobileG5.Shared.Controls;
using Monitor.MobileG5.Shared.Services;
using Monitor.MobileG5.Shared.Translations;
using Xamarin.Forms;

namespace Monitor.MobileG5.Shared
{
    public class App : Application
    {
        private readonly MonitorMainPage mainPage;

        public App(Bootstrapper bootstrapper)
        {
            var container = bootstrapper.Build();

            // The texts follow the device's language.
            var localizationService = container.Resolve<ILocalizationService>();
            var culture = localizationService.GetCurrentCulture();
            Phrases.Culture = culture;
            localizationService.SetLocale(culture);

            MainPage = mainPage = container.Resolve<MonitorMainPage>();
        }

        protected override async void OnStart()
        {
            await mainPage.Refresh();
        }

        /// <summary>
        /// Back from the settings screen or from another app, the URL is checked again.
        /// </summary>
        protected override async void OnResume()
        {
            await mainPage.Refresh();
        }
    }
}
