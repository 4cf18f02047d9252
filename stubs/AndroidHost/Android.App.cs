// Stand-in of Mono.Android's Android.App (no Android SDK can be had here): activities with their
// lifecycle run by the phone (AndroidHost.Phone), fragments, and dialogs shown on the screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Preferences;
using Android.Views;
using Android.Widget;
using AndroidHost;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    public class Application : Context
    {
    }

    public class Activity : Context
    {
        internal readonly List<AlertDialog> Dialogs = new List<AlertDialog>();
        internal readonly List<Fragment> Fragments = new List<Fragment>();
        internal readonly FrameLayout Decor;

        public Activity()
        {
            Decor = new FrameLayout(this);
            Decor.AddView(new FrameLayout(this) { Id = Resource.Id.Content });
        }

        public string Title { get; set; }
        public Window Window { get; } = new Window();
        public Application Application => Phone.Application;
        public FragmentManager FragmentManager => new FragmentManager(this);

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        public virtual void OnBackPressed() => Finish();
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }

        public void Finish() => Phone.Finish(this);

        public View FindViewById(int id) => Decor.FindViewById(id);

        public void SetContentView(View view)
        {
            var content = (ViewGroup)FindViewById(Resource.Id.Content);
            content.RemoveAllViews();
            view.LayoutParameters = view.LayoutParameters ?? new FrameLayout.LayoutParams(
                ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            content.AddView(view);
        }

        internal T Find<T>() where T : View => Decor.All().OfType<T>().FirstOrDefault();

        internal void Create()
        {
            OnCreate(null);
            OnStart();
            Resume();
        }

        internal void Resume()
        {
            OnResume();
            Fragments.ForEach(f => f.OnResume());
        }

        internal void Pause() => OnPause();

        internal void Destroy() => Fragments.ForEach(f => f.OnDestroy());

        internal void Describe(StringBuilder screen)
        {
            screen.AppendLine($"[{GetType().Name}] {Title}");
            DescribeContent(screen);
            foreach (var preference in Fragments.OfType<PreferenceFragment>().SelectMany(f => f.PreferenceScreen.Preferences))
            {
                screen.AppendLine($"  {preference.Title} ({preference.Key}): summary '{preference.Summary}', value '{Phone.Preferences.Get(preference.Key)}'");
            }

            var height = ((ViewGroup)FindViewById(Resource.Id.Content)).GetChildAt(0)?.LayoutParameters.Height;
            if (height >= 0) screen.AppendLine($"  content height {height}");
            if (Phone.KeyboardShown) screen.AppendLine("  keyboard shown");
            foreach (var dialog in Dialogs)
            {
                var title = dialog.Title == null ? "" : $" '{dialog.Title}'";
                screen.AppendLine($"  dialog{title}: {dialog.Message} [{string.Join("] [", dialog.Buttons.Select(b => b.Text))}]");
            }
        }

        internal virtual void DescribeContent(StringBuilder screen) { }
    }

    public class Fragment : Java.Lang.Object
    {
        public Activity Activity { get; internal set; }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual void OnResume() { }
        public virtual void OnDestroy() { }
    }

    public class FragmentManager : Java.Lang.Object
    {
        private readonly Activity activity;

        internal FragmentManager(Activity activity) => this.activity = activity;

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(activity);
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        private readonly Activity activity;
        private Fragment fragment;

        internal FragmentTransaction(Activity activity) => this.activity = activity;

        /// <summary>
        /// The container id is ignored and no view is placed, whereas Android puts the fragment's
        /// view into that container.
        /// </summary>
        public FragmentTransaction Replace(int containerViewId, Fragment fragment)
        {
            this.fragment = fragment;
            return this;
        }

        /// <summary>
        /// Runs at once, including the fragment's OnCreate, and returns 0. On Android, commit is
        /// scheduled on the main thread and returns a negative number unless the transaction was
        /// added to the back stack.
        /// </summary>
        public int Commit()
        {
            activity.Fragments.Clear();
            activity.Fragments.Add(fragment);
            fragment.Activity = activity;
            fragment.OnCreate(null);
            return 0;
        }
    }

    public class AlertDialog : Java.Lang.Object
    {
        private readonly Activity activity;
        internal string Title, Message;
        internal bool Cancelable = true;
        internal readonly List<(string Text, EventHandler<DialogClickEventArgs> Handler)> Buttons =
            new List<(string Text, EventHandler<DialogClickEventArgs> Handler)>();

        private AlertDialog(Context context) => activity = (Activity)context;

        public void SetCancelable(bool flag) => Cancelable = flag;
        /// <summary>
        /// Empty in this stub, unlike Android, where this sets whether a touch outside the dialog
        /// cancels it.
        /// </summary>
        public void SetCanceledOnTouchOutside(bool cancel) { }
        /// <summary>
        /// Both overloads append in call order here. On Android, SetButton sets the positive button
        /// and SetButton2 the negative one, and a second call replaces the first.
        /// </summary>
        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) => Buttons.Add((text, handler));
        public void SetButton2(string text, EventHandler<DialogClickEventArgs> handler) => Buttons.Add((text, handler));

        public void Show()
        {
            if (!activity.Dialogs.Contains(this)) activity.Dialogs.Add(this);
        }

        public void Hide() => activity.Dialogs.Remove(this);

        /// <summary>
        /// As on Android, a tapped button closes the dialog and runs its handler.
        /// </summary>
        internal void Click(string text)
        {
            Hide();
            Buttons.First(b => b.Text == text).Handler(this, new DialogClickEventArgs());
        }

        public class Builder : Java.Lang.Object
        {
            private readonly AlertDialog dialog;

            public Builder(Context context) => dialog = new AlertDialog(context);

            public Builder SetTitle(string title)
            {
                dialog.Title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                dialog.Message = message;
                return this;
            }

            /// <summary>
            /// All three roles append to one list in call order. Android places positive, negative
            /// and neutral buttons by role, and setting a role again replaces its button.
            /// </summary>
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => AddButton(text, handler);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => AddButton(text, handler);
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => AddButton(text, handler);

            private Builder AddButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.Buttons.Add((text, handler));
                return this;
            }

            /// <summary>
            /// Gives the same dialog on every call, whereas Android's Builder creates a new dialog
            /// each time.
            /// </summary>
            public AlertDialog Create() => dialog;

            public AlertDialog Show()
            {
                dialog.Show();
                return dialog;
            }
        }
    }
}
