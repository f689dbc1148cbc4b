// Stands in for the app's servers: builds the one ASP.NET Core app that plays the card issuer APIs, the
// sign-in server, the remote configuration, the web-shops file, the blog feeds, the helpdesk ticket API and the
// web pages the app opens. Usable in-process: Build(new[] { "--urls", "http://127.0.0.1:0" }), StartAsync(),
// then BaseAddress(app) and State(app).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Veltalix.Backend
{
    public static class BackendHost
    {
        /// <summary>
        /// Builds the app. Address: appsettings "Urls" (http://127.0.0.1:5080), or --urls, or --port N
        /// (http://127.0.0.1:N). Settings: section "Backend", e.g. --Backend:SeedFile other.json.
        /// </summary>
        public static WebApplication Build(string[] args)
        {
            var rest = new List<string>();
            for (var i = 0; i < (args ?? Array.Empty<string>()).Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length) rest.Add("--urls=http://127.0.0.1:" + args[++i]);
                else if (args[i].StartsWith("--port=", StringComparison.Ordinal)) rest.Add("--urls=http://127.0.0.1:" + args[i].Substring(7));
                else rest.Add(args[i]);
            }

            var contentRoot = Path.GetDirectoryName(typeof(BackendHost).Assembly.Location);
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = rest.ToArray(), ContentRootPath = contentRoot });
            if (string.IsNullOrEmpty(builder.Configuration["Urls"])) builder.WebHost.UseUrls("http://127.0.0.1:5080");

            var settings = new BackendSettings();
            builder.Configuration.GetSection("Backend").Bind(settings);
            builder.Services.AddSingleton(settings);
            builder.Services.AddSingleton(new BackendState(settings, contentRoot));

            var app = builder.Build();
            IdentityEndpoints.Map(app);
            BeneficiaryEndpoints.Map(app);
            ContainerEndpoints.Map(app);
            UserEndpoints.Map(app);
            ReferentialEndpoints.Map(app);
            PageEndpoints.Map(app);
            return app;
        }

        /// <summary>The address the started app listens on, e.g. http://127.0.0.1:41234 (no trailing slash).</summary>
        public static string BaseAddress(WebApplication app) =>
            app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First().TrimEnd('/');

        public static BackendState State(WebApplication app) => app.Services.GetRequiredService<BackendState>();
    }
}
