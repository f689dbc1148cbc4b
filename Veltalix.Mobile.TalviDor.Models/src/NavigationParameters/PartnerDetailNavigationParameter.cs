/*
 * Carries an outlet and a distance string together; the constructor throws ArgumentNullException
 * when either is null, so neither property is ever null.
 */
using System;
using Veltalix.Mobile.TalviDor.Models.DTO.Outlet;

namespace Veltalix.Mobile.TalviDor.Models.NavigationParameters
{
    public class PartnerDetailNavigationParameter
    {
        public PartnerDetailNavigationParameter(OutletBE outletBE, string distance)
        {
            OutletBE = outletBE ?? throw new ArgumentNullException(nameof(outletBE));
            Distance = distance ?? throw new ArgumentNullException(nameof(distance));
        }

        public OutletBE OutletBE { get; }

        public string Distance { get; }
    }
}
