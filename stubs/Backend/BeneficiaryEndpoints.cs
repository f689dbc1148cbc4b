// Stands in for the app's servers: the beneficiary API under /beneficiary/ (cards, balances, operations,
// card actions, digitalization, account creation, activation and password-reset mails, username recovery,
// profile). Every call needs X-Client-Id / X-Client-Secret; answers use the { meta, data } envelope.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Veltalix.Backend
{
    public static class BeneficiaryEndpoints
    {
        private static readonly string[] Unusable = { "blocked", "expired" };

        public static void Map(WebApplication app)
        {
            var g = app.MapGroup("/beneficiary");
            g.AddEndpointFilter(async (ctx, next) =>
            {
                var state = ctx.HttpContext.RequestServices.GetService(typeof(BackendState)) as BackendState;
                return Api.CheckClient(ctx.HttpContext, state.Settings.BeneficiaryClientId, state.Settings.BeneficiaryClientSecret) ?? await next(ctx);
            });

            g.MapGet("/v2/beneficiaries/{user}/cards", Cards);
            g.MapGet("/v2/beneficiaries/{user}/cards/balances", Balances);
            g.MapGet("/v2/beneficiaries/{user}/cards/operations", Operations);
            g.MapPost("/v2/beneficiaries/{user}/cards/{cardRef}/actions/{action}", CardAction);
            g.MapPost("/v2/beneficiaries/{user}/cards/{cardRef}/operations/{ecreditRef}/actions/renew", Renew);
            g.MapPost("/v2/beneficiaries", CreateBeneficiary);
            g.MapPost("/users/{userName}/actions/request-email-verification", ResendActivation);
            g.MapPost("/v2/beneficiaries/{email}/actions/request-password-reset", RequestPasswordReset);
            g.MapPost("/v2/beneficiaries/actions/request-username", RequestUsername);
            g.MapGet("/v2/beneficiaries/{user}", Profile);
        }

        private static IResult Cards(HttpContext ctx, BackendState state, string user)
        {
            var withDetails = !string.Equals(ctx.Request.Query["with_digitalization"], "false", StringComparison.OrdinalIgnoreCase);
            lock (state.Sync)
            {
                var denied = Api.Authenticate(ctx, state, user, out var account);
                if (denied != null) return denied;
                return Api.Ok(state.CardsOf(account).Select(c => new
                {
                    csn = c.Csn,
                    activation_date = c.ActivationDate,
                    expiration_date = c.ExpirationDate,
                    status = c.Status,
                    masked_pan = c.MaskedPan,
                    account_ref = c.AccountRef,
                    digitalization_details = withDetails ? c.DigitalizationDetails.ToList() : null,
                }).ToList());
            }
        }

        /// <summary>The balances of the user's cards, added up per product code; the earliest expiring load wins.</summary>
        private static IResult Balances(HttpContext ctx, BackendState state, string user)
        {
            lock (state.Sync)
            {
                var denied = Api.Authenticate(ctx, state, user, out var account);
                if (denied != null) return denied;
                var balances = state.CardsOf(account).SelectMany(c => c.Balances)
                    .GroupBy(b => b.Code, StringComparer.OrdinalIgnoreCase)
                    .Select(g => new
                    {
                        code = g.Key,
                        remaining_amount = g.Any(b => b.RemainingAmount.HasValue) ? g.Sum(b => b.RemainingAmount ?? 0) : (long?)null,
                        first_load_to_expire = g.Select(b => b.FirstLoadToExpire)
                            .Where(f => f?.ExpirationDate != null && f.ExpirationDate > DateTimeOffset.UtcNow)
                            .OrderBy(f => f.ExpirationDate).FirstOrDefault(),
                    }).ToList();
                return Api.Ok(balances);
            }
        }

        private static IResult Operations(HttpContext ctx, BackendState state, string user)
        {
            if (!Paging(ctx, 50, out var pageIndex, out var pageSize, out var bad)) return bad;
            lock (state.Sync)
            {
                var denied = Api.Authenticate(ctx, state, user, out var account);
                if (denied != null) return denied;
                return Api.Ok(state.CardsOf(account).SelectMany(c => c.Operations)
                    .OrderByDescending(o => o.Date).ThenBy(o => o.OperationRef, StringComparer.Ordinal)
                    .Skip(pageIndex * pageSize).Take(pageSize).ToList());
            }
        }

        /// <summary>block, suspend, activate (the code must be the holder's NISS, digits only) and digitalize.</summary>
        private static async Task<IResult> CardAction(HttpContext ctx, BackendState state, string user, string cardRef, string action)
        {
            var body = await Api.ReadJson(ctx);
            lock (state.Sync)
            {
                var denied = Api.Authenticate(ctx, state, user, out var account);
                if (denied != null) return denied;
                var card = UserCard(state, account, cardRef);
                if (card == null) return Api.Fail(404, "card_not_found", "No card of this user has that reference.");
                if (body == null) return Api.Fail(400, "invalid_body", "A JSON body is expected.");

                switch (action)
                {
                    case "block":
                        if (!NissMatches(card, Api.Str(body, "block_code"))) return WrongCode();
                        if (card.Status == "blocked") return Api.Fail(409, "invalid_card_status", "The card is already blocked.");
                        card.Status = "blocked";
                        card.BlockReason = Api.Str(body, "reason");
                        return Api.Ok(null);
                    case "suspend":
                        if (!NissMatches(card, Api.Str(body, "suspend_code"))) return WrongCode();
                        if (Unusable.Contains(card.Status) || card.Status == "suspended")
                            return Api.Fail(409, "invalid_card_status", "A " + card.Status + " card cannot be suspended.");
                        card.Status = "suspended";
                        return Api.Ok(null);
                    case "activate":
                        if (!NissMatches(card, Api.Str(body, "activation_code"))) return WrongCode();
                        if (card.Status is "active" or "activated" || Unusable.Contains(card.Status))
                            return Api.Fail(409, "invalid_card_status", "The card cannot be activated from status " + card.Status + ".");
                        if (card.Status != "suspended") card.ActivationDate = DateTimeOffset.UtcNow;
                        card.Status = "active";
                        return Api.Ok(null);
                    case "digitalize":
                        return Digitalize(state, card, body);
                    default:
                        return Api.Fail(404, "unknown_action", "Unknown card action.");
                }
            }
        }

        /// <summary>Records a new digitalization detail (new dPan_id) and answers data computed for this request.</summary>
        private static IResult Digitalize(BackendState state, CardRecord card, JsonObject body)
        {
            var wallet = Api.Str(body, "wallet");
            if (wallet is not ("google_pay" or "apple_pay"))
                return Api.Fail(400, "invalid_wallet", "wallet must be google_pay or apple_pay.");
            if (Unusable.Contains(card.Status) || card.Status == "suspended")
                return Api.Fail(409, "invalid_card_status", "A " + card.Status + " card cannot be digitalized.");
            if (card.DigitalizationDetails.Count >= state.Settings.MaxDigitalizations)
                return Api.Fail(409, "max_digitalizations", "The card already has the maximum number of digitalizations.");

            var google = wallet == "google_pay";
            var detail = new DigitalizationRecord
            {
                DeviceName = google ? "Android phone" : "iPhone",
                TokenType = google ? "HCE" : "SE",
                WalletServiceProvider = google ? "GooglePay" : "ApplePay",
                FPanId = "FPAN" + card.Csn,
            };

            // Card data sealed for the wallet: AES-GCM under a key derived from an ephemeral P-256 key of this request.
            using var ephemeral = ECDiffieHellman.Create(ECCurve.NamedCurves.nistP256);
            var publicKey = ephemeral.ExportSubjectPublicKeyInfo();
            var key = SHA256.HashData(Encoding.UTF8.GetBytes(state.Settings.JwtSigningKey).Concat(publicKey).ToArray());
            var plain = JsonSerializer.SerializeToUtf8Bytes(new
            {
                csn = card.Csn,
                masked_pan = card.MaskedPan,
                expiry = card.ExpirationDate.ToString("MM/yy"),
                wallet,
                nonce = Api.Str(body, "nonce"),
                holder = card.HolderFirstName + " " + card.HolderLastName,
            });
            var iv = RandomNumberGenerator.GetBytes(12);
            var cipher = new byte[plain.Length];
            var tag = new byte[16];
            using (var aes = new AesGcm(key, 16)) aes.Encrypt(iv, plain, cipher, tag);
            var encrypted = Convert.ToBase64String(iv.Concat(cipher).Concat(tag).ToArray());
            // The wallet's token for this card is named after the sealed data it is pushed with, as the token service
            // names it (the wallet stand-in, stubs/Android TapAndPay, does the same): so the card's details know it.
            detail.DPanId = "DPAN" + Convert.ToHexString(SHA256.HashData(Encoding.ASCII.GetBytes(encrypted)), 0, 8);
            card.DigitalizationDetails.Add(detail);

            return Api.Ok(new
            {
                authentication_data = Convert.ToBase64String(HMACSHA256.HashData(key, Encoding.UTF8.GetBytes(detail.DPanId + "|" + Api.Str(body, "nonce")))),
                encrypted_data = encrypted,
                ephemeral_public_key = Convert.ToBase64String(publicKey),
            });
        }

        /// <summary>
        /// Renews an expired e-credit that can be extended: the expiry operation can no longer be extended, a credit
        /// "Extension" gives the amount back, the balance grows and the e-credit's expiry moves.
        /// </summary>
        private static IResult Renew(HttpContext ctx, BackendState state, string user, string cardRef, string ecreditRef)
        {
            lock (state.Sync)
            {
                var denied = Api.Authenticate(ctx, state, user, out var account);
                if (denied != null) return denied;
                var card = UserCard(state, account, cardRef);
                if (card == null) return Api.Fail(404, "card_not_found", "No card of this user has that reference.");
                var expired = card.Operations.FirstOrDefault(o => o.OriginalEcreditReference == ecreditRef && o.CanBeExtended);
                if (expired == null) return Api.Fail(409, "not_extendable", "This e-credit cannot be extended.");

                var now = DateTimeOffset.UtcNow;
                var newExpiry = now.AddDays(state.Settings.RenewalExtensionDays);
                var amount = Math.Abs(expired.Amount);
                expired.CanBeExtended = false;
                foreach (var op in card.Operations.Where(o => o.OriginalEcreditReference == ecreditRef)) op.ExpirationDate = newExpiry;
                card.Operations.Add(new OperationRecord
                {
                    OriginalEcreditReference = ecreditRef,
                    OperationRef = "OP-" + Convert.ToHexString(RandomNumberGenerator.GetBytes(5)),
                    ProductCode = expired.ProductCode,
                    Type = "credit",
                    Status = "success",
                    Amount = amount,
                    Date = now,
                    Reason = new ReasonRecord { Code = "ETK_EXP", Description = "Extension" },
                    Source = new SourceRecord { Amount = amount, Date = expired.Source?.Date ?? expired.Date },
                    ExpirationDate = newExpiry,
                });

                var code = Api.ProductCode(expired.ProductCode);
                var balance = card.Balances.FirstOrDefault(b => Api.ProductCode(b.Code) == code);
                if (balance == null) card.Balances.Add(balance = new BalanceRecord { Code = expired.ProductCode, RemainingAmount = 0 });
                balance.RemainingAmount = (balance.RemainingAmount ?? 0) + amount;
                if (balance.FirstLoadToExpire?.ExpirationDate == null || balance.FirstLoadToExpire.ExpirationDate < now || balance.FirstLoadToExpire.ExpirationDate > newExpiry)
                    balance.FirstLoadToExpire = new ExpiringLoadRecord { ExpirationDate = newExpiry, RemainingAmount = amount };
                return Api.Ok(null);
            }
        }

        /// <summary>Links a card not yet linked to an account to a new user who can then sign in.</summary>
        private static async Task<IResult> CreateBeneficiary(HttpContext ctx, BackendState state)
        {
            var body = await Api.ReadJson(ctx);
            if (body == null) return Api.Fail(400, "invalid_body", "A JSON body is expected.");
            string email = Api.Str(body, "email")?.Trim(), username = Api.Str(body, "username")?.Trim(), password = Api.Str(body, "password");
            if (string.IsNullOrEmpty(username)) username = email;
            if (string.IsNullOrEmpty(email) || !Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
                return Api.Fail(400, "invalid_email", "A valid e-mail address is required.");
            if (password == null || password.Length < 8 || !password.Any(char.IsDigit) || !password.Any(char.IsUpper) || !password.Any(char.IsLower))
                return Api.Fail(400, "weak_password", "The password needs 8 characters or more with a digit, an upper-case and a lower-case letter.");
            if (!Api.Bool(body, "terms_and_conditions_accepted"))
                return Api.Fail(400, "terms_not_accepted", "The terms and conditions must be accepted.");

            lock (state.Sync)
            {
                var card = state.FindCard(Api.Str(body, "csn"));
                if (card == null) return Api.Fail(404, "card_not_found", "No card has this CSN.");
                if (card.Account != null) return Api.Fail(409, "card_already_linked", "This card is already linked to an account.");
                if (!NissMatches(card, Api.Str(body, "niss"))) return Api.Fail(400, "niss_mismatch", "The NISS is not the card holder's.");
                if (state.FindUser(username) != null || state.FindUser(email) != null)
                    return Api.Fail(409, "user_exists", "The username or e-mail address is already used.");

                var user = new UserRecord
                {
                    Username = username,
                    Email = email,
                    Password = password,
                    Niss = card.HolderNiss,
                    FirstName = Api.Str(body, "first_name") ?? card.HolderFirstName,
                    LastName = Api.Str(body, "last_name") ?? card.HolderLastName,
                    Civility = Api.Str(body, "civility"),
                    Language = Api.Str(body, "language") ?? "fr",
                    TermsAccepted = true,
                };
                state.Users.Add(user);
                card.Account = user.Username;
                SendMail(state, user, "activation", "Activate your TalviDor account", Api.Origin(ctx.Request));
                return Api.Ok(true, StatusCodes.Status201Created);
            }
        }

        private static IResult ResendActivation(HttpContext ctx, BackendState state, string userName)
        {
            lock (state.Sync)
            {
                var user = state.FindUser(userName);
                if (user == null) return Api.Fail(404, "user_not_found", "Unknown user.");
                if (user.EmailVerified) return Api.Fail(409, "already_verified", "The e-mail address is already verified.");
                SendMail(state, user, "activation", "Activate your TalviDor account", Api.Origin(ctx.Request));
                return Api.Ok(null);
            }
        }

        private static IResult RequestPasswordReset(HttpContext ctx, BackendState state, string email)
        {
            lock (state.Sync)
            {
                var user = state.Users.FirstOrDefault(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase));
                if (user == null) return Api.Fail(404, "user_not_found", "No account has this e-mail address.");
                SendMail(state, user, "password-reset", "Reset your TalviDor password", Api.Origin(ctx.Request));
                return Api.Ok(null);
            }
        }

        /// <summary>The e-mail of the account linked to the card, when the NISS is the holder's.</summary>
        private static async Task<IResult> RequestUsername(HttpContext ctx, BackendState state)
        {
            var body = await Api.ReadJson(ctx);
            lock (state.Sync)
            {
                var card = state.FindCard(Api.Str(body, "csn"));
                var user = card?.Account == null ? null : state.FindUser(card.Account);
                if (user == null || !NissMatches(card, Api.Str(body, "niss")))
                    return Api.Fail(404, "not_found", "No account matches this CSN and NISS.");
                return Api.Ok(new { email = user.Email });
            }
        }

        private static IResult Profile(HttpContext ctx, BackendState state, string user)
        {
            lock (state.Sync)
            {
                var denied = Api.Authenticate(ctx, state, user, out var u);
                if (denied != null) return denied;
                return Api.Ok(new
                {
                    email = u.Email,
                    first_name = u.FirstName,
                    last_name = u.LastName,
                    birth_date = u.BirthDate,
                    civility = u.Civility,
                    phone_number = u.PhoneNumber,
                    language = u.Language,
                    home_address = u.HomeAddress == null ? null : new
                    {
                        street_name = u.HomeAddress.StreetName,
                        street_number = u.HomeAddress.StreetNumber,
                        box = u.HomeAddress.Box,
                        zip_code = u.HomeAddress.ZipCode,
                    },
                });
            }
        }

        // ---- helpers ----

        /// <summary>page_index (from 0) and page_size from the query; 400 when not numbers or out of range.</summary>
        public static bool Paging(HttpContext ctx, int defaultSize, out int pageIndex, out int pageSize, out IResult bad)
        {
            pageIndex = 0;
            pageSize = defaultSize;
            bad = null;
            string index = ctx.Request.Query["page_index"], size = ctx.Request.Query["page_size"];
            if ((!string.IsNullOrEmpty(index) && (!int.TryParse(index, out pageIndex) || pageIndex < 0)) ||
                (!string.IsNullOrEmpty(size) && (!int.TryParse(size, out pageSize) || pageSize < 1 || pageSize > 200)))
            {
                bad = Api.Fail(400, "invalid_paging", "page_index must be 0 or more and page_size between 1 and 200.");
                return false;
            }
            return true;
        }

        /// <summary>The user's card named "{ProductClass}-{csn}" (the part after the last '-' is the CSN).</summary>
        private static CardRecord UserCard(BackendState state, UserRecord user, string cardRef)
        {
            var csn = cardRef?.Substring(cardRef.LastIndexOf('-') + 1);
            var card = state.FindCard(csn);
            return card != null && csn.All(char.IsDigit) && state.CardsOf(user).Contains(card) ? card : null;
        }

        private static bool NissMatches(CardRecord card, string code) =>
            !string.IsNullOrEmpty(code) && Api.Digits(code) == Api.Digits(card.HolderNiss);

        private static IResult WrongCode() => Api.Fail(400, "invalid_code", "The code is not the card holder's NISS.");

        /// <summary>
        /// No mail is sent here. The message and its reference token are only added to
        /// state.SentMessages, where a real mail service would deliver them to the user's inbox.
        /// </summary>
        private static void SendMail(BackendState state, UserRecord user, string kind, string subject, string origin)
        {
            var token = BackendState.NewSecret();
            state.SentMessages.Add(new SentMessage
            {
                Kind = kind,
                Channel = "email",
                To = user.Email,
                Subject = subject,
                Body = subject + " (" + origin + ", reference " + token + ")",
                Token = token,
                SentAt = DateTimeOffset.UtcNow,
            });
        }
    }
}
