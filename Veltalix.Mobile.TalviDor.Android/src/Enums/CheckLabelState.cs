/*
 * Two states; an unset field holds Invalid, the zero value.
 */
namespace Veltalix.Mobile.TalviDor.Android.Enums
{
    public enum CheckLabelState
    {
        Invalid,
        Valid
    }
}
