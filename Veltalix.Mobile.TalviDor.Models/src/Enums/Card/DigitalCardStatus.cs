/*
 * Digital card states stored as short values, with NotDigitalized being 0.
 */
namespace Veltalix.Mobile.TalviDor.Models.Enums.Card
{
    public enum DigitalCardStatus : short
    {
        NotDigitalized = 0,

        Suspended = 1,

        Activated = 2,

        Pending = 3,
    }
}
