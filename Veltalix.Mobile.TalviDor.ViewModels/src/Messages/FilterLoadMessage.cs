namespace Veltalix.Mobile.TalviDor.ViewModels.Messages
{
    using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Base;
    using System.Collections.Generic;

    /// <summary>
    /// FilterLoadMessage
    /// Description : Input Message to Activate or Deactivate Filter into filter popup
    /// Called by : OpenFilterMessage
    /// Called by (Page) : HomeViewModel
    /// Business rules : N/A
    /// Dependencies : N/A
    /// </summary>
    public class FilterLoadMessage
    {
        public FilterLoadMessage(List<FilterItemViewModelBase> filters)
        {
            // The filters are copied into a list owned by this message. A null argument throws.
            Filters.AddRange(filters);
        }

        public List<FilterItemViewModelBase> Filters { get; } = new List<FilterItemViewModelBase>();
    }
}
