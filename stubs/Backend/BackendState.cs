// Stands in for the app's servers: the in-memory state of the stand-in (users, cards with balances and
// operations, outlets, web shops, blog posts, remote configuration, tokens, one-time codes, sent messages,
// helpdesk tickets), seeded from seed.json. Registered as a singleton; tests reach it through
// app.Services.GetRequiredService<BackendState>() and may change any property. Lock Sync around changes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;

namespace Veltalix.Backend
{
    public sealed class BackendState
    {
        public BackendState(BackendSettings settings, string contentRoot)
        {
            Settings = settings;
            ContentRoot = contentRoot;
            TokenLifetime = TimeSpan.FromSeconds(settings.TokenLifetimeSeconds);
            RefreshTokenLifetime = TimeSpan.FromSeconds(settings.RefreshTokenLifetimeSeconds);
            AuthorizationCodeLifetime = TimeSpan.FromSeconds(settings.AuthorizationCodeLifetimeSeconds);
            AutoConnectTokenLifetime = TimeSpan.FromSeconds(settings.AutoConnectTokenLifetimeSeconds);
            IdentityCodeLifetime = TimeSpan.FromSeconds(settings.IdentityCodeLifetimeSeconds);
            Reload();
        }

        /// <summary>Every handler locks this object while it reads or changes the state.</summary>
        public object Sync { get; } = new object();

        public BackendSettings Settings { get; }
        public string ContentRoot { get; }

        public TimeSpan TokenLifetime { get; set; }
        public TimeSpan RefreshTokenLifetime { get; set; }
        public TimeSpan AuthorizationCodeLifetime { get; set; }
        public TimeSpan AutoConnectTokenLifetime { get; set; }
        public TimeSpan IdentityCodeLifetime { get; set; }

        public List<UserRecord> Users { get; private set; }
        public List<CardRecord> Cards { get; private set; }
        public List<OutletRecord> Outlets { get; private set; }
        public List<WebshopRecord> Webshops { get; private set; }
        /// <summary>Blog posts per feed: first, tre, ece, tce, sce, cve.</summary>
        public Dictionary<string, List<BlogPostRecord>> Blogs { get; private set; }
        /// <summary>Remote configuration (key → value); "{base}" in a value becomes the request's origin.</summary>
        public Dictionary<string, string> RemoteConfig { get; private set; }

        /// <summary>Access, refresh, authorization-code and autoconnect tokens, by token value.</summary>
        public Dictionary<string, TokenGrant> Tokens { get; } = new Dictionary<string, TokenGrant>(StringComparer.Ordinal);
        /// <summary>Pending identity-verification codes, by IdentityCodeKey(username, channel).</summary>
        public Dictionary<string, IdentityCode> IdentityCodes { get; } = new Dictionary<string, IdentityCode>(StringComparer.OrdinalIgnoreCase);
        /// <summary>E-mails and text messages the servers would have sent (activation, password reset, one-time codes).</summary>
        public List<SentMessage> SentMessages { get; } = new List<SentMessage>();
        /// <summary>Authorization requests with prompt=login whose user was asked for credentials, by query string.</summary>
        public HashSet<string> LoginPrompts { get; } = new HashSet<string>(StringComparer.Ordinal);
        /// <summary>Helpdesk tickets received, as sent plus id, status and created_at.</summary>
        public List<JsonObject> Tickets { get; } = new List<JsonObject>();

