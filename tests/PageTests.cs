/*
 * Each test drives the app by typing device commands and reading the printed screen text.
 * Device.WithPage starts it with the local server's URL already saved and the page reported as
 * loaded. A screen starting with "[MainActivity]" means the app is still in front, an "other app:"
 * line shows the intent handed to another app, and "dialog:" shows a prompt. Disposing the device
 * stops the server and deletes its data directory, so no test sees another's files.
 */
using System.IO;
using System.Linq;
using System.Text;
using Monitor.MobileG5.Shared;
using Monitor.MobileG5.Shared.Controls;
using Xunit;
using ZXing;

namespace Monitor.MobileG5.Tests
{
    public class PageTests
    {
        [Fact]
        public void PageGetsTheAppsAndThePlatformsVersion()
        {
            using var device = Device.WithPage();

            Assert.Contains("getAppVersion: 1.0\n", device.Run("call getAppVersion"));
            Assert.Contains("getPlatformVersion: [Android]: 30\n", device.Run("call getPlatformVersion"));
        }

        [Fact]
        public void PdfIsSavedInDownloadsAndOpenedThroughTheFileProviderButNotOutsideDownloads()
        {
            using var device = Device.WithPage();
            // Saved files are read straight from disk under the device's data directory, in
            // files/Download.
            var downloads = Path.Combine(device.DataDir, "files", "Download");

            var screen = device.Run("page pdfDownloadRequested {\"fileName\":\"a.pdf\",\"payload\":\"JVBERi0=\"}");
            Assert.Equal("%PDF-", File.ReadAllText(Path.Combine(downloads, "a.pdf")));
            Assert.Contains("other app: android.intent.action.VIEW data=content://monitor.mobileg5.droid.fileprovider/downloads/a.pdf type=application/pdf", screen);

            // "back" leaves the viewer first. "../a.pdf" would resolve one level above Download,
            // so the test checks that nothing lands there and that the app stays in front, with no
            // viewer opened.
            screen = device.Run("back", "page pdfDownloadRequested {\"fileName\":\"../a.pdf\",\"payload\":\"JVBERi0=\"}");
            Assert.False(File.Exists(Path.Combine(downloads, "..", "a.pdf")));
            Assert.StartsWith("[MainActivity]", screen);
        }

        [Fact]
        public void PageOpensAbsoluteAndRelativeAddressesOutsideTheAppAndIgnoresOthers()
        {
            using var device = Device.WithPage();

            Assert.StartsWith("other app: android.intent.action.VIEW data=https://example.org/x", device.Run("page openUriRequested https://example.org/x"));
            // Back in the app, the same URL is checked again and the loaded page stays.
            Assert.Contains($"MonitorWebView {device.Url}\n", device.Run("back"));
            // Text that does not parse as an address opens nothing and leaves the app in front.
            Assert.StartsWith("[MainActivity]", device.Run("page openUriRequested not an address"));
            // A relative address is resolved against the loaded page's URL, so "docs/a" becomes
            // the server URL followed by /docs/a.
            Assert.StartsWith($"other app: android.intent.action.VIEW data={device.Url}/docs/a", device.Run("page openRelativeUriRequested docs/a"));
        }

