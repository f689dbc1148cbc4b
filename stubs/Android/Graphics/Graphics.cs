// Stand-in for the Android platform: Android.Graphics (colours, paint, canvas, rectangles, typefaces, bitmaps).
// Nothing is rasterised on this phone: a canvas takes the drawing calls and keeps no pixels.
using System;
using Android.Content.Res;

namespace Android.Graphics
{
    /// <summary>An ARGB colour, as Xamarin binds android.graphics.Color.</summary>
    public struct Color : IEquatable<Color>
    {
        private readonly uint _argb;

        public Color(int argb)
        {
            _argb = unchecked((uint)argb);
        }

        public Color(int r, int g, int b, int a = 255)
        {
            _argb = (uint)((a & 0xff) << 24 | (r & 0xff) << 16 | (g & 0xff) << 8 | (b & 0xff));
        }

        public byte A => (byte)(_argb >> 24);
        public byte R => (byte)(_argb >> 16);
        public byte G => (byte)(_argb >> 8);
        public byte B => (byte)_argb;

        public static Color White => new Color(unchecked((int)0xffffffff));
        public static Color Black => new Color(unchecked((int)0xff000000));
        public static Color Red => new Color(unchecked((int)0xffff0000));
        public static Color Gray => new Color(unchecked((int)0xff808080));
        public static Color DarkBlue => new Color(unchecked((int)0xff00008b));
        public static Color Transparent => new Color(0);

        public static Color Rgb(int red, int green, int blue) => new Color(red, green, blue);

        /// <summary>Parses "#RRGGBB" or "#AARRGGBB" (and the short #RGB / #ARGB forms of res/values).</summary>
        public static Color ParseColor(string text)
        {
            // Android's parseColor also takes colour names such as "red" or "gray", but here a
            // name reaches Convert.ToUInt32 and throws a FormatException.
            var hex = text.Trim().TrimStart('#');
            if (hex.Length == 3 || hex.Length == 4)
            {
                hex = string.Concat(Array.ConvertAll(hex.ToCharArray(), c => new string(c, 2)));
            }
            var value = Convert.ToUInt32(hex, 16);
            return new Color(unchecked((int)(hex.Length == 6 ? 0xff000000 | value : value)));
        }

        public int ToArgb() => unchecked((int)_argb);

        public static implicit operator int(Color color) => color.ToArgb();

        public bool Equals(Color other) => other._argb == _argb;

        public override bool Equals(object obj) => obj is Color other && Equals(other);

        public override int GetHashCode() => (int)_argb;

        public static bool operator ==(Color left, Color right) => left.Equals(right);

        public static bool operator !=(Color left, Color right) => !left.Equals(right);

        public override string ToString() => $"#{_argb:X8}";
    }

    [Flags]
    public enum PaintFlags
    {
        AntiAlias = 1,
        UnderlineText = 8,
        StrikeThruText = 16
    }

    public class ColorFilter : Java.Lang.Object
    {
    }

    public class Paint : Java.Lang.Object
    {
        public Paint()
        {
        }

        public Paint(PaintFlags flags)
        {
            Flags = flags;
        }

        public PaintFlags Flags { get; set; }

        public Color Color { get; set; } = Color.Black;

        public int Alpha
        {
            get => Color.A;
            set => Color = new Color(Color.R, Color.G, Color.B, value);
        }

        public ColorFilter ColorFilter { get; private set; }

        public ColorFilter SetColorFilter(ColorFilter filter) => ColorFilter = filter;
    }

    /// <summary>A canvas without pixels: it takes the drawing calls of drawables and views.</summary>
    public class Canvas : Java.Lang.Object
    {
        public Canvas()
        {
        }

        public Canvas(Bitmap bitmap)
        {
        }

        public void DrawOval(RectF oval, Paint paint)
        {
        }

        public void DrawRoundRect(RectF rect, float rx, float ry, Paint paint)
        {
        }
    }

    public class Rect : Java.Lang.Object
    {
        public Rect()
        {
        }

