using System.Globalization;

namespace Monitor.MobileG5.Shared.Translations
{
    /// <summary>
    /// Turns the platform's locale string into a .NET culture.
    /// </summary>
    public class CultureConverter
    {
        private readonly IPlatformCultureConverter platformCultureConverter;

        public CultureConverter(IPlatformCultureConverter platformCultureConverter)
        {
            this.platformCultureConverter = platformCultureConverter;
        }

        /// <summary>
        /// Tries the .NET name first, then the language alone, and gives English when .NET knows
        /// neither.
        /// </summary>
        public CultureInfo Convert(string platformCultureString)
        {
            try
            {
                return new CultureInfo(platformCultureConverter.ToDotNetLanguage(platformCultureString));
            }
            catch (CultureNotFoundException)
            {
                try
                {
                    return new CultureInfo(platformCultureConverter.ToDotNetFallbackLanguage(
                        new PlatformCulture(platformCultureString)));
                }
                catch (CultureNotFoundException)
                {
                    return new CultureInfo("en");
                }
            }
        }
    }
}