        [Fact]
        public void ScannedBarcodeGoesIntoThePagesInputAfterTheContentGetsItsHeightBack()
        {
            using var device = Device.WithPage();
            // The apostrophe and double quotes check the escaping when the text is put inside a
            // script string literal.
            var text = "it's \"quoted\"";
            // This builds a binary PGM image of a 120 by 120 QR code: a "P5 width height 255"
            // header, then one byte per pixel, 0 for a dark module and 255 for a light one. Pixel
            // i is column i % width, row i / width.
            var code = new MultiFormatWriter().encode(text, BarcodeFormat.QR_CODE, 120, 120);
            var pixels = Enumerable.Range(0, code.Width * code.Height).Select(i => code[i % code.Width, i / code.Width] ? (byte)0 : (byte)255);
            var image = Path.Combine(device.DataDir, "code.pgm");
            File.WriteAllBytes(image, Encoding.ASCII.GetBytes($"P5 {code.Width} {code.Height} 255\n").Concat(pixels).ToArray());
            // This is a 2 by 2 text PGM whose pixels all sit at the maximum value 1, so it holds
            // no barcode.
            File.WriteAllText(Path.Combine(device.DataDir, "blank.pgm"), "P2 2 2 1\n1 1\n1 1\n");

            // With the keyboard shown, the content height drops to 1200. After the scan it must be
            // 1920 again on the same screen as the script.
            Assert.Contains("content height 1200", device.Run("keyboard show"));
            var screen = device.Run($"camera {image}", "page showBarcodeScanner someInput");
            Assert.Contains("script: document.getElementById(\"someInput\").value = \"it's \\\"quoted\\\"\";", screen);
            Assert.Contains("content height 1920", screen);

            // With no code found in the image, no script is run.
            Assert.DoesNotContain("script:", device.Run($"camera {device.DataDir}/blank.pgm", "page showBarcodeScanner someInput"));
        }

        [Fact]
        public void PhoneMailAndMapsLinksAskFirstThenOpenTheirApp()
        {
            using var device = Device.WithPage();

            Assert.Contains("dialog: +4612345 [Cancel] [Call]", device.Run("link tel:+4612345"));
            Assert.StartsWith("other app: android.intent.action.DIAL data=tel:+4612345", device.Run("tap Call"));
            device.Run("back", "link mailto:someone@example.org");
            Assert.Contains("android.intent.extra.EMAIL=someone@example.org", device.Run("tap Send e-mail"));
            device.Run("back", "link https://maps.google.com/?q=Main+Street+1");
            Assert.StartsWith("other app: android.intent.action.VIEW data=https://maps.google.com/?q=Main+Street+1", device.Run("tap Show on map"));

            // Cancel closes the prompt without opening another app.
            var screen = device.Run("back", "link tel:+4612345", "tap Cancel");
            Assert.StartsWith("[MainActivity]", screen);
            Assert.DoesNotContain("dialog", screen);
        }

        /// <summary>
        /// A maps link with a q parameter gives that query with '+' read as a space. A maps place
        /// link gives its whole URL. A mailto link gives the address without its query. A search
        /// URL with "maps" only in its query is Unknown, with a null message.
        /// </summary>
        [Theory]
        [InlineData("tel:+4612345", LinkAction.Tel, "+4612345")]
        [InlineData("mailto:someone@example.org?subject=Hi", LinkAction.Email, "someone@example.org")]
        [InlineData("https://maps.google.com/?q=Main+Street+1", LinkAction.GoogleMaps, "Main Street 1")]
        [InlineData("https://www.google.com/maps/place/Here", LinkAction.GoogleMaps, "https://www.google.com/maps/place/Here")]
        [InlineData("https://www.google.com/search?q=maps", LinkAction.Unknown, null)]
        public void LinkActionContextTellsTheActionAndWhatTheLinkPointsAt(string url, LinkAction action, string message)
        {
            var context = new LinkActionContext(url);

            Assert.Equal(action, context.LinkAction);
            Assert.Equal(message, context.Message);
        }

        [Fact]
        public void ScriptWithResultCallbackGetsThePagesAnswer()
        {
            using var device = Device.WithPage();
            string answer = null;

            ((MonitorMainPage)Xamarin.Forms.Application.Current.MainPage).WebView
                .InjectJavaScriptWithResultCallback("document.title", result => answer = result);
            // The page answers with a JSON string literal. The callback gets it decoded, with the
            // outer quotes dropped and the inner ones unescaped.
            device.Phone.WebView.Answer("\"Monitor \\\"G5\\\"\"");

            Assert.Equal("Monitor \"G5\"", answer);
        }
    }
}