        /// <summary>Loads the seed file again and forgets tokens, codes, messages and tickets.</summary>
        public void Reload()
        {
            lock (Sync)
            {
                var path = Path.IsPathRooted(Settings.SeedFile) ? Settings.SeedFile : Path.Combine(ContentRoot, Settings.SeedFile);
                var seed = JsonSerializer.Deserialize<SeedData>(File.ReadAllText(path), Api.Json);
                Users = seed.Users ?? new List<UserRecord>();
                Cards = seed.Cards ?? new List<CardRecord>();
                Outlets = seed.Outlets ?? new List<OutletRecord>();
                Webshops = seed.Webshops ?? new List<WebshopRecord>();
                Blogs = new Dictionary<string, List<BlogPostRecord>>(seed.Blogs ?? new Dictionary<string, List<BlogPostRecord>>(), StringComparer.OrdinalIgnoreCase);
                RemoteConfig = new Dictionary<string, string>(seed.RemoteConfig ?? new Dictionary<string, string>(), StringComparer.OrdinalIgnoreCase);
                foreach (var card in Cards)
                {
                    card.DigitalizationDetails ??= new List<DigitalizationRecord>();
                    card.Balances ??= new List<BalanceRecord>();
                    card.Operations ??= new List<OperationRecord>();
                }
                Tokens.Clear();
                IdentityCodes.Clear();
                LoginPrompts.Clear();
                SentMessages.Clear();
                Tickets.Clear();
            }
        }

        public static string IdentityCodeKey(string username, string channel) => username + "|" + channel;

        /// <summary>A user by username or e-mail (case-insensitive).</summary>
        public UserRecord FindUser(string login) =>
            string.IsNullOrWhiteSpace(login) ? null : Users.FirstOrDefault(u =>
                string.Equals(u.Username, login, StringComparison.OrdinalIgnoreCase) ||
                string.Equals(u.Email, login, StringComparison.OrdinalIgnoreCase));

        public IEnumerable<CardRecord> CardsOf(UserRecord user) =>
            Cards.Where(c => string.Equals(c.Account, user.Username, StringComparison.OrdinalIgnoreCase));

        public CardRecord FindCard(string csn) => Cards.FirstOrDefault(c => c.Csn == Api.Digits(csn));

        /// <summary>A token of the given kind that is known, not revoked, not used and not expired.</summary>
        public TokenGrant FindToken(string token, string kind)
        {
            if (string.IsNullOrEmpty(token) || !Tokens.TryGetValue(token, out var grant)) return null;
            if (grant.Kind != kind || grant.Revoked || grant.Used || grant.ExpiresAt <= DateTimeOffset.UtcNow) return null;
            return FindUser(grant.Username) == null ? null : grant;
        }

        public TokenGrant AddToken(string kind, string username, string clientId, TimeSpan lifetime)
        {
            var grant = new TokenGrant
            {
                Token = NewSecret(),
                Kind = kind,
                Username = username,
                ClientId = clientId,
                IssuedAt = DateTimeOffset.UtcNow,
                ExpiresAt = DateTimeOffset.UtcNow + lifetime,
            };
            Tokens[grant.Token] = grant;
            return grant;
        }

        /// <summary>Revokes an access or refresh token together with the other token of its pair.</summary>
        public bool Revoke(string token)
        {
            if (string.IsNullOrEmpty(token) || !Tokens.TryGetValue(token, out var grant) || grant.Kind is not (TokenKinds.Access or TokenKinds.Refresh)) return false;
            grant.Revoked = true;
            if (grant.Pair != null && Tokens.TryGetValue(grant.Pair, out var pair)) pair.Revoked = true;
            return true;
        }

        public void RevokeAllOf(string username)
        {
            foreach (var grant in Tokens.Values.Where(t => string.Equals(t.Username, username, StringComparison.OrdinalIgnoreCase)))
                grant.Revoked = true;
        }

        public static string NewSecret() => Api.Base64Url(RandomNumberGenerator.GetBytes(32));
    }

    public static class TokenKinds
    {
        public const string Access = "access";
        public const string Refresh = "refresh";
        public const string Code = "code";
        public const string AutoConnect = "autoconnect";
    }

