// Stands in for the app's servers: the sign-in (identity) server at the host root — connect/authorize (HTTP
// Basic challenge, code + PKCE S256), connect/token (authorization_code, refresh_token, autoconnect),
// connect/userinfo, connect/revocation and connect/fullrevocation. Token answers are raw JSON (no envelope).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Veltalix.Backend
{
    public static class IdentityEndpoints
    {
        public static void Map(WebApplication app)
        {
            app.MapGet("/connect/authorize", Authorize);
            app.MapPost("/connect/token", Token);
            app.MapGet("/connect/userinfo", UserInfo);
            app.MapPost("/connect/revocation", (HttpContext ctx, BackendState state) => Revocation(ctx, state, false));
            app.MapPost("/connect/fullrevocation", (HttpContext ctx, BackendState state) => Revocation(ctx, state, true));
        }

        private static IResult Authorize(HttpContext ctx, BackendState state)
        {
            var q = ctx.Request.Query;
            string clientId = q["client_id"], redirectUri = q["redirect_uri"], method = q["code_challenge_method"];
            if (string.IsNullOrEmpty(clientId) || clientId != state.Settings.LoginClientId)
                return Api.Page(StatusCodes.Status400BadRequest, "Sign-in error", "Unknown or missing client_id.");
            // Any non-empty redirect_uri is accepted as given. An OAuth 2.0 server checks it
            // against the URIs registered for the client before it sends the browser there.
            if (string.IsNullOrEmpty(redirectUri))
                return Api.Page(StatusCodes.Status400BadRequest, "Sign-in error", "Missing redirect_uri.");
            // A wrong response_type gets an error page here. Under OAuth 2.0, once the client and
            // redirect URI are accepted, the browser is sent back to the redirect_uri with
            // error=unsupported_response_type.
            if (q["response_type"] != "code")
                return Api.Page(StatusCodes.Status400BadRequest, "Sign-in error", "Only response_type=code is supported.");
            if (!string.IsNullOrEmpty(method) && method != "S256" && method != "plain")
                return Api.Page(StatusCodes.Status400BadRequest, "Sign-in error", "Unsupported code_challenge_method.");

            lock (state.Sync)
            {
                var user = BasicUser(ctx, out var login, out var password) ? state.FindUser(login) : null;
                // prompt=login asks the user again whatever the browser holds: the request is challenged once, and the
                // credentials given in answer are checked.
                var asked = q["prompt"] != "login" || !state.LoginPrompts.Add(ctx.Request.QueryString.Value);
                if (!asked || user == null || user.Password != password)
                {
                    ctx.Response.Headers.WWWAuthenticate = "Basic realm=\"" + state.Settings.LoginRealm + "\", charset=\"UTF-8\"";
                    return Api.Page(StatusCodes.Status401Unauthorized, "TalviDor", "Sign in with your e-mail address (or username) and password.");
                }

                state.LoginPrompts.Remove(ctx.Request.QueryString.Value);
                var code = state.AddToken(TokenKinds.Code, user.Username, clientId, state.AuthorizationCodeLifetime);
                code.RedirectUri = redirectUri;
                code.CodeChallenge = q["code_challenge"];
                code.CodeChallengeMethod = string.IsNullOrEmpty(method) ? "plain" : method;
                code.Scope = q["scope"];
                code.Nonce = q["nonce"];

                var location = redirectUri + (redirectUri.Contains('?') ? "&" : "?") + "code=" + Uri.EscapeDataString(code.Token);
                if (!string.IsNullOrEmpty(q["state"])) location += "&state=" + Uri.EscapeDataString(q["state"]);
                return Results.Redirect(location);
            }
        }

        private static async Task<IResult> Token(HttpContext ctx, BackendState state)
        {
            if (!ctx.Request.HasFormContentType) return Error(400, "invalid_request", "A form body is expected.");
            var form = await ctx.Request.ReadFormAsync();
            string grantType = form["grant_type"], clientId = form["client_id"], secret = form["client_secret"];

            lock (state.Sync)
            {
                var settings = state.Settings;
                switch (grantType)
                {
                    case "authorization_code":
                    {
                        if (clientId != settings.LoginClientId || secret != settings.LoginClientSecret)
                            return Error(401, "invalid_client", "Unknown client or wrong secret.");
                        var code = state.FindToken(form["code"], TokenKinds.Code);
                        // A code that fails this lookup is only refused. For a code presented a
                        // second time, OAuth 2.0 also advises revoking the tokens already issued
                        // from it.
                        if (code == null || code.ClientId != clientId)
                            return Error(400, "invalid_grant", "The code is unknown, used or expired.");
                        code.Used = true;
                        if (code.RedirectUri != form["redirect_uri"])
                            return Error(400, "invalid_grant", "redirect_uri does not match the authorization request.");
                        if (!string.IsNullOrEmpty(code.CodeChallenge))
                        {
                            string verifier = form["code_verifier"];
                            var expected = code.CodeChallengeMethod == "S256" && verifier != null
                                ? Api.Base64Url(SHA256.HashData(Encoding.ASCII.GetBytes(verifier)))
                                : verifier;
                            if (string.IsNullOrEmpty(verifier) || expected != code.CodeChallenge)
                                return Error(400, "invalid_grant", "The code_verifier does not match the code_challenge.");
                        }
                        return Issue(ctx, state, code.Username, clientId, code.Scope, code.Nonce);
                    }
                    case "refresh_token":
                    {
                        if (clientId != settings.LoginClientId || secret != settings.LoginClientSecret)
                            return Error(401, "invalid_client", "Unknown client or wrong secret.");
                        var refresh = state.FindToken(form["refresh_token"], TokenKinds.Refresh);
                        if (refresh == null || refresh.ClientId != clientId)
                            return Error(400, "invalid_grant", "The refresh token is unknown, revoked or expired.");
                        refresh.Revoked = true;
                        // The scope sent with a refresh request replaces the stored one without a
                        // check. OAuth 2.0 refuses, with invalid_scope, any scope that asks for
                        // more than was first granted.
                        return Issue(ctx, state, refresh.Username, clientId, string.IsNullOrEmpty(form["scope"]) ? refresh.Scope : form["scope"].ToString(), null);
                    }
                    case "autoconnect":
                    {
                        if (clientId != settings.LoginClientId)
                            return Error(401, "invalid_client", "Unknown client.");
                        var access = state.FindToken(form["token"], TokenKinds.Access);
                        if (access == null)
                            return Error(400, "invalid_grant", "The token is unknown, revoked or expired.");
                        string target = form["target_id"];
                        if (string.IsNullOrEmpty(target) || (!string.IsNullOrEmpty(settings.AutoConnectTargetId) && target != settings.AutoConnectTargetId))
                            return Error(400, "invalid_target", "Unknown target_id.");
                        var auto = state.AddToken(TokenKinds.AutoConnect, access.Username, clientId, state.AutoConnectTokenLifetime);
                        auto.TargetId = target;
                        return Results.Json(new { autoconnect_token = auto.Token, expires_in = (long)state.AutoConnectTokenLifetime.TotalSeconds }, Api.Json);
                    }
                    default:
                        return Error(400, "unsupported_grant_type", "grant_type must be authorization_code, refresh_token or autoconnect.");
                }
            }
        }

        /// <summary>A new access + refresh pair and an id_token (HS256 JWT with sub, username, exp, iat).</summary>
        private static IResult Issue(HttpContext ctx, BackendState state, string username, string clientId, string scope, string nonce)
        {
            var access = state.AddToken(TokenKinds.Access, username, clientId, state.TokenLifetime);
            var refresh = state.AddToken(TokenKinds.Refresh, username, clientId, state.RefreshTokenLifetime);
            access.Pair = refresh.Token;
            refresh.Pair = access.Token;
            access.Scope = refresh.Scope = scope;

            var claims = new Dictionary<string, object>
            {
                ["iss"] = Api.Origin(ctx.Request),
                ["sub"] = username,
                ["aud"] = clientId,
                ["username"] = username,
                ["tenant"] = state.Settings.LoginTenant,
                ["iat"] = access.IssuedAt.ToUnixTimeSeconds(),
                ["exp"] = access.ExpiresAt.ToUnixTimeSeconds(),
            };
            if (!string.IsNullOrEmpty(nonce)) claims["nonce"] = nonce;
            var header = Api.Base64Url(JsonSerializer.SerializeToUtf8Bytes(new { alg = "HS256", typ = "JWT" }));
            var payload = Api.Base64Url(JsonSerializer.SerializeToUtf8Bytes(claims));
            // The id_token is signed with Settings.JwtSigningKey. OpenID Connect keys HS256 ID
            // tokens with the UTF-8 bytes of the client secret, so a client that checks the
            // signature that way agrees only when both values are the same.
            var signature = Api.Base64Url(HMACSHA256.HashData(Encoding.UTF8.GetBytes(state.Settings.JwtSigningKey), Encoding.ASCII.GetBytes(header + "." + payload)));

            // The token answer carries no Cache-Control: no-store header, which OAuth 2.0 requires
            // on token responses.
            return Results.Json(new
            {
                access_token = access.Token,
                refresh_token = refresh.Token,
                id_token = header + "." + payload + "." + signature,
                expires_in = (long)state.TokenLifetime.TotalSeconds,
                token_type = "Bearer",
                scope,
            }, Api.Json);
        }

        private static IResult UserInfo(HttpContext ctx, BackendState state)
        {
            lock (state.Sync)
            {
                var grant = state.FindToken(Api.BearerToken(ctx), TokenKinds.Access);
                if (grant == null)
                {
                    ctx.Response.Headers.WWWAuthenticate = "Bearer error=\"invalid_token\"";
                    return Error(401, "invalid_token", "The bearer token is missing, unknown, expired or revoked.");
                }
                return Results.Json(new { sub = grant.Username, username = grant.Username, tenant = state.Settings.LoginTenant }, Api.Json);
            }
        }

        private static async Task<IResult> Revocation(HttpContext ctx, BackendState state, bool full)
        {
            if (!ctx.Request.HasFormContentType) return Error(400, "invalid_request", "A form body is expected.");
            var form = await ctx.Request.ReadFormAsync();
            string clientId = form["client_id"], secret = form["client_secret"], token = form["token"];
            if (string.IsNullOrEmpty(clientId)) clientId = ctx.Request.Headers["X-Client-Id"];
            if (string.IsNullOrEmpty(secret)) secret = ctx.Request.Headers["X-Client-Secret"];

            lock (state.Sync)
            {
                if (clientId != state.Settings.LoginClientId || secret != state.Settings.LoginClientSecret)
                    return Error(401, "invalid_client", "Unknown client or wrong secret.");
                if (string.IsNullOrEmpty(token)) return Error(400, "invalid_request", "token is required.");
                // RFC 7009: an unknown token is not an error.
                if (full && state.Tokens.TryGetValue(token, out var grant)) state.RevokeAllOf(grant.Username);
                else state.Revoke(token);
                return Results.Ok();
            }
        }

        private static bool BasicUser(HttpContext ctx, out string login, out string password)
        {
            login = password = null;
            var header = ctx.Request.Headers.Authorization.ToString();
            if (!header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase)) return false;
            try
            {
                var pair = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim()));
                var colon = pair.IndexOf(':');
                if (colon < 0) return false;
                login = pair.Substring(0, colon);
                password = pair.Substring(colon + 1);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        private static IResult Error(int status, string error, string description) =>
            Results.Json(new { error, error_description = description }, Api.Json, statusCode: status);
    }
}