        public Rect(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public int Left { get; set; }
        public int Top { get; set; }
        public int Right { get; set; }
        public int Bottom { get; set; }

        public int Width() => Right - Left;

        public int Height() => Bottom - Top;
    }

    public class RectF : Java.Lang.Object
    {
        public RectF(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public float Left { get; set; }
        public float Top { get; set; }
        public float Right { get; set; }
        public float Bottom { get; set; }
    }

    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldItalic = 3
    }

    public class Typeface : Java.Lang.Object
    {
        private Typeface(string asset)
        {
            Asset = asset;
        }

        public static Typeface Default { get; } = new Typeface(null);

        /// <summary>The font's asset path (null for the system font).</summary>
        public string Asset { get; }

        public TypefaceStyle Style => TypefaceStyle.Normal;

        /// <summary>Opens the font asset (a missing one throws, as Android's "Font asset not found" does).</summary>
        public static Typeface CreateFromAsset(AssetManager assets, string path)
        {
            if (assets == null)
            {
                throw new ArgumentNullException(nameof(assets));
            }
            var name = path.Replace('\\', '/');
            using (var stream = assets.Open(name))
            {
            }
            return new Typeface(name);
        }

        public override string ToString() => Asset ?? "default";
    }

    /// <summary>Drawable opacity values (PixelFormat).</summary>
    public enum Format
    {
        Unknown = 0,
        Translucent = -3,
        Transparent = -2,
        Opaque = -1
    }

    /// <summary>A bitmap's size only (nothing is rasterised on this phone).</summary>
    public class Bitmap : Java.Lang.Object
    {
        private Bitmap(int width, int height)
        {
            Width = width;
            Height = height;
        }

        /// <summary>
        /// The config is ignored and the size is not checked. Android throws for a width or height
        /// of zero or less, while this stub keeps any value.
        /// </summary>
        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(width, height);

        public int Width { get; }

        public int Height { get; }

        public sealed class Config : Java.Lang.Object
        {
            public static Config Argb8888 { get; } = new Config();
        }
    }
}

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        public Rect Bounds { get; } = new Rect();

        public abstract int Opacity { get; }

        public abstract void Draw(Canvas canvas);

        public abstract void SetAlpha(int alpha);

        public abstract void SetColorFilter(ColorFilter colorFilter);
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }

        /// <summary>
        /// A fully transparent colour gives Translucent here. Android's ColorDrawable reports
        /// Transparent for an alpha of 0.
        /// </summary>
        public override int Opacity => Color.A == 255 ? (int)Format.Opaque : (int)Format.Translucent;

        public override void Draw(Canvas canvas)
        {
        }

        /// <summary>
        /// This replaces the colour's alpha outright. Android's ColorDrawable scales the base
        /// colour's own alpha by the given one, so a half-transparent colour set to 255 stays
        /// half-transparent there.
        /// </summary>
        public override void SetAlpha(int alpha) => Color = new Color(Color.R, Color.G, Color.B, alpha);

        /// <summary>
        /// The filter is dropped here. Android's ColorDrawable keeps it and applies it when
        /// drawing.
        /// </summary>
        public override void SetColorFilter(ColorFilter colorFilter)
        {
        }

        public override string ToString() => "color " + Color;
    }

    /// <summary>A drawable of the app's resources (res/drawable, res/mipmap), known by its id.</summary>
    internal sealed class ResourceDrawable : Drawable
    {
        public ResourceDrawable(int id)
        {
            Id = id;
        }

        public int Id { get; }

        public override int Opacity => (int)Format.Translucent;

        public override void Draw(Canvas canvas)
        {
        }

        public override void SetAlpha(int alpha)
        {
        }

        public override void SetColorFilter(ColorFilter colorFilter)
        {
        }

        public override string ToString()
            => "@" + (Android.Host.AppResources.ResourceKind(Id) ?? "drawable") + "/" + (Android.Host.AppResources.ResourceName(Id) ?? "0x" + Id.ToString("x8"));
    }
}
