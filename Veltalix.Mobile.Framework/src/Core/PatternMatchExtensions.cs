/*
 * Lets any value start a match by wrapping it in a PatternMatchContext<T>.
 */
namespace Veltalix.Mobile.Framework.Core
{
    public static class PatternMatchExtensions
    {
        public static PatternMatchContext<T> Match<T>(this T value)
        {
            return new PatternMatchContext<T>(value);
        }
    }
}
