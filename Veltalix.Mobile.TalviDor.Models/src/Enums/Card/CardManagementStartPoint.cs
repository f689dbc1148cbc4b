/*
 * Places from which card management is entered, including the outcomes of wallet additions, of
 * card status change requests and of OtpCancelled.
 */
namespace Veltalix.Mobile.TalviDor.Models.Enums.Card
{
    public enum CardManagementStartPoint
    {
        Menu,
        Home,
        OnBoarding,
        AddCardToWalletSuccess,
        AddCardToWalletFailure,
        RequestCardStatusChangeCompleted,
        RequestCardStatusChangeFailed,
        RequestCardStatusChangeLock,
        Detail,
        OtpCancelled,
        FromOverdraftLocation,
    }
}
