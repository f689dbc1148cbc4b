/*
 * Prompts asking the user to change NFC or NFC payment settings, add a locking method, grant
 * camera permission, or see incorrect wallet cards.
 */
namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    public enum RequestUserActions
    {
        AskUserToNfcSettings,
        AskUserToNfcPaymentSettings,
        AskUserToAddLockingMethod,
        AskUserForCameraPermission,
        ShowWalletCardsIncorrect,
    }
}
