/*
 * Message severities numbered 0 to 2: Info, Warn, Error.
 */
namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    public enum MessageLevel
    {
        Info,
        Warn,
        Error,
    }
}
