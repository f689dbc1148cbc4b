/*
 * Verification channels: Sms is 0 and Email is 1.
 */
namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    public enum VerificationMethod
    {
        Sms,
        Email,
    }
}
