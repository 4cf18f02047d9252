/*
 * Contract for reading the current culture and setting the app locale.
 */
using System.Globalization;

namespace Monitor.MobileG5.Shared.Services
{
    public interface ILocalizationService
    {
        CultureInfo GetCurrentCulture();
        void SetLocale(CultureInfo cultureInfo);
    }
}
