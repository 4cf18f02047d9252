/*
 * Holds the monitor URL and notification flag read from Android's default shared preferences,
 * checks the URL by requesting it, and shows blocking dialogs that lead to the settings screen or
 * a retry. SetupFromPreferences has to run before VerifyUrlAsync, and VerifyUrlAsync before
 * ShowGoToSettingsDialog. The dialog chosen depends on the loaded URL and on URLIsValid, which
 * stays false until a check succeeds.
 */
using Xamarin.Forms;

using Android.App;
using Android.Content;
using Android.Preferences;

using DroidContext = Android.Content.Context;
using NetHttpClient = System.Net.Http.HttpClient;
using Xamarin.Android.Net;
using Monitor.MobileG5.Shared;
using Monitor.MobileG5.Shared.Translations;
using System.Threading.Tasks;

namespace Monitor.MobileG5.Droid
{
    public class AndroidSettingsHandler : ISettingsHandler
    {
        private readonly DroidContext context;
        /// <summary>
        /// Last dialog shown, kept so the button handlers can hide it.
        /// </summary>
        private AlertDialog alertDialog;
        public string MonitorURL { get; private set; }
        public bool UseNotifications { get; private set; }
        public bool URLIsValid {get; private set;}

        public AndroidSettingsHandler(DroidContext context)
        {
            this.context = context;
        }

        public void SetupFromPreferences()
        {
            ISharedPreferences settings = PreferenceManager.GetDefaultSharedPreferences(context);

            // Without a preferences object the properties keep their previous values, which are
            // null and false on first use.
            if (settings == null)
            {
                return;
            }

            MonitorURL = settings.GetString(SettingKeys.MonitorURLKey, null);
            UseNotifications = settings.GetBoolean(SettingKeys.UseNotificationsKey, false);
        }

        private void SettingsAlerterClicked(object sender, DialogClickEventArgs e)
        {
            alertDialog?.Hide();
            ShowSettingsActivity();
        }

        private void TryAgainClicked(object sender, DialogClickEventArgs e)
        {
            alertDialog?.Hide();
            // Sends a "reload" message through MessagingCenter to whichever subscriber retries the
            // load, with the dialog as sender.
            MessagingCenter.Send(sender, "reload");
        }

        public void ShowSettingsActivity()
        {
            this.context.StartActivity(typeof(SettingsActivity));
        }

        public void ShowGoToSettingsDialog()
        {
            // An empty URL gets only a Settings button. A URL that failed, or was never verified,
            // gets Settings and Try Again. Neither dialog can be dismissed by back or by touching
            // outside it, so the user must pick a button.
            if (string.IsNullOrEmpty(MonitorURL))
            {
                AlertDialog.Builder alert = new AlertDialog.Builder(context);

                alert.SetTitle(Phrases.AlertMissingSettings);
                alert.SetMessage(Phrases.AlertRedirectingToSettings);
                alert.SetNeutralButton(Phrases.SettingsButton, SettingsAlerterClicked);

                alertDialog = alert.Create();
                alertDialog.SetCancelable(false); 
                alertDialog.SetCanceledOnTouchOutside(false);
                alertDialog.Show();
            }
            else if (!URLIsValid)
            {
                AlertDialog.Builder alert = new AlertDialog.Builder(context);

                alert.SetTitle(Phrases.AlertConnectionFailureTitle);
                alert.SetMessage(Phrases.AlertConnectionFailureBody);

                alertDialog = alert.Create();
                alertDialog.SetButton(Phrases.SettingsButton, SettingsAlerterClicked);
                alertDialog.SetButton2(Phrases.TryAgainButton, TryAgainClicked);
                alertDialog.SetCancelable(false);
                alertDialog.SetCanceledOnTouchOutside(false);
                alertDialog.Show();
            }
        }

        public async Task VerifyUrlAsync()
        {
            // An empty URL counts as invalid without any network call.
            if (!string.IsNullOrEmpty(MonitorURL))
            { 
                URLIsValid = await TryToConnect();
            }
            else
            {
                URLIsValid = false;
            }
        }

        protected async Task<bool> TryToConnect()
        {
            using (NetHttpClient httpClient = new NetHttpClient(new AndroidClientHandler()))
            {

                // Caps the check at ten seconds so an unreachable host reports failure instead of
                // hanging.
                httpClient.Timeout = System.TimeSpan.FromSeconds(10);

                try
                {
                    var httpResult = await httpClient.GetAsync(MonitorURL + "/#/verify-monitor");

                    // The URL is valid only with a 2xx status and a non-empty body.
                    return httpResult.IsSuccessStatusCode && !string.IsNullOrEmpty(httpResult.Content.ReadAsStringAsync().Result);
                }
                catch (System.Exception)
                {
                    // Any exception, such as a timeout, a malformed URL or a network error, counts
                    // as invalid.
                    return false;
                }
            }
        }
    }
}
