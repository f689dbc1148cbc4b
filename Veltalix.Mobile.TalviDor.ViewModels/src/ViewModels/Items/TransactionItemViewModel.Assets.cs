using Veltalix.Mobile.TalviDor.Models.Universe.Base;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items
{
    public partial class TransactionItemViewModel
    {
        /// <summary>
        /// The assets of the universe current when the item was built.
        /// </summary>
        private readonly UniverseAssets _universeAssets;
    }
}
