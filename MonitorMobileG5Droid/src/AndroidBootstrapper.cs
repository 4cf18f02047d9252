/*
 * Supplies Android implementations of the shared service interfaces to an Autofac container, then
 * lets the shared Bootstrapper register the rest.
 */
using Autofac;
using Monitor.MobileG5.Droid.Workaround;
using Monitor.MobileG5.Shared;
using Monitor.MobileG5.Shared.Services;
using Xamarin.Forms;

using DroidContext = Android.Content.Context;

namespace Monitor.MobileG5.Droid
{
    public class AndroidBootstrapper : Bootstrapper
    {
        /// <summary>
        /// Android context passed to the settings handler for preferences, dialogs and starting
        /// activities.
        /// </summary>
        private readonly DroidContext context;
        
        public AndroidBootstrapper(DroidContext context)
        {
            this.context = context;
        }

        public override void RegisterDependencies(ContainerBuilder containerBuilder)
        {
            // Registered as one instance, so every resolve of ISettingsHandler shares the URL and
            // validity state loaded into it.
            containerBuilder.RegisterInstance(new AndroidSettingsHandler(context)).As<ISettingsHandler>();
            containerBuilder.RegisterInstance(new DroidOpenUriService()).As<IOpenUriService>();
            containerBuilder.RegisterType<LocalizationService>().As<ILocalizationService>();
            containerBuilder.RegisterType<AndroidHttpClientFactory>().As<IHttpClientFactory>();

            base.RegisterDependencies(containerBuilder);
        }
    }
}
