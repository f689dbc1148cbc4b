/*
 * One-time password errors; None is zero, so an unset value means no error.
 */
namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    public enum OneTimePasswordErrorKind
    {
        None,
        Digit6,
        Number,
        InvalidCode,
        MailNotSend,
        Wrong,
        Incoherent,
        Disabled,
    }
}
