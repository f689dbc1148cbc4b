/*
 * Section header for grouping condition and rule items; it adds only a display name and passes
 * false to the SectionViewModelBase constructor.
 */
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Base;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.ConditionAndRule
{
    public class ConditonAndRuleSectionViewModel : SectionViewModelBase
    {
        public string Name { get; }

        public ConditonAndRuleSectionViewModel(string sectionName) : base(false)
        {
            Name = sectionName;
        }
    }
}
