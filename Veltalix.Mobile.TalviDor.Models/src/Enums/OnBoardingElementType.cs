/*
 * Onboarding element kinds, with Default as zero and Exit last.
 */
namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    public enum OnBoardingElementType
    {
        Default,
        Geolocation,
        Notification,
        Exit,
    }
}
