/*
 * Deletion outcomes; Completed comes first, so an unset value reads as Completed.
 */
namespace Veltalix.Mobile.TalviDor.Models.Enums.Card
{
    public enum DigitalizationDeletionStatus
    {
        Completed,

        Pending,

        Canceled,

        Failed,
    }
}
