/*
 * Two directions; an unset field holds Horizontal, the zero value.
 */
namespace Veltalix.Mobile.TalviDor.Android.Enums
{
    public enum MarginDirection
    {
        Horizontal,
        Vertical
    }
}
