/*
 * Proof kinds; Password is the only value, so it is also the default.
 */
namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    public enum ProofType
    {
        Password,
    }
}
