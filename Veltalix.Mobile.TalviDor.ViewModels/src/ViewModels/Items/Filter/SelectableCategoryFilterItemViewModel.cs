/*
 * Filter entry built from a single outlet category with one ref, mapped onto the base filter
 * item's code, name and logo.
 */
using Veltalix.Mobile.TalviDor.Models.DTO.Outlet;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Base;
using System;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Filter
{
    public class SelectableCategoryFilterItemViewModel : FilterItemViewModelBase
    {
        #region - Properties -

        public readonly OutletCategories OutletCategory;

        #endregion

        #region - Constructors -

        public SelectableCategoryFilterItemViewModel(OutletCategories outletCategory, IUniverseManager universeManager, bool isSelected = false) : base(universeManager, isSelected)
        {
            OutletCategory = outletCategory ?? throw new ArgumentNullException(nameof(outletCategory));

            // Code and Logo both receive the category's Ref string; no media field is read for the
            // logo.
            Code = OutletCategory.Ref;
            Name = OutletCategory.Label;
            Logo = OutletCategory.Ref;
        }

        #endregion
    }
}
