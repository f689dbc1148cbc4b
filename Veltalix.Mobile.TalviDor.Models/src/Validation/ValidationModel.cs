/*
 * Pairs a key with a value getter and an apply action, created through a checked factory because
 * the constructor is internal.
 */
using System;

namespace Veltalix.Mobile.TalviDor.Models.Validation
{
    public static class ValidationModel
    {
        /// <summary>
        /// Throws ArgumentException when key is null or empty or either delegate is null; the
        /// delegates are stored here, not invoked.
        /// </summary>
        public static ValidationModel<T> Of<T>(string key, Func<T> getValue, Action<T> apply)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentException("message", nameof(key));
            }

            if (getValue is null)
            {
                throw new ArgumentException(nameof(getValue));
            }

            if (apply is null)
            {
                throw new ArgumentException(nameof(apply));
            }

            return new ValidationModel<T>(key, getValue, apply);
        }
    }

    public class ValidationModel<T>
    {
        public string Key { get; }

        public Func<T> GetValue { get; }

        public Action<T> Apply { get; }

        /// <summary>
        /// Falls back to an empty string when Key is null, which only the internal constructor
        /// allows.
        /// </summary>
        public override string ToString() => Key ?? "";

        internal ValidationModel(string key, Func<T> getValue, Action<T> apply)
        {
            Key = key;
            GetValue = getValue;
            Apply = apply;
        }
    }
}
