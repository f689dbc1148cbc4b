/*
 * Device kinds for a digitalization, with Unknown and Other as separate values.
 */
namespace Veltalix.Mobile.TalviDor.Models.Enums.Card
{
    public enum DigitalizationDeviceType
    {
        Card,

        Phone,

        Computer,

        Tablet,

        Wearable,

        Unknown,

        Other,
    }
}
