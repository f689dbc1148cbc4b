/*
 * Filter entry built from an outlet cuisine, setting the base code and label and copying all of
 * the cuisine's refs; no logo is set.
 */
using Veltalix.Mobile.TalviDor.Models.DTO.Outlet;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Base;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Filter
{
    public class FilterSpecialityItemViewModel : FilterItemViewModelBase
    {
        #region - Properties -
        public List<string> Refs { get; private set; } = new List<string>();
        public readonly OutletCuisine OutletCuisine;

        #endregion

        #region - Constructors -

        public FilterSpecialityItemViewModel(OutletCuisine outletCuisine, IUniverseManager universeManager, bool isSelected = false) : base(universeManager, isSelected)
        {
            OutletCuisine = outletCuisine ?? throw new ArgumentNullException(nameof(outletCuisine));
            // Code is the first ref, or null when the list is empty; Refs keeps them all.
            Code = OutletCuisine?.Refs?.FirstOrDefault();
            Name = OutletCuisine.Label;
            Refs.AddRange(OutletCuisine.Refs);
        }

        #endregion
    }
}
