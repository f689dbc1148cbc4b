/*
 * Kinds of UI control, with None as the zero default.
 */
namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    public enum ControlType
    {
        None,
        Button,
        Switch,
        Settings,
        Inappprov,
        StaticText,
        AppReview,
    }
}
