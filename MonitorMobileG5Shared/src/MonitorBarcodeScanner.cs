using System;
using System.Threading.Tasks;
using ZXing;
using ZXing.Mobile;

namespace Monitor.MobileG5.Shared
{
    public class MonitorBarcodeScanner : IMonitorBarCodeScanner
    {
        public event EventHandler<Result> OnScanResult;

        /// <summary>
        /// A scan that ends with no result raises nothing.
        /// </summary>
        public async Task ScanWithDefaultOptions()
        {
            var result = await new MobileBarcodeScanner().Scan();

            if (result != null)
            {
                OnScanResult?.Invoke(this, result);
            }
        }
    }
}
