namespace Monitor.MobileG5.Shared
{
    /// <summary>
    /// Preference keys, the same as the android:key values in Resources/xml/preferences.xml.
    /// </summary>
    public static class SettingKeys
    {
        public const string MonitorURLKey = "monitor_url";
        public const string UseNotificationsKey = "use_notifications";
    }
}