    public sealed class TokenGrant
    {
        public string Token { get; set; }
        public string Kind { get; set; }
        public string Username { get; set; }
        public string ClientId { get; set; }
        public DateTimeOffset IssuedAt { get; set; }
        public DateTimeOffset ExpiresAt { get; set; }
        public bool Revoked { get; set; }
        /// <summary>Single-use tokens (codes, autoconnect) once consumed.</summary>
        public bool Used { get; set; }
        /// <summary>The refresh token of an access token, and the other way round.</summary>
        public string Pair { get; set; }
        public string Scope { get; set; }
        // Authorization codes only.
        public string RedirectUri { get; set; }
        public string CodeChallenge { get; set; }
        public string CodeChallengeMethod { get; set; }
        public string Nonce { get; set; }
        // Autoconnect tokens only.
        public string TargetId { get; set; }
    }

    public sealed class IdentityCode
    {
        public string Username { get; set; }
        public string Channel { get; set; }
        public string Context { get; set; }
        public string Code { get; set; }
        public DateTimeOffset ExpiresAt { get; set; }
    }

    public sealed class SentMessage
    {
        /// <summary>activation, password-reset or identity-verification.</summary>
        public string Kind { get; set; }
        /// <summary>email or text-message.</summary>
        public string Channel { get; set; }
        public string To { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        /// <summary>The link token or the one-time code carried by the message.</summary>
        public string Token { get; set; }
        public DateTimeOffset SentAt { get; set; }
    }

    // ---- Seed data and state records (snake_case JSON, see Api.Json) ----

    public sealed class SeedData
    {
        public List<UserRecord> Users { get; set; }
        public List<CardRecord> Cards { get; set; }
        public List<OutletRecord> Outlets { get; set; }
        public List<WebshopRecord> Webshops { get; set; }
        public Dictionary<string, List<BlogPostRecord>> Blogs { get; set; }
        public Dictionary<string, string> RemoteConfig { get; set; }
    }

