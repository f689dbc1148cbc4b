/*
 * A ScrollView that hides the on-screen keyboard whenever it handles a touch, so starting to
 * scroll dismisses any open keyboard.
 */
namespace Veltalix.Mobile.TalviDor.Android.Views.UserControls
{
    using global::Android.Content;
    using global::Android.Util;
    using global::Android.Views;
    using global::Android.Views.InputMethods;
    using global::Android.Widget;

    public class CustomScrollView : ScrollView
    {
        public CustomScrollView(Context context) : base(context)
        {
        }

        public CustomScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public CustomScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public CustomScrollView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context,
            attrs, defStyleAttr, defStyleRes)
        {
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            // Runs on each event this view handles, including every move of a drag, and uses this
            // view's window token to name the window. The base call still runs afterwards, so
            // scrolling behaves as usual.
            var inputMethodManager = (InputMethodManager) Context.GetSystemService(Context.InputMethodService);
            // Passing no flags hides the keyboard whether it was opened explicitly or implicitly.
            inputMethodManager.HideSoftInputFromWindow(WindowToken, HideSoftInputFlags.None);
            return base.OnTouchEvent(e);
        }
    }
}
