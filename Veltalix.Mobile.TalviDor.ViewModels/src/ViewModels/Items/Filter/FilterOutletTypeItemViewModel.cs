/*
 * Filter entry built from an outlet category: the shared filter base gets a code, label and logo,
 * and the category's full ref list is copied into Refs.
 */
using Veltalix.Mobile.TalviDor.Models.DTO.Outlet;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Base;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Filter
{
    public class FilterOutletTypeItemViewModel : FilterItemViewModelBase
    {
        #region - Properties -

        public List<string> Refs { get; private set; } = new List<string>();
        public readonly OutletCategory OutletCategory;
        #endregion

        #region - Constructors -

        public FilterOutletTypeItemViewModel(OutletCategory outletCategory, IUniverseManager universeManager, bool isSelected = false) : base(universeManager, isSelected)
        {
            OutletCategory = outletCategory ?? throw new ArgumentNullException(nameof(outletCategory));
            // Code is the first ref only; the remaining refs of the category are reachable through
            // Refs.
            Code = OutletCategory?.Refs?.FirstOrDefault();
            Name = OutletCategory.Label;
            // Logo is the mobile variant of the first media, or null when there are no media.
            Logo = OutletCategory.Medias?.FirstOrDefault()?.Mobile;
            Refs.AddRange(OutletCategory.Refs);
        }
        #endregion
    }
}
