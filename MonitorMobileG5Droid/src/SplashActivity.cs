/*
 * Launcher entry point that shows the splash theme and immediately starts MainActivity. NoHistory
 * removes it from the back stack, so pressing back does not return here.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace Monitor.MobileG5.Droid
{
	[Activity(Theme = "@style/Theme.Splash", MainLauncher = true, NoHistory = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.Portrait)]
	public class SplashActivity : Activity
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			StartActivity(typeof(MainActivity));
		}
	}
}
