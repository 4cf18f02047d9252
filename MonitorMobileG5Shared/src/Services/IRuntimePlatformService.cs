/*
 * Contract for getting the runtime platform name.
 */
namespace Monitor.MobileG5.Shared.Services
{
    public interface IRuntimePlatformService
    {
        string Get();
    }
}
