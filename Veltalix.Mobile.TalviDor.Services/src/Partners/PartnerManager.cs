/*
 * Fetches partner outlets for a card product from PartnersRepository, either as one map-sized
 * batch or as pages for a list. GetCurrentCardPartnersAsync validates the request and then
 * dispatches on its outlet type to the map or list helper. Both helpers query partner-level
 * outlets, optionally filtered by Categories. Any other type gets an empty collection.
 */
using Veltalix.Mobile.TalviDor.Models.DTO.Outlet;
using Veltalix.Mobile.TalviDor.Models.DTO.Partners;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Models.Enums.Outlet;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories.Partners;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Partners;

using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using Xamarin.Essentials;
using Veltalix.Mobile.Framework.Core;

namespace Veltalix.Mobile.TalviDor.Services.Partners
{
    public class PartnerManager : IPartnerManager
    {
        private readonly PartnersRepository partnersService;

        /// <summary>
        /// Categories is sent as the category filter whenever a request has WithFilters set, so it
        /// must be filled before the call.
        /// </summary>
        public List<string> Categories { get; set; } = new List<string>();
        public List<string> Cuisines { get; set; } = new List<string>();

        public PartnerManager(PartnersRepository partnerService)
        {
            partnersService = partnerService ?? throw new ArgumentNullException(nameof(partnerService));
        }

        public int MaxMapPageSize => 50;

        public int MaxListPageSize => 50;

        public async Task<IReadOnlyCollection<OutletBE>> EmptyOutletFull()
        {
            return await Task.Run(() => { return new List<OutletBE>().AsReadOnly(); });
        }

        /// <summary>
        /// Always asks for page 0 with MaxMapPageSize (50). The productRef is wrapped in a one-item
        /// list, and the level is sent as "partner", the lowercased name of OutletLevel.Partner.
        /// </summary>
        private async Task<IReadOnlyCollection<OutletBE>> GetPartnersForMap(Location location, string search, string merchantName, string productRef, double radius, bool withFilters, CancellationToken ct, CacheStrategy cache)
        {
            return (await partnersService.GetPartners(new List<string>() { productRef }, location, 0, MaxMapPageSize, withFilters ? Categories : null, OutletLevel.Partner.ToString("G").ToLowerInvariant(), search, merchantName, radius).ConfigureAwait(false)).Data.ToList();
        }

        /// <summary>
        /// Runs the same query as the map path, but with the caller's pageIndex and
        /// MaxListPageSize, so a list can page through the results.
        /// </summary>
        private async Task<IReadOnlyCollection<OutletBE>> GetPartnersForList(Location location, int pageIndex, string search, string merchantName, string productRef, double radius, bool withFilters, CancellationToken ct, CacheStrategy cache)
        {
            return (await partnersService.GetPartners(new List<string>() { productRef }, location, pageIndex, MaxListPageSize, withFilters ? Categories : null, OutletLevel.Partner.ToString("G").ToLowerInvariant(), search, merchantName, radius).ConfigureAwait(false)).Data.ToList();
        }

        public Task<IReadOnlyCollection<OutletBE>> GetCurrentCardPartnersAsync(PartnersRequest request, string productRef)
        {
            // Arguments are checked before any task is created, so a null request or an empty
            // productRef throws at the call itself and not inside the returned task.
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }
            if (string.IsNullOrEmpty(productRef))
            {
                throw new ArgumentException("Invalid productRef", nameof(productRef));
            }

            // Map goes to the map path and List to the list path; any other value falls to Else
            // and yields an empty read-only collection.
            return request.RequestOutletType.Match()
                .With<Task<IReadOnlyCollection<OutletBE>>>(x => x == RequestOutletType.Map, x => GetPartnersForMap(request.Location, request.Search, request.MerchantName, productRef, request.Radius, request.WithFilters, request.Token, request.Cache))
                .With(x => x == RequestOutletType.List, x => GetPartnersForList(request.Location, request.PageIndex, request.Search, request.MerchantName, productRef, request.Radius, request.WithFilters, request.Token, request.Cache))
                .Else(x => EmptyOutletFull()).Do();
        }
    }
}
