/*
 * Adds a one-call way to turn iOS safe-area use on or off for a ContentPage. The setting is
 * iOS-specific.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace Monitor.MobileG5.Shared.Extensions
{
    public static class ContentPageExtensions
    {
        public static void SetSafeArea(this ContentPage page, bool value)
        {
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(page.On<Xamarin.Forms.PlatformConfiguration.iOS>(), value);
        }
    }
}
