// Stands in for the app's servers: the remote configuration (GET /config/remote, list of {key, value}),
// the web-shops file (GET /files/webshops.json), the blog RSS feeds (GET /blog/{feed}/{lang}.xml) and the
// helpdesk ticket API (POST /helpdesk/api/v2/tickets.json, HTTP Basic).
using System;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Veltalix.Backend
{
    public static class ReferentialEndpoints
    {
        /// <summary>The app reads the image of a post from element {ns}talvidor, ns = value of the root attribute named *article*.</summary>
        private static readonly XNamespace ArticleNs = "urn:talvidor:article";

        public static void Map(WebApplication app)
        {
            app.MapGet("/config/remote", RemoteConfig);
            app.MapGet("/files/webshops.json", Webshops);
            app.MapGet("/blog/{feed}/{lang}.xml", Blog);
            app.MapPost("/helpdesk/api/v2/tickets.json", CreateTicket);
        }

        private static IResult RemoteConfig(HttpContext ctx, BackendState state)
        {
            var denied = Api.CheckClient(ctx, state.Settings.BeneficiaryClientId, state.Settings.BeneficiaryClientSecret);
            if (denied != null) return denied;
            lock (state.Sync)
            {
                return Api.Ok(state.RemoteConfig.Select(kv => new { key = kv.Key, value = Api.Expand(kv.Value, ctx.Request) }).ToList());
            }
        }

        private static IResult Webshops(HttpContext ctx, BackendState state)
        {
            var origin = Api.Origin(ctx.Request);
            lock (state.Sync)
            {
                return Api.Ok(state.Webshops.Select(w => new
                {
                    id = w.Id,
                    name = w.Name,
                    picture = new { fr = origin + "/images/shop-" + w.Id + "-fr.png", nl = origin + "/images/shop-" + w.Id + "-nl.png" },
                    websites = new { fr = origin + "/shops/" + w.Id + "/fr", nl = origin + "/shops/" + w.Id + "/nl" },
                    descriptions = w.Descriptions,
                    products = w.Products,
                }).ToList());
            }
        }

        private static IResult Blog(HttpContext ctx, BackendState state, string feed, string lang)
        {
            lock (state.Sync)
            {
                if (!Api.IsLang(lang) || !state.Blogs.TryGetValue(feed, out var posts))
                    return Results.NotFound();
                var origin = Api.Origin(ctx.Request);
                // Each item's guid carries the bare post id without isPermaLink="false". RSS 2.0
                // defaults isPermaLink to true, so a reader that follows the standard takes the
                // guid for a URL.
                var rss = new XElement("rss",
                    new XAttribute("version", "2.0"),
                    new XAttribute(XNamespace.Xmlns + "article", ArticleNs.NamespaceName),
                    new XElement("channel",
                        new XElement("title", "TalviDor blog (" + feed + ")"),
                        new XElement("link", origin + "/blog/" + feed + "/" + lang + ".xml"),
                        new XElement("description", lang == "nl" ? "Nieuws en tips" : "Actualités et conseils"),
                        new XElement("language", lang + "-BE"),
                        posts.OrderByDescending(p => p.Date).Select(p => new XElement("item",
                            new XElement("title", p.Title.In(lang)),
                            new XElement("link", origin + "/blog/post/" + p.Id + "?lang=" + lang),
                            new XElement("description", p.Description.In(lang)),
                            new XElement("pubDate", p.Date.UtcDateTime.ToString("r")),
                            new XElement("guid", p.Id),
                            new XElement(ArticleNs + "talvidor", origin + "/images/" + (p.Image ?? "blog-" + p.Id) + ".png")))));
                return Results.Text(new XDocument(new XDeclaration("1.0", "utf-8", null), rss).Declaration + "\n" + rss, "application/rss+xml; charset=utf-8", Encoding.UTF8);
            }
        }

        private static async Task<IResult> CreateTicket(HttpContext ctx, BackendState state)
        {
            if (!Authorized(ctx, state)) return Unauthorized(ctx);
            var body = await Api.ReadJson(ctx);
            var ticket = body?["ticket"] as JsonObject;
            if (ticket == null || string.IsNullOrWhiteSpace(Api.Str(ticket["comment"], "body")))
                return Results.Json(new { error = "RecordInvalid", description = "ticket.comment.body is required" }, Api.Json, statusCode: 422);
            lock (state.Sync)
            {
                var stored = (JsonObject)ticket.DeepClone();
                stored["id"] = state.Tickets.Count + 1;
                stored["status"] = "new";
                stored["created_at"] = DateTimeOffset.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");
                state.Tickets.Add(stored);
                return Results.Json(new JsonObject { ["ticket"] = stored.DeepClone() }, Api.Json, statusCode: 201);
            }
        }

        private static bool Authorized(HttpContext ctx, BackendState state)
        {
            var header = ctx.Request.Headers.Authorization.ToString();
            if (!header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase)) return false;
            try
            {
                var expected = state.Settings.HelpdeskUsername + ":" + state.Settings.HelpdeskPassword;
                return Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim())) == expected;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        private static IResult Unauthorized(HttpContext ctx)
        {
            ctx.Response.Headers.WWWAuthenticate = "Basic realm=\"helpdesk\"";
            return Results.Json(new { error = "Couldn't authenticate you" }, Api.Json, statusCode: 401);
        }
    }
}
