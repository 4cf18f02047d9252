/*
 * Contract for turning platform culture strings into .NET language names, with a fallback, and
 * back again.
 */
using System.Globalization;

namespace Monitor.MobileG5.Shared.Translations
{
    public interface IPlatformCultureConverter
    {
        string ToDotNetLanguage(string cultureString);
        string ToDotNetFallbackLanguage(PlatformCulture platCulture);
        string ToPlatformString(CultureInfo cultureInfo);
    }
}
