/*
 * A plain settable holder for a merchant name and two string lists; all three start null until a
 * caller sets them.
 */
namespace Veltalix.Mobile.TalviDor.ViewModels.Parameters
{
    using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Base;
    using System.Collections.Generic;

    public class FilterOutletsParameter
    {
        public string MerchantName { get; set; }
        public List<string> CategoryRefs { get; set; }
        public List<string> CategoryNames { get; set; }
    }
}
