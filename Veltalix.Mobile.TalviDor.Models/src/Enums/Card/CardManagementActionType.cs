/*
 * Card management actions; None comes first, so it is the zero default.
 */
namespace Veltalix.Mobile.TalviDor.Models.Enums.Card
{
    public enum CardManagementActionType
    {
        None,
        Activate,
        Block,
        Suspend,
    }
}
