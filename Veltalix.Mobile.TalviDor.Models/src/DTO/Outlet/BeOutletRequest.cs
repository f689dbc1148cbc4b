using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using Veltalix.Mobile.Framework.Core;
using Veltalix.Mobile.Framework.Extensions;
using Veltalix.Mobile.TalviDor.Models.Enums.Outlet;
using Xamarin.Essentials;

namespace Veltalix.Mobile.TalviDor.Models.DTO.Outlet
{
    /// <summary>
    /// Same immutable outlet query as OutletRequest; in ToString, empty supported product codes are
    /// skipped.
    /// </summary>
    public sealed class BeOutletRequest
    {
        private const int MaxPageSize = 200;

        /// <summary>
        ///     The number of Outlets per page (maximum: 200).
        /// </summary>
        public int PageSize { get; private set; }

        /// <summary>
        ///     The page number, starting at 0 (default: 0).
        /// </summary>
        public int PageIndex { get; private set; }

        /// <summary>
        ///     The text filter.
        /// </summary>
        public string Search { get; private set; }

        /// <summary>
        ///     The the foreground location (latitude, longitude).
        /// </summary>
        public Optional<Location> Location { get; private set; } = Optional.Empty;

        /// <summary>
        ///     The filtering radius (in kilometres) from the foreground location.
        /// </summary>
        public double Radius { get; private set; }

        /// <summary>
        ///     The level of the Exchange & Place.
        /// </summary>
        public OutletLevel Level { get; private set; }

        /// <summary>
        ///     The distinct set of outlet category reference to filter with.
        /// </summary>
        public IReadOnlyCollection<string> Categories { get; private set; }

        /// <summary>
        ///     The distinct set of products type codes supported to filter with.
        /// </summary>
        public IReadOnlyCollection<string> SupportedProducts { get; private set; }

        /// <summary>
        ///     The distinct set of loop types code to filter with.
        /// </summary>
        public IReadOnlyCollection<string> SupportedLoops { get; private set; }

        /// <summary>
        ///     The distinct set of cuisines reference to filter with.
        /// </summary>
        public IReadOnlyCollection<string> Cuisines { get; private set; }

        /// <summary>
        /// Null arguments keep the current value, so a field can't be cleared to null here; an
        /// empty collection does replace the current one.
        /// </summary>
        public BeOutletRequest With(
            int? pageSize = null,
            int? pageIndex = null,
            string search = null,
            Location location = null,
            double? radius = null,
            OutletLevel? level = null,
            IReadOnlyCollection<string> categories = null,
            IReadOnlyCollection<string> supportedProducts = null,
            IReadOnlyCollection<string> supportedLoops = null,
            IReadOnlyCollection<string> cuisines = null
        )
        {
            // Only values above 200 are rejected; a null pageSize keeps the current size, and zero
            // or negative values are accepted.
            if (pageSize > MaxPageSize)
            {
                throw new ArgumentOutOfRangeException(
                    $"{nameof(pageSize)} can't exceed {MaxPageSize}."
                );
            }

            return new BeOutletRequest
            {
                PageSize = pageSize ?? this.PageSize,

                PageIndex = pageIndex ?? this.PageIndex,

                Search = search ?? this.Search,

                Location = location ?? this.Location,

                Radius = radius ?? this.Radius,

                Level = level ?? this.Level,

                Categories = categories ?? this.Categories,

                SupportedProducts = supportedProducts ?? this.SupportedProducts,

                SupportedLoops = supportedLoops ?? this.SupportedLoops,

                Cuisines = cuisines ?? this.Cuisines,
            };
        }


        /// <summary>
        /// Builds the query string without a leading "?"; result_level and page_index are always
        /// sent, and the other parameters only when set.
        /// </summary>
        public override string ToString()
        {
            var main = new StringBuilder();

            // The lowercased "G" enum name is the wire value, so renaming an OutletLevel member
            // changes the request.
            var level = Level.ToString("G").ToLowerInvariant();
            main.Append($"result_level={level}&page_index={PageIndex}");

            // A zero page size is omitted so the server's default applies.
            if (PageSize > 0)
                main.Append($"&page_size={PageSize}");

            // Null or empty product codes add nothing, so a collection holding only empty codes
            // produces no supported_products key.
            if (SupportedProducts != null && SupportedProducts.Any())
                main.Append(SupportedProducts.Select(x => x.IsNullOrEmpty() ? string.Empty : "&supported_products=" + x).Join());

            // Each entry becomes a repeated key; entries are not URL-encoded.
            if (Categories != null && Categories.Any())
                main.Append(Categories.Select(x => "&categories=" + x).Join());

            if (Cuisines != null && Cuisines.Any())
                main.Append(Cuisines.Select(x => "&cuisines=" + x).Join());

            // Only the search text is URL-encoded; whitespace-only text is skipped.
            if (!Search.IsNullOrWhiteSpace())
                main.Append("&search=" + WebUtility.UrlEncode(Search));

            // The invariant culture keeps a dot as decimal separator so it can't be confused with
            // the comma between latitude and longitude; values are rounded to three decimals.
            if (Location.HasValue)
                main.Append($"&location={Location.Value.Latitude.ToString("N3", CultureInfo.InvariantCulture)},{Location.Value.Longitude.ToString("N3", CultureInfo.InvariantCulture)}");

            // Radius uses the invariant culture's number format.
            if (Radius > 0)
                main.Append($"&radius={Radius.ToString(CultureInfo.InvariantCulture)}");

            return main.ToString();
        }
    }
}
