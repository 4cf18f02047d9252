/*
 * Names the link kinds Tel, Email, GoogleMaps and Unknown.
 */
namespace Monitor.MobileG5.Shared
{
    public enum LinkAction
    {
        Tel,
        Email,
        GoogleMaps,
        Unknown,
    }
}
