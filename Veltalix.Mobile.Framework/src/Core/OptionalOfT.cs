using System;
using System.Collections.Generic;

namespace Veltalix.Mobile.Framework.Core
{
    /// <summary>
    /// A value that may be absent. Optional.Empty converts to an absent one, and a value converts to a present
    /// one unless it is a null reference, as with Optional.Of. A value type, so an unset one is absent.
    /// </summary>
    public readonly struct Optional<T>
    {
        private readonly T _value;

        public Optional(T value)
            : this(value, true)
        {
        }

        public Optional(T value, bool hasValue)
        {
            _value = value;
            HasValue = hasValue;
        }

        public bool HasValue { get; }

        public T Value => HasValue ? _value : throw new InvalidOperationException("The optional has no value");

        public T GetOrElse(Func<T> orElse) => HasValue ? _value : orElse();

        public static implicit operator Optional<T>(Optional empty) => new Optional<T>(default(T), false);

        public static implicit operator Optional<T>(T value) => Optional.Of(value);

        public static bool operator ==(Optional<T> left, Optional<T> right) => left.Equals(right);

        public static bool operator !=(Optional<T> left, Optional<T> right) => !left.Equals(right);

        public override bool Equals(object obj)
            => obj is Optional<T> other
               && other.HasValue == HasValue
               && (!HasValue || EqualityComparer<T>.Default.Equals(other._value, _value));

        public override int GetHashCode() => HasValue ? EqualityComparer<T>.Default.GetHashCode(_value) : 0;
    }
}
