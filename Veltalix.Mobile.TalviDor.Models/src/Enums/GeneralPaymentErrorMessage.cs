/*
 * Error cases for payment digitalization and wallet setup; FPANNotEligible comes first, so an
 * unset value reads as that error rather than as no error.
 */
namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    public enum GeneralPaymentErrorMessage
    {
        FPANNotEligible,
        GPayCommonError,
        GPayMisconfigured,
        GPayInternalError,
        MaxNumberOfDigitalizations,
        RedFlow,
        EnrollmentServiceUnavailable,
        TermsAndConditionsTimedOut,
        TermsAndConditionsNotLoaded,
        UserAddressMissingOrTermsError,
        ActiveDeviceWrongAccount,
        GooglePayUnavailableTemporarilyAtTheMoment,
        WalletVcnUserCancelledProvisioning,
    }
}
