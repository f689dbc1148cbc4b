using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Veltalix.Mobile.TalviDor.Android.Helpers
{
    /// <summary>
    /// The app's colours and drawables, by id or by name.
    /// </summary>
    public static class ResourcesHelper
    {
        public static Color GetColorFromResources(this Context context, int colorId) => context.Resources.GetColor(colorId);

        public static Drawable GetDrawableById(Context context, int drawableId) => context.Resources.GetDrawable(drawableId);

        /// <summary>
        /// Null when the app has no drawable of that name.
        /// </summary>
        public static Drawable GetDrawableByName(Context context, string name)
        {
            var id = GetDrawableIdByName(context, name);
            return id == 0 ? null : GetDrawableById(context, id);
        }

        public static int GetDrawableIdByName(Context context, string name) => UIHelper.GetDrawableIdByName(context, name);
    }
}
