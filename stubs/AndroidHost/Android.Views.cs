// Stand-in of Mono.Android's Android.Views, .Widget and .Graphics (no Android SDK can be had here):
// a tree of views on one fixed screen, whose visible frame shrinks while the soft keyboard shows.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;
using AndroidHost;

namespace Android
{
    public partial class Resource
    {
        public class Id
        {
            public const int Content = 16908290;
        }
    }
}

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        private ViewTreeObserver viewTreeObserver;

        public View(Context context) => Context = context;

        public Context Context { get; }
        public int Id { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public ViewGroup Parent { get; internal set; }
        public View RootView => Parent?.RootView ?? this;
        public int Height => LayoutParameters?.Height >= 0 ? LayoutParameters.Height : Phone.ScreenHeight;

        /// <summary>
        /// One observer for the whole window, held by its root view.
        /// </summary>
        public ViewTreeObserver ViewTreeObserver => RootView == this
            ? viewTreeObserver ?? (viewTreeObserver = new ViewTreeObserver())
            : RootView.ViewTreeObserver;

        public virtual View FindViewById(int id) => Id == id ? this : null;

        /// <summary>
        /// Empty in this stub, whereas Android schedules a layout pass. GlobalLayout fires only
        /// when DispatchGlobalLayout is called.
        /// </summary>
        public void RequestLayout() { }

        public void GetWindowVisibleDisplayFrame(Rect outRect)
        {
            outRect.Top = 0;
            outRect.Bottom = Phone.ScreenHeight - (Context.Phone.KeyboardShown ? Phone.KeyboardHeight : 0);
        }

        internal virtual IEnumerable<View> All() => new[] { this };
    }

    public class ViewGroup : View
    {
        private readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context) { }

        public void AddView(View child)
        {
            // There is no parent check here. Android throws IllegalStateException when the child
            // already has a parent.
            child.Parent = this;
            children.Add(child);
        }

        public void RemoveAllViews() => children.Clear();

        public View GetChildAt(int index) => index < children.Count ? children[index] : null;

        public override View FindViewById(int id) =>
            base.FindViewById(id) ?? children.Select(c => c.FindViewById(id)).FirstOrDefault(v => v != null);

        internal override IEnumerable<View> All() => base.All().Concat(children.SelectMany(c => c.All()));

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }
    }

    public class ViewTreeObserver : Java.Lang.Object
    {
        public event EventHandler GlobalLayout;

        internal void DispatchGlobalLayout() => GlobalLayout?.Invoke(this, EventArgs.Empty);
    }

    public class Window : Java.Lang.Object
    {
        /// <summary>
        /// The mode is ignored here. The visible frame shrinks by the keyboard height whatever mode
        /// is set.
        /// </summary>
        public void SetSoftInputMode(SoftInput mode) { }
    }

    public enum SoftInput
    {
        AdjustResize = 16,
    }
}

namespace Android.Widget
{
    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }

    public enum ToastLength
    {
        Short,
        Long,
    }

    public class Toast : Java.Lang.Object
    {
        private readonly Context context;
        private readonly string text;

        private Toast(Context context, string text)
        {
            this.context = context;
            this.text = text;
        }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(context, text);

        public void Show() => context.Phone.Log($"toast: {text}");
    }
}

namespace Android.Graphics
{
    public class Rect : Java.Lang.Object
    {
        public int Left, Top, Right, Bottom;
    }
}
