/*
 * Case-insensitive substring test, done by lowercasing both strings with the current culture. A
 * null on either side throws.
 */
namespace Monitor.MobileG5.Shared.Extensions
{
    public static class StringExtensions
    {
        public static bool ContainsIgnoreCase(this string @this, string value)
        {
            return @this.ToLower().Contains(value.ToLower());
        }
    }
}
