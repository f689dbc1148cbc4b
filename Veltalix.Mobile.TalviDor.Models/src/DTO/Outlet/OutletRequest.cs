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
    /// Immutable query for accepting outlets; each change goes through With, which returns a new
    /// instance, and ToString renders the query string.
    /// </summary>
    public sealed class OutletRequest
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
        /// Null arguments keep the current value, so a field can't be reset to null or an empty
        /// value through this method; passing an empty collection does replace it.
        /// </summary>
        public OutletRequest With(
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
            // Only the upper bound is checked; a null pageSize compares false and keeps the
            // current size, and zero or negative sizes pass through.
            if (pageSize > MaxPageSize)
            {
                throw new ArgumentOutOfRangeException(
                    $"{nameof(pageSize)} can't exceed {MaxPageSize}."
                );
            }

            return new OutletRequest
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
        /// Produces the query string without a leading "?"; result_level and page_index are always
        /// present, and other parameters appear only when set.
        /// </summary>
        public override string ToString()
        {
            var main = new StringBuilder();

            // The "G" enum name is lowercased, so renaming an OutletLevel member changes the value
            // sent to the server.
            var level = Level.ToString("G").ToLowerInvariant();
            main.Append($"result_level={level}&page_index={PageIndex}");

            // A zero page size is left out so the server applies its own default.
            if (PageSize > 0)
                main.Append($"&page_size={PageSize}");

            // Each collection entry becomes its own repeated key, e.g. two products give
            // "&supported_products=a&supported_products=b"; entries are appended without URL
            // encoding.
            if (SupportedProducts != null && SupportedProducts.Any())
                main.Append(SupportedProducts.Select(x => "&supported_products=" + x).Join());

            if (Categories != null && Categories.Any())
                main.Append(Categories.Select(x => "&categories=" + x).Join());

            if (Cuisines != null && Cuisines.Any())
                main.Append(Cuisines.Select(x => "&cuisines=" + x).Join());

            // Only the search text is URL-encoded; whitespace-only text is treated as no search.
            if (!Search.IsNullOrWhiteSpace())
                main.Append("&search=" + WebUtility.UrlEncode(Search));

            // Coordinates use the invariant culture so the decimal separator is always a dot and
            // can't collide with the comma between them; "N3" keeps three decimals, e.g. 50.84672
            // becomes "50.847".
            if (Location.HasValue)
                main.Append($"&location={Location.Value.Latitude.ToString("N3", CultureInfo.InvariantCulture)},{Location.Value.Longitude.ToString("N3", CultureInfo.InvariantCulture)}");

            // Radius uses the invariant culture's default formatting.
            if (Radius > 0)
                main.Append($"&radius={Radius.ToString(CultureInfo.InvariantCulture)}");

            return main.ToString();
        }
    }
}
