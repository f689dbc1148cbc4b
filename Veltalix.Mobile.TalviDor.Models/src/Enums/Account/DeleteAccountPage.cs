/*
 * Pages of the account deletion flow: a confirmation request and a password page.
 */
namespace Veltalix.Mobile.TalviDor.Models.Enums.Account
{
    public enum DeleteAccountPage
    {
        ConfirmationRequest,
        Password,
    }
}
