using Monitor.MobileG5.Shared.Controls;
using Newtonsoft.Json;

namespace Monitor.MobileG5.Shared
{
    public class ScriptInjector : IScriptInjector
    {
        /// <summary>
        /// The id and the result are written as JavaScript string literals, so a quote in either
        /// can't break the script.
        /// </summary>
        public void InjectBarcodeScanningResultScript(IMonitorWebView webView, string result, string inputId)
        {
            webView.InjectJavaScript(
                $"document.getElementById({JsonConvert.SerializeObject(inputId)}).value = {JsonConvert.SerializeObject(result)};");
        }
    }
}
