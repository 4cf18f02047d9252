/*
 * Hosts the Xamarin.Forms app. It initialises Essentials, Forms and the ZXing scanner, then loads
 * App with the Android bootstrapper so the Android services get registered. It is not the
 * launcher; the splash screen starts it.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Monitor.MobileG5.Droid.Workaround;
using Monitor.MobileG5.Shared;
using System.Net.Http;
using Xamarin.Android.Net;
using Xamarin.Forms.Platform.Android;
using ZXing.Net.Mobile.Android;
using ZXing.Mobile;
using Autofac;
using Autofac.Core;
using Xamarin.Forms;
using Android.Content.PM;

namespace Monitor.MobileG5.Droid
{
    /// <summary>
    /// Because the activity handles screen size and orientation changes itself, it and the loaded
    /// app are not recreated on rotation.
    /// </summary>
    [Activity(Label = "Monitor G5", Icon = "@drawable/icon", MainLauncher = false,
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation,
        Theme = "@android:style/Theme.Holo.Light")]
    public class MainActivity : FormsApplicationActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            
            Xamarin.Essentials.Platform.Init(this, bundle);
            Forms.Init(this, bundle);

            Forms.SetTitleBarVisibility(this, AndroidTitleBarVisibility.Never);   

            ZXing.Net.Mobile.Forms.Android.Platform.Init();

            MobileBarcodeScanner.Initialize(Application);

            // Runs after all Init calls, and passes this activity as the context for settings,
            // dialogs and starting SettingsActivity.
            LoadApplication(new App(new AndroidBootstrapper(this)));

            // AdjustResize shrinks the window when the soft keyboard opens, and the workaround
            // below is then attached to this activity.
            Window.SetSoftInputMode(SoftInput.AdjustResize);

            AndroidResizeOnSoftKeyboardInputWorkaround.AssistActivity(this);
        }
        
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Passes permission answers to ZXing's handler so the scanner's camera permission
            // requests can complete.
            PermissionsHandler.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
