// Stand-in for the Android platform: the input method (soft keyboard) service and the editor action codes.
using Android.Content;
using Android.OS;

namespace Android.Views.InputMethods
{
    public enum ImeAction
    {
        Unspecified = 0,
        ImeNull = 0,
        None = 1,
        Go = 2,
        Search = 3,
        Send = 4,
        Next = 5,
        Done = 6,
        Previous = 7
    }

    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1,
        NotAlways = 2
    }

    public enum ShowFlags
    {
        Implicit = 1,
        Forced = 2
    }

    /// <summary>The phone's keyboard service (Context.InputMethodService): it shows the keyboard for one view at a time.</summary>
    public class InputMethodManager : Java.Lang.Object
    {
        internal InputMethodManager()
        {
        }

        /// <summary>The view the keyboard is shown for, or null when the keyboard is hidden.</summary>
        public View KeyboardShownFor { get; private set; }

        public bool ShowSoftInput(View view, ShowFlags flags)
        {
            if (view == null || !view.IsAttachedToWindow)
            {
                return false;
            }
            KeyboardShownFor = view;
            return true;
        }

        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
        {
            if (windowToken == null || KeyboardShownFor == null || KeyboardShownFor.WindowToken != windowToken)
            {
                return false;
            }
            KeyboardShownFor = null;
            return true;
        }
    }
}
