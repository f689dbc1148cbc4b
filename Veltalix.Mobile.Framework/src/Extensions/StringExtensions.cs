/*
 * String helpers for ordinal case-insensitive comparison, null-or-blank checks, and parsing text
 * into T through the type's TypeDescriptor converter.
 */
using System;
using System.ComponentModel;

namespace Veltalix.Mobile.Framework.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Both arguments must be non-null. Under ordinal ignore-case, "abc" and "ABC" compare
        /// equal.
        /// </summary>
        public static bool IsEqualTo(this string left, string right)
        {
            if(left == null)
            {
                throw new ArgumentNullException("left");
            }

            if(right == null)
            {
                throw new ArgumentNullException("right");
            }

            return string.Compare(left, right, StringComparison.OrdinalIgnoreCase) == 0;
        }

        public static bool IsNullOrEmpty(this string item)
        {
            return string.IsNullOrEmpty(item);
        }

        public static bool IsNullOrWhiteSpace(this string item)
        {
            return string.IsNullOrWhiteSpace(item);
        }

        /// <summary>
        /// Null or empty input throws ArgumentException. The text is trimmed before conversion, so
        /// " 42 " parses to 42 for int.
        /// </summary>
        public static T Parse<T>(this string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException("message", "value");
            }

            var converter = TypeDescriptor.GetConverter(typeof(T));

            // A type without a converter that accepts strings fails here, before any conversion is
            // attempted.
            if (!converter.CanConvertFrom(typeof(string)))
            {
                throw new InvalidOperationException(
                    string.Format("Conversion de la valeur {0} impossible", value));
            }

            return (T)converter.ConvertFromString(value.Trim());
        }
    }
}
