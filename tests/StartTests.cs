/*
 * These tests follow the app from a fresh device through its first start, settings, page loading,
 * connection failure and retry, back navigation and language. Each Device gets a new temporary
 * data directory, so every test starts with no saved settings. StartTests also checks how an
 * Android locale name is turned into the culture used for texts.
 */
using System.Globalization;
using Monitor.MobileG5.Droid;
using Monitor.MobileG5.Shared.Translations;
using Xunit;

namespace Monitor.MobileG5.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstStartShowsMissingSettingsDialogWhoseButtonOpensSettings()
        {
            using var device = new Device();

            // The data directory is empty, so with no URL saved the splash screen shows and
            // settings are asked for.
            var screen = device.Start();
            Assert.Contains("Image splash_image.png", screen);
            Assert.Contains("dialog 'Missing settings'", screen);
            Assert.Contains("[Settings]\n", screen);

            screen = device.Run("tap Settings");
            Assert.StartsWith("[SettingsActivity] Settings", screen);
            // An unset URL shows an empty summary.
            Assert.Contains("Monitor URL (monitor_url): summary ''", screen);
            Assert.Contains("Notifications (use_notifications)", screen);
        }

        [Fact]
        public void SavedUrlIsCheckedAndLoadedAndTheWebViewShowsOnceThePageHasLoaded()
        {
            using var device = new Device();
            // The server runs before the URL is saved, so the check made on leaving settings
            // succeeds.
            device.Serve();
            device.Start();

            var screen = device.Run("tap Settings", $"set monitor_url {device.Url}", "back");
            Assert.Equal(device.Url, device.Phone.WebView.Url);
            // The activity indicator stays until the page reports loadingCompleted.
            Assert.Contains("ActivityIndicator", screen);
            Assert.DoesNotContain("dialog", screen);

            screen = device.Run("page loadingCompleted");
            Assert.Contains($"MonitorWebView {device.Url}", screen);
            Assert.DoesNotContain("ActivityIndicator", screen);
        }

        [Fact]
        public void RefusedUrlShowsConnectionFailureAndTryAgainLoadsOnceTheServerIsUp()
        {
            using var device = new Device();
            // Serve is not called, so nothing listens on the port and the connection is refused.
            device.Start();

            var screen = device.Run("tap Settings", $"set monitor_url {device.Url}", "back");
            Assert.Contains("dialog 'Connection failure'", screen);
            // Going to settings and back brings the failure dialog back, now offering Try again.
            Assert.StartsWith("[SettingsActivity]", device.Run("tap Settings"));
            Assert.Contains("[Try again]", device.Run("back"));

            device.Serve();
            screen = device.Run("tap Try again");
            Assert.DoesNotContain("dialog", screen);
            Assert.Equal(device.Url, device.Phone.WebView.Url);
        }

        [Fact]
        public void BackGoesBackThroughLoadedLinksExceptAtHomeThenClosesTheApp()
        {
            using var device = Device.WithPage();

            // Two links are loaded in the web view. Back from /other returns to /#/home, and back
            // at home closes the app instead of returning to the first page.
            Assert.Contains($"MonitorWebView {device.Url}/other", device.Run($"link {device.Url}/#/home", $"link {device.Url}/other"));
            Assert.Contains($"MonitorWebView {device.Url}/#/home", device.Run("back"));
            Assert.Equal("(app closed)\n", device.Run("back"));
        }

        [Fact]
        public void SettingsShowTheUrlAsSummaryKeepTheValuesAndAnEmptyUrlIsMissing()
        {
            using var device = Device.WithPage();
            device.Run("page openSettingsRequested", "set use_notifications true", "back");

            // Starting again on the same data directory shows that the saved values outlive the
            // previous start.
            device.Start();
            var screen = device.Run("page openSettingsRequested");
            Assert.Contains($"Monitor URL (monitor_url): summary '{device.Url}'", screen);
            Assert.Contains("Notifications (use_notifications): summary '', value 'True'", screen);

            // "set" with no value clears the URL. Leaving settings then treats it as missing.
            Assert.Contains("summary ''", device.Run("set monitor_url"));
            Assert.Contains("dialog 'Missing settings'", device.Run("back"));
        }

        [Fact]
        public void TextsFollowTheDevicesLanguage()
        {
            // The culture belongs to the whole process, so it is restored in finally. Tests run
            // one at a time.
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("sv-SE");
            using var device = new Device();
            try
            {
                Assert.Contains("dialog 'Inställningar saknas'", device.Start());
                Assert.StartsWith("[SettingsActivity] Inställningar", device.Run("tap Inställningar"));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// An Android locale uses an underscore. An unknown region falls back to the language
        /// alone, and an unknown language falls back to English.
        /// </summary>
        [Theory]
        [InlineData("sv_SE", "sv-SE")]
        [InlineData("sv_XX", "sv")]
        [InlineData("xx_YY", "en")]
        public void CultureConverterFallsBackToTheLanguageThenToEnglish(string locale, string culture)
        {
            Assert.Equal(culture, new CultureConverter(new AndroidPlatformCultureConverter()).Convert(locale).Name);
        }
    }
}
