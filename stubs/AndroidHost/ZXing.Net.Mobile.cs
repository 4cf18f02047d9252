// Stand-in of ZXing.Net.Mobile, which no registry serves. The camera is the phone's: the device's
// `camera FILE` points it at a PGM image (P5 or P2), and a scan decodes that image with the served
// ZXing.Net; with no image, or no code in it, the scan ends with no result.
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using AndroidHost;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanner
    {
        public static void Initialize(global::Android.App.Application app) { }

        public Task<Result> Scan()
        {
            var image = Phone.Current.Camera;
            return Task.Run(() => image == null ? null : Decode(File.ReadAllBytes(image)));
        }

        private static Result Decode(byte[] pgm)
        {
            var position = 0;
            string Token()
            {
                while (char.IsWhiteSpace((char)pgm[position]) || pgm[position] == '#')
                {
                    if (pgm[position] == '#') while (pgm[position] != '\n') position++;
                    position++;
                }

                var start = position;
                while (!char.IsWhiteSpace((char)pgm[position])) position++;
                return Encoding.ASCII.GetString(pgm, start, position - start);
            }

            var binary = Token() == "P5";
            int width = int.Parse(Token()), height = int.Parse(Token()), maxValue = int.Parse(Token());
            position++;
            var pixels = Enumerable.Range(0, width * height)
                .Select(i => (byte)((binary ? pgm[position + i] : int.Parse(Token())) * 255 / maxValue)).ToArray();
            return new BarcodeReaderGeneric().Decode(
                new RGBLuminanceSource(pixels, width, height, RGBLuminanceSource.BitmapFormat.Gray8));
        }
    }
}

namespace ZXing.Net.Mobile.Android
{
    public static class PermissionsHandler
    {
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions,
            global::Android.Content.PM.Permission[] grantResults) { }
    }
}

namespace ZXing.Net.Mobile.Forms.Android
{
    public static class Platform
    {
        public static void Init() { }
    }
}
