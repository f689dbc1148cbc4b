// Stand-in for the Android platform: namespaces the app imports without using a type from them (Android.Nfc,
// Android.Text.Style, AndroidX.Core.App, AndroidX.ViewPager.Widget) hold one type each so that the imports resolve;
// AndroidX.Core.Content's ContextCompat reads colours and drawables of the app's resources.
using Android.Content;
using Android.Graphics.Drawables;

namespace Android.Nfc
{
    public sealed class NfcAdapter : Java.Lang.Object
    {
        private NfcAdapter()
        {
        }
    }
}

namespace Android.Text.Style
{
    public class ForegroundColorSpan : Java.Lang.Object
    {
        public ForegroundColorSpan(int color)
        {
            ForegroundColor = color;
        }

        public int ForegroundColor { get; }
    }
}

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static int GetColor(Context context, int id) => context.GetColor(id).ToArgb();

        public static Drawable GetDrawable(Context context, int id) => context.GetDrawable(id);
    }
}

namespace AndroidX.ViewPager.Widget
{
    public class ViewPager : Android.Views.ViewGroup
    {
        public ViewPager(Context context) : base(context)
        {
        }

        public ViewPager(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
