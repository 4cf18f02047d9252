using System.Threading.Tasks;

namespace Monitor.MobileG5.Shared
{
    /// <summary>
    /// Contract for app settings: the monitor URL and its validity, the notification flag, loading
    /// from preferences, showing settings screens or dialogs, and verifying the URL.
    /// </summary>
    public interface ISettingsHandler
    {
        string MonitorURL { get; }
        bool UseNotifications { get; }
        bool URLIsValid { get; }

        void SetupFromPreferences();
        void ShowSettingsActivity();
        void ShowGoToSettingsDialog();
        Task VerifyUrlAsync();
    }
}
