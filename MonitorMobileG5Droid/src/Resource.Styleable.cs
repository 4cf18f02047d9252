/*
 * Declares the styleable attribute arrays of the nested Resource.Styleable class as public static
 * int[] fields with no initializer, so each holds null until other code assigns it.
 */
namespace Monitor.MobileG5.Droid
{
	public partial class Resource
	{
		/// <summary>
		/// The styleable arrays that Resource.Designer.cs fills in its static constructor.
		/// </summary>
		public partial class Styleable
		{
			/// <summary>
			/// All these names share one declaration and one type. A field read before it is
			/// assigned is null, so indexing it or reading its Length throws
			/// NullReferenceException. The fields are public and not readonly, so any code can
			/// replace an array after it has been set.
			/// </summary>
			public static int[]
				ActionBar, ActionBarLayout, ActionMenuItemView, ActionMenuView, ActionMode, ActivityChooserView,
				AlertDialog, AnimatedStateListDrawableCompat, AnimatedStateListDrawableItem,
				AnimatedStateListDrawableTransition, AppBarLayout, AppBarLayoutStates, AppBarLayout_Layout,
				AppCompatImageView, AppCompatSeekBar, AppCompatTextHelper, AppCompatTextView, AppCompatTheme,
				BottomAppBar, BottomNavigationView, BottomSheetBehavior_Layout, ButtonBarLayout, CardView, Chip,
				ChipGroup, CollapsingToolbarLayout, CollapsingToolbarLayout_Layout, ColorStateListItem, CompoundButton,
				CoordinatorLayout, CoordinatorLayout_Layout, DesignTheme, DrawerArrowToggle, FloatingActionButton,
				FloatingActionButton_Behavior_Layout, FlowLayout, FontFamily, FontFamilyFont, ForegroundLinearLayout,
				GradientColor, GradientColorItem, ItemsViewRendererTheme, LinearLayoutCompat, LinearLayoutCompat_Layout,
				ListPopupWindow, MaterialButton, MaterialCardView, MaterialComponentsTheme, MediaRouteButton, MenuGroup,
				MenuItem, MenuView, NavigationView, PopupWindow, PopupWindowBackgroundState, RecycleListView,
				RecyclerView, ScrimInsetsFrameLayout, ScrollingViewBehavior_Layout, ScrollViewRendererTheme, SearchView,
				Snackbar, SnackbarLayout, Spinner, StateListDrawable, StateListDrawableItem, SwitchCompat, TabItem,
				TabLayout, TextAppearance, TextInputLayout, ThemeEnforcement, Toolbar, View, ViewBackgroundHelper,
				ViewStubCompat;
		}
	}
}
