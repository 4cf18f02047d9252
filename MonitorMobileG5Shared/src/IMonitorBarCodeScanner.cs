/*
 * Contract for a scanner that starts a scan with default options and reports ZXing results through
 * an event.
 */
using System;
using System.Threading.Tasks;
using ZXing;

namespace Monitor.MobileG5.Shared
{
    public interface IMonitorBarCodeScanner
    {
        event EventHandler<Result> OnScanResult;
        Task ScanWithDefaultOptions();
    }
}
