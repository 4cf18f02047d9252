/*
 * Returns Xamarin.Forms' current runtime platform name, such as the value matched against
 * Device.iOS.
 */
using Xamarin.Forms;

namespace Monitor.MobileG5.Shared.Services
{
    public class RuntimePlatformService : IRuntimePlatformService
    {
        public string Get()
        {
            return Device.RuntimePlatform;
        }
    }
}
