// Stands in for the app's servers: the web pages the app opens in the device's browser as small HTML pages, fixed
// text per language (help, conditions, legal, GDPR, eco-shop, fitness, store) or computed from the request and the
// state (e-shop with its auto-connect token, web shops, blog posts, outlet sites), and the PNG pictures of web shops
// and blog posts.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Veltalix.Backend
{
    public static class PageEndpoints
    {
        public static void Map(WebApplication app)
        {
            app.MapGet("/pages/help/{lang}", (string lang) => ByLang(lang, "Aide TalviDor", "Hulp TalviDor",
                "Questions fréquentes sur votre carte et l'application.", "Veelgestelde vragen over je kaart en de app."));
            app.MapGet("/pages/conditions/{lang}", (string lang) => ByLang(lang, "Conditions générales", "Algemene voorwaarden",
                "Conditions générales d'utilisation de TalviDor.", "Algemene gebruiksvoorwaarden van TalviDor."));
            app.MapGet("/pages/legal/{lang}", (string lang) => ByLang(lang, "Mentions légales", "Wettelijke vermeldingen",
                "Mentions légales de l'application TalviDor.", "Wettelijke vermeldingen van de TalviDor-app."));
            app.MapGet("/pages/gdpr/{lang}", (string lang) => ByLang(lang, "Protection de la vie privée", "Privacybeleid",
                "Comment Veltalix traite vos données personnelles.", "Hoe Veltalix je persoonsgegevens verwerkt."));
            app.MapGet("/eshop", Eshop);
            app.MapGet("/ecoshop", (HttpContext ctx) => ByLang(Api.Lang(ctx.Request.Query["lang"]), "Veltalix eco-shop", "Veltalix eco-shop",
                "Produits écologiques payables avec vos éco-chèques.", "Ecologische producten te betalen met je ecocheques."));
            app.MapGet("/fitness/{lang}", (string lang) => ByLang(lang, "Veltalix fitness", "Veltalix fitness",
                "Salles de sport partenaires près de chez vous.", "Partnersportzalen bij jou in de buurt."));
            app.MapGet("/store/android", () => Api.Page(200, "TalviDor on the store", "Install or update the TalviDor app."));
            app.MapGet("/shops/{id}/{lang}", Shop);
            app.MapGet("/blog/post/{id}", BlogPost);
            app.MapGet("/outlets/{outletRef}/site", OutletSite);
            app.MapGet("/images/{name}.png", (string name) => Results.File(Png(name), "image/png"));
        }

        private static IResult ByLang(string lang, string titleFr, string titleNl, string lineFr, string lineNl) =>
            !Api.IsLang(lang) ? Results.NotFound() : lang == "nl" ? Api.Page(200, titleNl, lineNl) : Api.Page(200, titleFr, lineFr);

        /// <summary>Consumes the single-use auto-connect token of connect/token (grant autoconnect).</summary>
        private static IResult Eshop(HttpContext ctx, BackendState state)
        {
            var lang = Api.Lang(ctx.Request.Query["lang"]);
            lock (state.Sync)
            {
                var grant = state.FindToken(ctx.Request.Query["token"], TokenKinds.AutoConnect);
                if (grant == null)
                    return Api.Page(401, "Veltalix e-shop", lang == "nl" ? "Toegang geweigerd: de aanmeldlink is ongeldig of verlopen." : "Accès refusé : le lien de connexion est invalide ou expiré.");
                grant.Used = true;
                return Api.Page(200, "Veltalix e-shop", (lang == "nl" ? "Aangemeld als " : "Connecté en tant que ") + grant.Username + " (signed in as " + grant.Username + ")");
            }
        }

        private static IResult Shop(BackendState state, string id, string lang)
        {
            lock (state.Sync)
            {
                var shop = state.Webshops.FirstOrDefault(w => w.Id == id);
                return shop == null || !Api.IsLang(lang) ? Results.NotFound() : Api.Page(200, shop.Name.In(lang), shop.Descriptions.In(lang));
            }
        }

        private static IResult BlogPost(HttpContext ctx, BackendState state, string id)
        {
            var lang = Api.Lang(ctx.Request.Query["lang"]);
            lock (state.Sync)
            {
                var post = state.Blogs.Values.SelectMany(p => p).FirstOrDefault(p => p.Id == id);
                return post == null ? Results.NotFound() : Api.Page(200, post.Title.In(lang), post.Description.In(lang));
            }
        }

        private static IResult OutletSite(BackendState state, string outletRef)
        {
            lock (state.Sync)
            {
                var outlet = state.Outlets.FirstOrDefault(o => o.OutletRef == outletRef);
                if (outlet == null) return Results.NotFound();
                var a = outlet.Address;
                return Api.Page(200, outlet.Title, $"{a.StreetName} {a.StreetNumber}, {a.ZipCode} {a.CityName} — {outlet.PhoneNumber}");
            }
        }

        /// <summary>A 96×96 PNG in one colour taken from the name.</summary>
        private static byte[] Png(string name)
        {
            const int size = 96;
            var rgb = SHA256.HashData(Encoding.UTF8.GetBytes(name));
            var raw = new byte[size * (1 + size * 3)];
            for (var y = 0; y < size; y++)
                for (var x = 0; x < size; x++)
                    Array.Copy(rgb, 0, raw, y * (1 + size * 3) + 1 + x * 3, 3);
            using var zipped = new MemoryStream();
            using (var z = new ZLibStream(zipped, CompressionLevel.Optimal, true)) z.Write(raw);

            using var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", new byte[] { 0, 0, 0, size, 0, 0, 0, size, 8, 2, 0, 0, 0 });
            Chunk(png, "IDAT", zipped.ToArray());
            Chunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            var typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(BigEndian((uint)data.Length));
            s.Write(typed);
            s.Write(BigEndian(Crc32(typed)));
        }

        private static byte[] BigEndian(uint v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

        private static uint Crc32(byte[] data)
        {
            var crc = 0xFFFFFFFFu;
            foreach (var b in data)
            {
                crc ^= b;
                for (var k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
            }
            return ~crc;
        }
    }
}
