/*
 * Contract for writing a barcode result into a given web-view input field.
 */
using Monitor.MobileG5.Shared.Controls;

namespace Monitor.MobileG5.Shared
{
    public interface IScriptInjector
    {
        void InjectBarcodeScanningResultScript(IMonitorWebView webView, string result, string inputId);
    }
}
