/*
 * Filter entry built from an outlet sub-category; its single ref fills Code, Ref and Logo, and its
 * Lablel fills the name.
 */
using Veltalix.Mobile.TalviDor.Models.DTO.Outlet;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Base;
using System;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Filter
{
    public class SelectableSubCategoryFilterItemViewModel : FilterItemViewModelBase
    {
        #region - Properties -

        /// <summary>
        /// Kept as passed in and exposed read-only; the constructor rejects null.
        /// </summary>
        public readonly OutletSubCategory SubOutlet;
        public string Ref { get; private set; }
        #endregion

        #region - Constructors -

        public SelectableSubCategoryFilterItemViewModel(OutletSubCategory subOutlet, IUniverseManager universeManager, bool isSelected = false) : base(universeManager, isSelected)
        {
            SubOutlet = subOutlet ?? throw new ArgumentNullException(nameof(subOutlet));

            Code = SubOutlet.Ref;
            Name = SubOutlet.Lablel;
            Ref = SubOutlet.Ref;
            // Logo is the ref string itself, the same value as Code and Ref.
            Logo = SubOutlet.Ref;
        }

        #endregion
    }
}
