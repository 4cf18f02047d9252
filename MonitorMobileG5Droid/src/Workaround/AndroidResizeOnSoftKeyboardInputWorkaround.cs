using System;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace Monitor.MobileG5.Droid.Workaround
{

    /// <summary>
    /// Android's SoftInputMode.AdjustResize does not work correctly for translucent navigation and status bars
    /// A number of suggested workarounds did not work for me.The following comes from here:
    /// http://stackoverflow.com/a/7509285/1149773, but rewritten using Xamarin/MonoDroid for C#.
    /// NOTE: Because of this change, you *must* use the SoftInputMode.Resize in xamarin for proper display.
    /// </summary>
    class AndroidResizeOnSoftKeyboardInputWorkaround
    {
        View childOfContent;
        int usableHeightPrevious;
        FrameLayout.LayoutParams frameLayoutParams;

        public static void AssistActivity(Activity activity)
        {
            new AndroidResizeOnSoftKeyboardInputWorkaround(activity);
        }

        public static void ResetContentView(View rootView)
        {
            View content =
                ((FrameLayout)rootView.FindViewById(Android.Resource.Id.Content)).GetChildAt(0);

            // Undoes the keyboard resize by giving the content the full root height.
            content.LayoutParameters.Height = content.RootView.Height;
            content.RequestLayout();
        }

        AndroidResizeOnSoftKeyboardInputWorkaround(Activity activity)
        {
            FrameLayout content = (FrameLayout)activity.FindViewById(Android.Resource.Id.Content);
            childOfContent = content.GetChildAt(0);

            // This handler keeps the instance reachable, so AssistActivity may drop its reference.
            childOfContent.ViewTreeObserver.GlobalLayout += (object sender, EventArgs e) =>
            {
                PossiblyResizeChildOfContent();
            };

            frameLayoutParams = (FrameLayout.LayoutParams)childOfContent.LayoutParameters;
        }

        void PossiblyResizeChildOfContent()
        {
            int usableHeightNow = ComputeUsableHeight();

            // Acting only on a change keeps the RequestLayout below, which raises GlobalLayout
            // again, from looping. The first pass always runs because the previous height starts
            // at 0.
            if (usableHeightNow != usableHeightPrevious)
            {
                int usableHeightSansKeyboard = childOfContent.RootView.Height;
                int heightDifference = usableHeightSansKeyboard - usableHeightNow;
                // This simplifies to usableHeightNow: a root of 1920 and a visible frame of 1200
                // give a height of 1200.
                frameLayoutParams.Height = usableHeightSansKeyboard - heightDifference;
                childOfContent.RequestLayout();
                usableHeightPrevious = usableHeightNow;
            }
        }

        int ComputeUsableHeight()
        {
            Rect rect = new Rect();
            childOfContent.GetWindowVisibleDisplayFrame(rect);
            return (rect.Bottom - rect.Top);
        }
    }
}
