using System.Threading;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Models.Enums.Outlet;
using Xamarin.Essentials;

namespace Veltalix.Mobile.TalviDor.Models.DTO.Partners
{
    /// <summary>
    /// What the partners screen asks for: map or list results around a location, with the search texts.
    /// The chosen category filters apply, the cache is used and the radius is set by the caller.
    /// </summary>
    public class PartnersRequest
    {
        public RequestOutletType RequestOutletType { get; set; }

        public int PageIndex { get; set; }

        public Location Location { get; set; }

        public string Search { get; set; }

        public string MerchantName { get; set; }

        public double Radius { get; set; }

        public bool WithFilters { get; set; } = true;

        public CacheStrategy Cache { get; set; } = CacheStrategy.Use;

        public CancellationToken Token { get; set; } = CancellationToken.None;

        public static PartnersRequest Make(RequestOutletType type, int pageIndex, Location location, string search, string merchantName)
            => new PartnersRequest
            {
                RequestOutletType = type,
                PageIndex = pageIndex,
                Location = location,
                Search = search,
                MerchantName = merchantName
            };
    }
}
