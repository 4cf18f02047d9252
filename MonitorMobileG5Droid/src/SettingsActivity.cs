/*
 * Shows the settings screen: a plain activity, titled from the translations, whose only content is
 * a SettingsFragment placed in a container built in code.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using Xamarin.Forms.Platform.Android;
using Monitor.MobileG5.Shared.Translations;
using Android.Content.PM;

namespace Monitor.MobileG5.Droid
{
    [Activity(Label = "", Icon = "@drawable/icon", 
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation
    )]
    public class SettingsActivity : Android.App.Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Title = Phrases.SettingsTitle;

            // The fragment transaction needs the container to carry a view id, and Replace finds
            // the container by that id.
            FrameLayout frameLayout 
                = new FrameLayout(this) { Id = 12345678 };

            SetContentView(frameLayout);

            FragmentManager
                .BeginTransaction()
                .Replace(frameLayout.Id, new SettingsFragment())
                .Commit();
        }
    }
}
