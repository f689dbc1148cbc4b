// Stands in for the app's servers: the settings of the local stand-in (client ids and secrets, tenant,
// token lifetimes, helpdesk credentials), bound from appsettings.json section "Backend". The defaults below
// are the same values, so the stand-in also runs without the file.
namespace Veltalix.Backend
{
    public sealed class BackendSettings
    {
        /// <summary>Seed data file, relative to the content root (the folder of the assembly) unless rooted.</summary>
        public string SeedFile { get; set; } = "seed.json";

        // X-Client-Id / X-Client-Secret expected by each API (Configuration.json: Jalbebex*, Container*, user*).
        public string BeneficiaryClientId { get; set; } = "talvidor-beneficiary";
        public string BeneficiaryClientSecret { get; set; } = "beneficiary-secret";
        public string ContainerClientId { get; set; } = "talvidor-container";
        public string ContainerClientSecret { get; set; } = "container-secret";
        public string UserClientId { get; set; } = "talvidor-user";
        public string UserClientSecret { get; set; } = "user-secret";

        // Sign-in server (Configuration.json: LoginClientId, LoginAppSecret, LoginTenant).
        public string LoginClientId { get; set; } = "talvidor-app";
        public string LoginClientSecret { get; set; } = "login-secret";
        public string LoginTenant { get; set; } = "be-ben-uat";
        public string LoginRealm { get; set; } = "TalviDor sign-in";
        public string JwtSigningKey { get; set; } = "talvidor-local-stand-in-signing-key-0123456789";

        // Lifetimes in seconds; BackendState copies them into settable TimeSpan properties.
        public int TokenLifetimeSeconds { get; set; } = 3600;
        public int RefreshTokenLifetimeSeconds { get; set; } = 2592000;
        public int AuthorizationCodeLifetimeSeconds { get; set; } = 300;
        public int AutoConnectTokenLifetimeSeconds { get; set; } = 300;
        public int IdentityCodeLifetimeSeconds { get; set; } = 600;

        /// <summary>target_id the autoconnect grant must carry (empty = any).</summary>
        public string AutoConnectTargetId { get; set; } = "veltalix-eshop";

        // Basic credentials of the helpdesk ticket API (Configuration.json: helpBackOfficeUsernameApi / helpBackOfficePasswordApi).
        public string HelpdeskUsername { get; set; } = "talvidor-app@example.com/token";
        public string HelpdeskPassword { get; set; } = "helpdesk-secret";

        public int MaxDigitalizations { get; set; } = 4;
        public int RenewalExtensionDays { get; set; } = 90;
    }
}
