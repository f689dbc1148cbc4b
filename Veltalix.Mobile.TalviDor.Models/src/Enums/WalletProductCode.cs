/*
 * Wallet product codes; UNKNOWN is first and thus 0, so an unset value reads as UNKNOWN, and every
 * other name keeps its declared casing for ToString.
 */
namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    public enum WalletProductCode
    {
        UNKNOWN,
        TRE,
        SCE,
        TCE,
        ECE,
        CVE,
        TRL,
        TCL,
        SENIOR,
        COUPONS,
        QRCodeECE,
        QRCodeSCE,
        QRCodeTCE,
        CveWeb,
        EceWeb,
        WalletVeltalixLunchVouchers,
        WalletVeltalixGiftCard,
        WalletVeltalixWellness,
    }
}
