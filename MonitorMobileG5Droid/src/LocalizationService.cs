/*
 * Reads the device locale from Java and turns it into a .NET CultureInfo, and applies a chosen
 * culture to the calling thread.
 */
using Monitor.MobileG5.Shared.Services;
using Monitor.MobileG5.Shared.Translations;
using System.Globalization;
using System.Threading;

namespace Monitor.MobileG5.Droid
{
    public class LocalizationService : ILocalizationService
    {
        private readonly CultureConverter cultureConverter;

        public LocalizationService()
        {
            this.cultureConverter = new CultureConverter(new AndroidPlatformCultureConverter());
        }

        public CultureInfo GetCurrentCulture()
        {
            // Java's Locale string uses underscores, for example en_US, and is handed to
            // CultureConverter, built with the Android platform converter.
            return this.cultureConverter.Convert(Java.Util.Locale.Default.ToString());
        }

        public void SetLocale(CultureInfo cultureInfo)
        {
            // Only the current thread changes, and both its formatting culture and its UI culture
            // are set.
            Thread.CurrentThread.CurrentCulture = cultureInfo;
            Thread.CurrentThread.CurrentUICulture = cultureInfo;
        }
    }
}
