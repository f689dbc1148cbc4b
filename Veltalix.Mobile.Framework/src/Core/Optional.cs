/*
 * Builds Optional<T> values through Of, which passes a false second argument when a reference-type
 * value is null; Empty is one shared non-generic instance.
 */
namespace Veltalix.Mobile.Framework.Core
{
    public class Optional
    {
        public static readonly Optional Empty = new Optional();

        public static Optional<T> Of<T>(T value)
        {
            // Nullable<T> counts as a value type here, so a null int? also takes the
            // single-argument path.
            if (!typeof(T).IsValueType)
            {
                if (value == null)
                {
                    return new Optional<T>(default(T), false);
                }
                else
                {
                    return new Optional<T>(value);
                }
            }

            return new Optional<T>(value);
        }
    }
}
