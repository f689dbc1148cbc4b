/*
 * Carries the partner view type chosen by the sender, fixed at construction for receivers to read.
 */
namespace Veltalix.Mobile.TalviDor.ViewModels.Messages
{
    using Veltalix.Mobile.TalviDor.Models.Enums;

    public class PartnerViewTypeChangeMessage
    {
        public PartnerViewTypeChangeMessage(PartnerViewType viewType)
        {
            ViewType = viewType;
        }

        public PartnerViewType ViewType { get; }
    }
}
