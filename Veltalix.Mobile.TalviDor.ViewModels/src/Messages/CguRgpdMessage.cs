/*
 * Carries one flag, fixed when the message is built, telling receivers whether validation
 * happened.
 */
namespace Veltalix.Mobile.TalviDor.ViewModels.Messages
{
    public class CguRgpdMessage
    {
        public bool Validated { get; private set; }

        public CguRgpdMessage(bool validated)
        {
            Validated = validated;
        }
    }
}
