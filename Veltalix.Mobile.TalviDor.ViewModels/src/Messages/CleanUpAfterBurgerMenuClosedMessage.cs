/*
 * An empty message type that carries no data, so receivers react to the type alone.
 */
namespace Veltalix.Mobile.TalviDor.ViewModels.Messages
{
    public class CleanUpAfterBurgerMenuClosedMessage
    {
    }
}
