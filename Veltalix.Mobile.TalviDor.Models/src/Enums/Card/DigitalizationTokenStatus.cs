/*
 * Token states; Active is zero, so an unset value reads as Active.
 */
namespace Veltalix.Mobile.TalviDor.Models.Enums.Card
{
    public enum DigitalizationTokenStatus
    {
        Active,

        Blocked,

        Deleted,

        Unknown,
    }
}