    public sealed class UserRecord
    {
        public string Username { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string Niss { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Civility { get; set; }
        public string BirthDate { get; set; }
        public string PhoneNumber { get; set; }
        public string Language { get; set; }
        public AddressRecord HomeAddress { get; set; }
        public bool EmailVerified { get; set; }
        public bool TermsAccepted { get; set; }
    }

    public sealed class AddressRecord
    {
        public string StreetName { get; set; }
        public string StreetNumber { get; set; }
        public string Box { get; set; }
        public string ZipCode { get; set; }
        public string CityName { get; set; }
    }

    public sealed class CardRecord
    {
        public string Csn { get; set; }
        /// <summary>Username of the account the card is linked to; null when not linked yet.</summary>
        public string Account { get; set; }
        public string HolderNiss { get; set; }
        public string HolderFirstName { get; set; }
        public string HolderLastName { get; set; }
        /// <summary>Lower-case status as the app maps it: active, issued, suspended, blocked, expired...</summary>
        public string Status { get; set; }
        public DateTimeOffset ActivationDate { get; set; }
        public DateTimeOffset ExpirationDate { get; set; }
        public string MaskedPan { get; set; }
        public string AccountRef { get; set; }
        public string BlockReason { get; set; }
        public List<DigitalizationRecord> DigitalizationDetails { get; set; }
        public List<BalanceRecord> Balances { get; set; }
        public List<OperationRecord> Operations { get; set; }
    }

    public sealed class DigitalizationRecord
    {
        public string DeviceName { get; set; }
        public string TokenType { get; set; }
        public string WalletServiceProvider { get; set; }
        [JsonPropertyName("dPan_id")] public string DPanId { get; set; }
        [JsonPropertyName("fPan_id")] public string FPanId { get; set; }
    }

    public sealed class BalanceRecord
    {
        /// <summary>Product code (ETR, EEC, ESC, ETC, CVE, TRL, TCL).</summary>
        public string Code { get; set; }
        /// <summary>Cents.</summary>
        public long? RemainingAmount { get; set; }
        public ExpiringLoadRecord FirstLoadToExpire { get; set; }
    }

    public sealed class ExpiringLoadRecord
    {
        public DateTimeOffset? ExpirationDate { get; set; }
        public long? RemainingAmount { get; set; }
    }

    public sealed class OperationRecord
    {
        public string OriginalEcreditReference { get; set; }
        public string OperationRef { get; set; }
        public string ProductCode { get; set; }
        /// <summary>debit or credit.</summary>
        public string Type { get; set; }
        /// <summary>success or failed.</summary>
        public string Status { get; set; }
        /// <summary>Cents; negative for debits.</summary>
        public long Amount { get; set; }
        public string Currency { get; set; } = "eur";
        public DateTimeOffset Date { get; set; }
        public string OutletName { get; set; }
        public string OutletRef { get; set; }
        public ReasonRecord Reason { get; set; }
        public SourceRecord Source { get; set; }
        public bool CanBeExtended { get; set; }
        /// <summary>Expiry of the e-credit this operation belongs to (moved by a renewal).</summary>
        public DateTimeOffset? ExpirationDate { get; set; }
    }

    public sealed class ReasonRecord
    {
        public string Code { get; set; }
        public string Description { get; set; }
    }

    public sealed class SourceRecord
    {
        public long Amount { get; set; }
        public DateTimeOffset Date { get; set; }
    }

    public sealed class OutletRecord
    {
        public string OutletRef { get; set; }
        public string Title { get; set; }
        public string MerchantName { get; set; }
        public OutletAddressRecord Address { get; set; }
        public string PhoneNumber { get; set; }
        public List<OpeningHourRecord> OpeningHours { get; set; }
        public List<OutletProductRecord> SupportedProducts { get; set; }
    }

    public sealed class OutletAddressRecord
    {
        public string StreetName { get; set; }
        public string StreetNumber { get; set; }
        public string ZipCode { get; set; }
        public string CityName { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public sealed class OpeningHourRecord
    {
        public string Day { get; set; }
        public string Start { get; set; }
        public string End { get; set; }
        public string Status { get; set; }
        public bool? OpenAllDay { get; set; }
    }

    public sealed class OutletProductRecord
    {
        /// <summary>Product ref as the app compares it (TRE, ECE, SCE, TCE, CVE).</summary>
        public string ProductRef { get; set; }
        public List<string> AssociatedCategories { get; set; }
    }

    public sealed class WebshopRecord
    {
        public string Id { get; set; }
        public TextsRecord Name { get; set; }
        public TextsRecord Descriptions { get; set; }
        public List<string> Products { get; set; }
    }

    public sealed class TextsRecord
    {
        public string Fr { get; set; }
        public string Nl { get; set; }

        public string In(string lang) => lang == "nl" ? Nl : Fr;
    }

    public sealed class BlogPostRecord
    {
        public string Id { get; set; }
        public string Image { get; set; }
        public DateTimeOffset Date { get; set; }
        public TextsRecord Title { get; set; }
        public TextsRecord Description { get; set; }
    }

    /// <summary>Reads "now", "now+6d", "now-35d", "now-2h", "now+30m" or an ISO date; writes ISO 8601.</summary>
    public sealed class SeedDateConverter : JsonConverter<DateTimeOffset>
    {
        private static readonly Regex Relative = new Regex(@"^now(?:([+-])(\d+)([dhm]))?$", RegexOptions.IgnoreCase);
        public override DateTimeOffset Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            var text = reader.GetString();
            var m = Relative.Match(text ?? string.Empty);
            if (!m.Success) return DateTimeOffset.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
            var now = DateTime.UtcNow;
            var start = new DateTimeOffset(now.Ticks - now.Ticks % TimeSpan.TicksPerMinute, TimeSpan.Zero);
            if (!m.Groups[1].Success) return start;
            var n = int.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture) * (m.Groups[1].Value == "-" ? -1 : 1);
            return m.Groups[3].Value.ToLowerInvariant() switch
            {
                "d" => start.AddDays(n),
                "h" => start.AddHours(n),
                _ => start.AddMinutes(n),
            };
        }

        public override void Write(Utf8JsonWriter writer, DateTimeOffset value, JsonSerializerOptions options) =>
            writer.WriteStringValue(value.ToString("yyyy-MM-dd'T'HH:mm:sszzz", CultureInfo.InvariantCulture));
    }
}
