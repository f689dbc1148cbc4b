/*
 * Flows that need identity verification: digitalization and card deletion.
 */
namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    public enum IdentityVerificationContext
    {
        Digitalization,
        DeleteCard,
    }
}
