// Stands in for the app's servers: the user API under /user/ — identity verification by one-time code
// (request-identity-verification stores a code per user and channel and "sends" it; verify-identity checks it
// once). Calls need the user X-Client-Id / X-Client-Secret and a bearer token; answers use the { meta, data } envelope.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Veltalix.Backend
{
    public static class UserEndpoints
    {
        private static readonly string[] Channels = { "text-message", "email" };
        private static readonly string[] Contexts = { "digitalization", "delete-card" };

        public static void Map(WebApplication app)
        {
            var g = app.MapGroup("/user");
            g.AddEndpointFilter(async (ctx, next) =>
            {
                var state = ctx.HttpContext.RequestServices.GetService(typeof(BackendState)) as BackendState;
                return Api.CheckClient(ctx.HttpContext, state.Settings.UserClientId, state.Settings.UserClientSecret) ?? await next(ctx);
            });
            g.MapPost("/v1/users/{user}/actions/request-identity-verification", RequestVerification);
            g.MapPost("/v1/users/{user}/actions/verify-identity", Verify);
        }

        private static async Task<IResult> RequestVerification(HttpContext ctx, BackendState state, string user)
        {
            var body = await Api.ReadJson(ctx);
            lock (state.Sync)
            {
                var denied = Api.Authenticate(ctx, state, user, out var account);
                if (denied != null) return denied;
                string channel = Api.Str(body, "channel"), context = Api.Str(body, "context");
                if (!Channels.Contains(channel)) return Api.Fail(400, "invalid_channel", "channel must be text-message or email.");
                if (!Contexts.Contains(context)) return Api.Fail(400, "invalid_context", "context must be digitalization or delete-card.");
                var to = channel == "email" ? account.Email : account.PhoneNumber;
                if (string.IsNullOrEmpty(to)) return Api.Fail(409, "no_contact", "The user has no " + channel + " contact.");

                var code = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");
                state.IdentityCodes[BackendState.IdentityCodeKey(account.Username, channel)] = new IdentityCode
                {
                    Username = account.Username,
                    Channel = channel,
                    Context = context,
                    Code = code,
                    ExpiresAt = DateTimeOffset.UtcNow + state.IdentityCodeLifetime,
                };
                state.SentMessages.Add(new SentMessage
                {
                    Kind = "identity-verification",
                    Channel = channel,
                    To = to,
                    Subject = "TalviDor verification code",
                    Body = "Your TalviDor verification code is " + code,
                    Token = code,
                    SentAt = DateTimeOffset.UtcNow,
                });
                return Api.Ok(null);
            }
        }

        private static async Task<IResult> Verify(HttpContext ctx, BackendState state, string user)
        {
            var body = await Api.ReadJson(ctx);
            lock (state.Sync)
            {
                var denied = Api.Authenticate(ctx, state, user, out var account);
                if (denied != null) return denied;
                string code = Api.Str(body, "verification_code"), context = Api.Str(body, "context");
                var pending = state.IdentityCodes.FirstOrDefault(c => c.Value.Username == account.Username && c.Value.Code == code &&
                    c.Value.Context == context && c.Value.ExpiresAt > DateTimeOffset.UtcNow);
                if (string.IsNullOrEmpty(code) || pending.Value == null)
                    return Api.Fail(400, "invalid_verification_code", "The code is wrong, used or expired.");
                state.IdentityCodes.Remove(pending.Key);
                return Api.Ok(null);
            }
        }
    }
}
