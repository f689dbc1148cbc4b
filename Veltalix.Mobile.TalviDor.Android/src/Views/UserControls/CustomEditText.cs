/*
 * An EditText that reads a font name from the first CustomFonts attribute, falls back to
 * Montserrat-Medium when it is absent, and loads that font from the app's assets as its typeface.
 */
namespace Veltalix.Mobile.TalviDor.Android.Views.UserControls
{
    using global::Android.Content;
    using global::Android.Graphics;
    using global::Android.Util;
    using global::Android.Widget;
    using System;
    using System.IO;

    public class CustomEditText : EditText
    {
        protected CustomEditText(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Chaining through EditTextStyle keeps the platform's standard edit-text look when no
        /// style is given.
        /// </summary>
        public CustomEditText(Context context)
            : this(context, null)
        {
        }

        public CustomEditText(Context context, IAttributeSet attrs)
            : this(context, attrs, global::Android.Resource.Attribute.EditTextStyle)
        {
        }

        public CustomEditText(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            var styles = context.ObtainStyledAttributes(attrs, Resource.Styleable.CustomFonts);
            var fontFamily = styles.GetString(0) ?? "Montserrat-Medium";

            SetCustomFont(fontFamily);
            // Recycle releases the typed array, so it must come after GetString.
            styles.Recycle();
        }

        public void SetText(string value)
        {
            base.SetText(value, null);
        }

        public void SetCustomFont(string asset)
        {
            try
            {
                // A name such as Montserrat-Bold resolves to Fonts/Montserrat-Bold.otf. A missing
                // file is logged below rather than thrown, which leaves the current typeface in
                // place.
                var font = Typeface.CreateFromAsset(Context?.Assets, Path.Combine("Fonts", $"{asset}.otf"));
                if (font == null)
                {
                    return;
                }

                SetTypeface(font, font.Style);
            }
            catch (Exception e)
            {
                Log.Error("_Xamdroid", $"Could not get Typeface: {asset} Error: {e}");
            }
        }
    }
}
