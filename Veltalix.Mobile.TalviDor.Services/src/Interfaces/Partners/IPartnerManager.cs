/*
 * Declares partner lookup for a card product: page-size limits for map and list views, settable
 * category and cuisine lists, and an asynchronous outlet fetch for a request and product
 * reference.
 */
namespace Veltalix.Mobile.TalviDor.Services.Interfaces.Partners
{
    using Veltalix.Mobile.TalviDor.Models.DTO.Outlet;
    using Veltalix.Mobile.TalviDor.Models.DTO.Partners;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface IPartnerManager
    {
        int MaxMapPageSize { get; }

        int MaxListPageSize { get; }

        List<string> Categories { get; set; }

        List<string> Cuisines { get; set; }

        Task<IReadOnlyCollection<OutletBE>> GetCurrentCardPartnersAsync(PartnersRequest request, string productRef);
    }
}
