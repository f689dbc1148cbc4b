/*
 * Holds two settable display strings, a validity text and an amount text, with no logic of its
 * own.
 */
namespace Veltalix.Mobile.TalviDor.Models.DTO
{
    public class BalanceInfosModel
    {
        public string BalanceValidityText { get; set; }

        public string BalanceAmountText { get; set; }
    }
}
