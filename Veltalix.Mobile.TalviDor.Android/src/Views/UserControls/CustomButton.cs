/*
 * A button whose typeface is loaded from an .otf file in the app's Fonts assets. The font name
 * comes from the first attribute of the element's CustomFonts set, or a default name when none is
 * given, and SetCustomFont can switch it later.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Widget;
using System;
using System.IO;

namespace Veltalix.Mobile.TalviDor.Android.Views.UserControls
{
    public class CustomButton : Button
    {
        /// <summary>
        /// Used when the runtime wraps an existing Java object; no font is applied on this path.
        /// </summary>
        protected CustomButton(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// The two shorter constructors chain into the full one, so buttons built in code also get
        /// the default font.
        /// </summary>
        public CustomButton(Context context) : this(context, null)
        {
        }

        public CustomButton(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public CustomButton(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            var styles = context.ObtainStyledAttributes(attrs, Resource.Styleable.CustomFonts);
            // A missing attribute reads as null, which falls back to the default name.
            var componentFont = styles.GetString(0) ?? "Montserrat-Medium";

            SetCustomFont(componentFont);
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
                // Builds a path such as Fonts/Montserrat-Medium.otf for the default.
                var font = Typeface.CreateFromAsset(Context?.Assets, Path.Combine("Fonts", $"{asset}.otf"));
                if (font == null)
                {
                    return;
                }

                // Passes the face's own style so a bold or italic face keeps it.
                SetTypeface(font, font.Style);
            }
            catch (Exception e)
            {
                // Any failure is only logged, and the button keeps the typeface it had.
                Log.Error("_Xamdroid", $"Could not get Typeface: {asset} Error: {e}");
            }
        }
    }
}
