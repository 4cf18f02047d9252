/*
 * Converts locale strings between Android's underscore form and .NET's hyphen form. The fallback
 * is the bare language code, so "sv_SE" becomes "sv-SE", with "sv" as the fallback.
 */
using System.Globalization;
using Monitor.MobileG5.Shared.Translations;

namespace Monitor.MobileG5.Droid
{
    /// <summary>
    /// Android writes locales as "sv_SE", .NET as "sv-SE".
    /// </summary>
    public class AndroidPlatformCultureConverter : IPlatformCultureConverter
    {
        public string ToDotNetLanguage(string cultureString)
        {
            return cultureString.Replace("_", "-");
        }

        public string ToDotNetFallbackLanguage(PlatformCulture platCulture)
        {
            return platCulture.LanguageCode;
        }

        public string ToPlatformString(CultureInfo cultureInfo)
        {
            return cultureInfo.Name.Replace("-", "_");
        }
    }
}
