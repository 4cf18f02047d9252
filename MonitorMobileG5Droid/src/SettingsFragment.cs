/*
 * Loads the settings screen from its XML resource and keeps the monitor URL preference's summary
 * showing the stored text, refreshing it on each resume and on every change until the fragment is
 * destroyed.
 */
using Android.OS;
using Android.Preferences;
using Android.Content;
using Monitor.MobileG5.Shared;

namespace Monitor.MobileG5.Droid
{
	public class SettingsFragment : PreferenceFragment, ISharedPreferencesOnSharedPreferenceChangeListener
	{
		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			AddPreferencesFromResource(Resource.Xml.preferences);
			PreferenceScreen.SharedPreferences.RegisterOnSharedPreferenceChangeListener(this);
		}

		public override void OnResume()
		{
			base.OnResume();
			// Calls the change handler directly so the summary is filled in even before any change
			// event fires.
			OnSharedPreferenceChanged(PreferenceScreen.SharedPreferences, SettingKeys.MonitorURLKey);
		}

		public override void OnDestroy()
		{
			PreferenceScreen.SharedPreferences.UnregisterOnSharedPreferenceChangeListener(this);
			base.OnDestroy();
		}

		public void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key)
		{
			if (key == SettingKeys.MonitorURLKey)
			{
				SetSummaryFromValue(FindPreference(key));
			}
		}

		protected void SetSummaryFromValue(Preference preference)
		{
			if (preference is EditTextPreference)
			{
				// With no stored value the summary becomes null.
				preference.Summary = preference.SharedPreferences?.GetString(preference.Key, null);
			}
		}
	}
}
