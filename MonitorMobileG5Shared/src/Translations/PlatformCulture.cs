namespace Monitor.MobileG5.Shared.Translations
{
    /// <summary>
    /// A platform culture string such as "sv_SE" or "sv-SE", taken apart into its language and its
    /// locale part.
    /// </summary>
    public class PlatformCulture
    {
        public string LanguageCode { get; }
        public string LocaleCode { get; }

        public PlatformCulture(string platformCultureString)
        {
            var parts = platformCultureString.Replace("_", "-").Split('-');
            LanguageCode = parts[0];
            LocaleCode = parts.Length > 1 ? parts[1] : "";
        }
    }
}
