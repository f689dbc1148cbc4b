using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Veltalix.Mobile.TalviDor.Android.Enums;

namespace Veltalix.Mobile.TalviDor.Android.Helpers
{
    /// <summary>
    /// Screen helpers: status bar, sizes in dp and px, images and colours by name.
    /// </summary>
    public static class UIHelper
    {
        private static float Density => global::Android.App.Application.Context.Resources.DisplayMetrics.Density;

        /// <summary>
        /// Light gives a light status bar with dark icons, Normal keeps light icons.
        /// </summary>
        public static void ChangeStatusBarColor(Activity activity, Color color, StatusBarStyle style)
        {
            var window = activity?.Window;
            if (window == null)
                return;

            window.SetStatusBarColor(color);
            window.DecorView.SystemUiVisibility = style == StatusBarStyle.Light
                ? (StatusBarVisibility)SystemUiFlags.LightStatusBar
                : (StatusBarVisibility)SystemUiFlags.Visible;
        }

        public static int DpToPx(int dp) => (int)(dp * Density + 0.5f);

        public static int PxToDp(int px) => (int)(px / Density + 0.5f);

        /// <summary>
        /// The id of a drawable by its name, lower-cased as resource names are; 0 when there is none.
        /// </summary>
        public static int GetDrawableIdByName(Context context, string name)
            => string.IsNullOrEmpty(name) ? 0 : context.Resources.GetIdentifier(name.ToLowerInvariant(), "drawable", context.PackageName);

        public static void SetImageFromResource(ImageView imageView, string name)
            => imageView?.SetImageResource(GetDrawableIdByName(imageView.Context, name));

        public static Color ToNativeColor(System.Drawing.Color color) => new Color(color.R, color.G, color.B, color.A);

        public static void ChangeDrawableColor(Drawable drawable, Color color)
            => drawable?.SetColorFilter(new PorterDuffColorFilter(color, PorterDuff.Mode.SrcAtop));

        public static void UpdateHeightView(View view, int height)
        {
            var layoutParameters = view.LayoutParameters;
            layoutParameters.Height = height;
            view.LayoutParameters = layoutParameters;
        }
    }
}
