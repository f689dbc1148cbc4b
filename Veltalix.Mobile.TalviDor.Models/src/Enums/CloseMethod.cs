/*
 * How something was closed: an explicit close or through an interaction.
 */
namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    public enum CloseMethod
    {
        Close,
        Interaction,
    }
}
