/*
 * Wallet limits; the token maximum is static readonly, so it is read at run time.
 */
namespace Veltalix.Mobile.TalviDor.Models.Constants
{
    public static class WalletAppConstants
    {
        public static readonly int MaxNumberOfDigitalizationTokens = 4;
    }
}
