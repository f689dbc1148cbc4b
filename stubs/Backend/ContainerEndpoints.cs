// Stands in for the app's servers: the container API under /container/ — the outlets search
// (GET v1/outlets: location + radius in km with haversine distance, products, categories, search text,
// merchant name, result level, paging) and the account deletion (DELETE v1/users/{userName} with a password
// proof). Every call needs the container X-Client-Id / X-Client-Secret; answers use the { meta, data } envelope.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Veltalix.Backend
{
    public static class ContainerEndpoints
    {
        public static void Map(WebApplication app)
        {
            var g = app.MapGroup("/container");
            g.AddEndpointFilter(async (ctx, next) =>
            {
                var state = ctx.HttpContext.RequestServices.GetService(typeof(BackendState)) as BackendState;
                return Api.CheckClient(ctx.HttpContext, state.Settings.ContainerClientId, state.Settings.ContainerClientSecret) ?? await next(ctx);
            });
            g.MapGet("/v1/outlets", Outlets);
            g.MapDelete("/v1/users/{userName}", DeleteUser);
        }

        private static IResult Outlets(HttpContext ctx, BackendState state)
        {
            var q = ctx.Request.Query;
            var level = string.IsNullOrEmpty(q["result_level"]) ? "location" : q["result_level"].ToString().ToLowerInvariant();
            if (level is not ("location" or "partner"))
                return Api.Fail(400, "invalid_result_level", "result_level must be location or partner.");
            if (!BeneficiaryEndpoints.Paging(ctx, 20, out var pageIndex, out var pageSize, out var bad)) return bad;

            double lat = 0, lng = 0, radius = 5;
            var hasLocation = !string.IsNullOrEmpty(q["location"]);
            if (hasLocation)
            {
                var parts = q["location"].ToString().Split(',');
                if (parts.Length != 2 || !double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out lat) ||
                    !double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out lng) || Math.Abs(lat) > 90 || Math.Abs(lng) > 180)
                    return Api.Fail(400, "invalid_location", "location must be \"latitude,longitude\".");
            }
            else if (level == "location")
                return Api.Fail(400, "location_required", "result_level=location needs a location.");
            if (!string.IsNullOrEmpty(q["radius"]) && (!double.TryParse(q["radius"], NumberStyles.Float, CultureInfo.InvariantCulture, out radius) || radius <= 0))
                return Api.Fail(400, "invalid_radius", "radius must be a positive number of kilometres.");

            var products = q["supported_products"].Where(p => !string.IsNullOrWhiteSpace(p)).Select(Api.ProductCode).ToHashSet();
            var categories = q["categories"].Where(c => !string.IsNullOrWhiteSpace(c)).ToHashSet(StringComparer.OrdinalIgnoreCase);
            string search = q["search"], merchant = q["merchant_name"];
            var origin = Api.Origin(ctx.Request);

            lock (state.Sync)
            {
                var found = state.Outlets
                    .Select(o => (Outlet: o, Distance: hasLocation ? Math.Round(Haversine(lat, lng, o.Address.Latitude, o.Address.Longitude), 3) : -1d))
                    .Where(x => !hasLocation || x.Distance <= radius)
                    .Where(x => products.Count == 0 || x.Outlet.SupportedProducts.Any(p => products.Contains(Api.ProductCode(p.ProductRef))))
                    .Where(x => categories.Count == 0 || x.Outlet.SupportedProducts.Any(p =>
                        (products.Count == 0 || products.Contains(Api.ProductCode(p.ProductRef))) && (p.AssociatedCategories ?? new List<string>()).Any(categories.Contains)))
                    .Where(x => string.IsNullOrWhiteSpace(search) || Contains(x.Outlet.Title, search) ||
                        Contains(x.Outlet.Address.StreetName, search) || Contains(x.Outlet.Address.CityName, search))
                    .Where(x => string.IsNullOrWhiteSpace(merchant) || Contains(x.Outlet.MerchantName, merchant));
                found = hasLocation ? found.OrderBy(x => x.Distance) : found.OrderBy(x => x.Outlet.Title, StringComparer.OrdinalIgnoreCase);

                // Each outlet's website is built from this host's own origin as
                // /outlets/{outlet_ref}/site, not taken from the outlet's data.
                return Api.Ok(found.Skip(pageIndex * pageSize).Take(pageSize).Select(x => new
                {
                    outlet_ref = x.Outlet.OutletRef,
                    title = x.Outlet.Title,
                    merchant_name = x.Outlet.MerchantName,
                    distance = x.Distance,
                    address = x.Outlet.Address,
                    phone_number = x.Outlet.PhoneNumber,
                    website = origin + "/outlets/" + Uri.EscapeDataString(x.Outlet.OutletRef) + "/site",
                    opening_hours = x.Outlet.OpeningHours,
                    supported_products = x.Outlet.SupportedProducts,
                }).ToList());
            }
        }

        /// <summary>Checks the password proof, removes the user, unlinks their cards and revokes their tokens.</summary>
        private static async Task<IResult> DeleteUser(HttpContext ctx, BackendState state, string userName)
        {
            var body = await Api.ReadJson(ctx);
            lock (state.Sync)
            {
                var denied = Api.Authenticate(ctx, state, userName, out var user);
                if (denied != null) return denied;
                var proof = body?["identity_proof"];
                if (Api.Str(proof, "type") != "password" || Api.Str(proof, "value") != user.Password)
                    return Api.Fail(400, "invalid_identity_proof", "The password proof is missing or wrong.");

                foreach (var card in state.CardsOf(user).ToList()) card.Account = null;
                state.Users.Remove(user);
                state.RevokeAllOf(user.Username);
                foreach (var key in state.IdentityCodes.Where(c => c.Value.Username == user.Username).Select(c => c.Key).ToList())
                    state.IdentityCodes.Remove(key);
                return Api.Ok(true);
            }
        }

        private static bool Contains(string text, string part) => text != null && text.Contains(part.Trim(), StringComparison.OrdinalIgnoreCase);

        /// <summary>Great-circle distance in km.</summary>
        public static double Haversine(double lat1, double lng1, double lat2, double lng2)
        {
            const double R = 6371.0088;
            double ToRad(double d) => d * Math.PI / 180;
            var dLat = ToRad(lat2 - lat1);
            var dLng = ToRad(lng2 - lng1);
            var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(ToRad(lat1)) * Math.Cos(ToRad(lat2)) * Math.Sin(dLng / 2) * Math.Sin(dLng / 2);
            return 2 * R * Math.Asin(Math.Min(1, Math.Sqrt(a)));
        }
    }
}
