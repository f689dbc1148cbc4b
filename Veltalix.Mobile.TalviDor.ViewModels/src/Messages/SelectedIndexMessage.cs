/*
 * Carries one index, fixed at construction; any int is accepted, including a negative one.
 */
namespace Veltalix.Mobile.TalviDor.ViewModels.Messages
{
    public class SelectedIndexMessage
    {
        public SelectedIndexMessage(int index)
        {
            Index = index;
        }

        public int Index { get; }
    }
}
