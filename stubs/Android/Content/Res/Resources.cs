// Stand-in for the Android platform: the app's resources (ids by name, colours, dimensions, drawables) and the typed
// attribute arrays that views read from their layout element. Values come from the app's res/values/*.xml files.
using System;
using System.Globalization;
using System.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Util;

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        internal Resources()
        {
        }

        /// <summary>The phone's resources (its screen's metrics).</summary>
        public static Resources System { get; } = new Resources();

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        /// <summary>The id of a resource by name and type ("drawable"...), or 0 when the app has none.</summary>
        public int GetIdentifier(string name, string defType, string defPackage)
            => defPackage != null && defPackage != Phone.PackageName ? 0 : AppResources.ResourceId(defType, name);

        /// <summary>A dimension of values/dimens.xml in pixels (dp and sp scaled by the screen's density).</summary>
        public float GetDimension(int id) => ParseDimension(Value("dimen", id), DisplayMetrics);

        public Color GetColor(int id) => ParseColor(Value("color", id));

        public Drawable GetDrawable(int id)
            => AppResources.ResourceKind(id) is "drawable" or "mipmap" ? new ResourceDrawable(id) : throw new NotFoundException(id);

        private static string Value(string tag, int id)
        {
            var name = AppResources.ResourceKind(id) == tag ? AppResources.ResourceName(id) : null;
            return (name == null ? null : AppResources.Value(tag, name)?.Value.Trim()) ?? throw new NotFoundException(id);
        }

        internal static Color ParseColor(string text)
        {
            switch (text)
            {
                case "@android:color/white": return Color.White;
                case "@android:color/black": return Color.Black;
                case "@android:color/transparent": return Color.Transparent;
            }
            if (text.StartsWith("@color/", StringComparison.Ordinal))
            {
                var referenced = AppResources.Value("color", text.Substring(7));
                return referenced == null ? throw new NotFoundException(0) : ParseColor(referenced.Value.Trim());
            }
            return Color.ParseColor(text);
        }

        internal static float ParseDimension(string text, DisplayMetrics metrics)
        {
            if (text.StartsWith("@dimen/", StringComparison.Ordinal))
            {
                var referenced = AppResources.Value("dimen", text.Substring(7));
                return referenced == null ? throw new NotFoundException(0) : ParseDimension(referenced.Value.Trim(), metrics);
            }
            var units = new[] { ("dip", ComplexUnitType.Dip), ("dp", ComplexUnitType.Dip), ("sp", ComplexUnitType.Sp), ("px", ComplexUnitType.Px),
                ("pt", ComplexUnitType.Pt), ("in", ComplexUnitType.In), ("mm", ComplexUnitType.Mm) };
            var (suffix, unit) = units.FirstOrDefault(u => text.EndsWith(u.Item1, StringComparison.Ordinal));
            var number = suffix == null ? text : text.Substring(0, text.Length - suffix.Length);
            return TypedValue.ApplyDimension(suffix == null ? ComplexUnitType.Px : unit, float.Parse(number, CultureInfo.InvariantCulture), metrics);
        }

        public class NotFoundException : Java.Lang.Exception
        {
            public NotFoundException(int id) : base($"Resource ID #0x{id:x}")
            {
            }
        }
    }

    /// <summary>The values of a styleable's attributes on one layout element (Context.ObtainStyledAttributes).</summary>
    public class TypedArray : Java.Lang.Object
    {
        private readonly IAttributeSet _attributes;
        private readonly int[] _attrs;

        internal TypedArray(IAttributeSet attributes, int[] attrs)
        {
            _attributes = attributes;
            _attrs = attrs ?? Array.Empty<int>();
        }

        /// <summary>The element's value for the attribute at this index of the styleable, or null.</summary>
        public string GetString(int index)
        {
            if (_attributes == null || index < 0 || index >= _attrs.Length)
            {
                return null;
            }
            var name = AppResources.AttributeName(_attrs[index]);
            return name == null ? null : _attributes.GetAttributeValue(null, name);
        }

        public bool HasValue(int index) => GetString(index) != null;

        public bool GetBoolean(int index, bool defValue) => bool.TryParse(GetString(index), out var value) ? value : defValue;

        /// <summary>An integer, or the value of a named enum/flag of the attribute as values/attrs.xml declares it.</summary>
        public int GetInt(int index, int defValue)
        {
            var text = GetString(index);
            if (text == null)
            {
                return defValue;
            }
            if (int.TryParse(text, out var number))
            {
                return number;
            }
            var attr = AppResources.Value("attr", AppResources.AttributeName(_attrs[index]));
            var result = 0;
            foreach (var part in text.Split('|'))
            {
                var item = attr?.Elements().FirstOrDefault(e => (string)e.Attribute("name") == part.Trim());
                if (item == null)
                {
                    return defValue;
                }
                var value = (string)item.Attribute("value");
                result |= value.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                    ? Convert.ToInt32(value.Substring(2), 16)
                    : int.Parse(value, CultureInfo.InvariantCulture);
            }
            return result;
        }

        public void Recycle()
        {
        }
    }
}
