// Stand-in for Google Pay's TapAndPay API (Play services): a client over the phone's one wallet (Android.Host.Wallet),
// which keeps the card tokens pushed to it. Flows that show Google Pay's screens on a phone (create wallet, push a card,
// select or delete a token) cover the calling activity as another app's screen that ends at once with the user
// accepting (unless Wallet.UserAccepts is false): the activity is paused, gets OnActivityResult and is resumed on the
// main looper; data-changed listeners hear of each change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
using Android.App;
using Android.Content;
using Android.Gms.Common.Apis;
using Android.Gms.Tasks;
using Android.Host;
using Android.Runtime;
using Com.Google.Android.Gms.Tapandpay.Issuer;

namespace Com.Google.Android.Gms.Tapandpay
{
    public sealed class TapAndPay : Java.Lang.Object
    {
        public const string ExtraIssuerTokenId = "extra_issuer_token_id";
        public const int TokenStateActive = 5;
        public const int TapAndPayNoActiveWallet = 15002;
        public const int TapAndPayTokenNotFound = 15003;

        private TapAndPay()
        {
        }

        /// <summary>
        /// The context is not used: every client works on the one static Wallet, so all clients
        /// share its id, tokens and listeners.
        /// </summary>
        public static ITapAndPayClient GetClient(Context context) => new Client();

        public interface IDataChangedListener : IJavaObject
        {
            void OnDataChanged();
        }

        private sealed class Client : Java.Lang.Object, ITapAndPayClient
        {
            public Task ActiveWalletId
                => Wallet.WalletId is string id ? PlayTask.FromResult(new Java.Lang.String(id)) : PlayTask.FromException(NoWallet());

            public Task GetTokenStatus(int tokenServiceProvider, string issuerTokenId)
            {
                if (Wallet.WalletId == null)
                {
                    return PlayTask.FromException(NoWallet());
                }
                var token = Wallet.Find(tokenServiceProvider, issuerTokenId);
                return token == null
                    ? PlayTask.FromException(new ApiException(TapAndPayTokenNotFound, "TAP_AND_PAY_TOKEN_NOT_FOUND"))
                    : PlayTask.FromResult(new TokenStatus(token.TokenState, token.IsSelected));
            }

            public void CreateWallet(Activity activity, int requestCode)
                => Answer(activity, requestCode, () =>
                {
                    Wallet.Create();
                    return (Result.Ok, null);
                });

            public void PushTokenize(Activity activity, PushTokenizeRequest request, int requestCode)
                => Answer(activity, requestCode, () =>
                {
                    var token = Wallet.Add(request);
                    return (Result.Ok, new Intent().PutExtra(ExtraIssuerTokenId, token.IssuerTokenId));
                });

            public void RequestSelectToken(Activity activity, string issuerTokenId, int tokenServiceProvider, int requestCode)
                => Answer(activity, requestCode, () => (Wallet.Select(tokenServiceProvider, issuerTokenId) ? Result.Ok : Result.Canceled, null));

            public void RequestDeleteToken(Activity activity, string issuerTokenId, int tokenServiceProvider, int requestCode)
                => Answer(activity, requestCode, () => (Wallet.Delete(tokenServiceProvider, issuerTokenId) ? Result.Ok : Result.Canceled, null));

            public void RegisterDataChangedListener(IDataChangedListener listener) => Wallet.Listen(listener, true);

            public void RemoveDataChangedListener(IDataChangedListener listener) => Wallet.Listen(listener, false);

            private const string GooglePayScreen = "com.google.android.gms.tapandpay.SCREEN";

            private static ApiException NoWallet() => new ApiException(TapAndPayNoActiveWallet, "TAP_AND_PAY_NO_ACTIVE_WALLET");

            /// <summary>Google Pay's screen for the request: the user accepts (or cancels), the activity gets the result.</summary>
            private static void Answer(Activity activity, int requestCode, Func<(Result, Intent)> accept)
            {
                if (activity == null)
                {
                    throw new ArgumentNullException(nameof(activity));
                }
                Phone.Post(() =>
                {
                    var screen = Phone.OpenOtherApp(new Intent(GooglePayScreen), activity, requestCode);
                    var (result, data) = Wallet.UserAccepts ? accept() : (Result.Canceled, null);
                    Phone.CloseOtherApp(screen, result, data);
                });
            }
        }
    }

    public interface ITapAndPayClient : IJavaObject
    {
        Task ActiveWalletId { get; }

        Task GetTokenStatus(int tokenServiceProvider, string issuerTokenId);

        void CreateWallet(Activity activity, int requestCode);

        void PushTokenize(Activity activity, PushTokenizeRequest request, int requestCode);

        void RequestSelectToken(Activity activity, string issuerTokenId, int tokenServiceProvider, int requestCode);

        void RequestDeleteToken(Activity activity, string issuerTokenId, int tokenServiceProvider, int requestCode);

        void RegisterDataChangedListener(TapAndPay.IDataChangedListener listener);

        void RemoveDataChangedListener(TapAndPay.IDataChangedListener listener);
    }
}

namespace Com.Google.Android.Gms.Tapandpay.Issuer
{
    public sealed class PushTokenizeRequest : Java.Lang.Object
    {
        private PushTokenizeRequest()
        {
        }

        public byte[] OpaquePaymentCard { get; private set; }
        public int Network { get; private set; }
        public int TokenServiceProvider { get; private set; }
        public string DisplayName { get; private set; }
        public string LastDigits { get; private set; }
        public UserAddress UserAddress { get; private set; }

        public sealed class Builder : Java.Lang.Object
        {
            private readonly PushTokenizeRequest _request = new PushTokenizeRequest();

            public Builder SetOpaquePaymentCard(byte[] opaquePaymentCard) => Set(() => _request.OpaquePaymentCard = opaquePaymentCard);
            public Builder SetNetwork(int network) => Set(() => _request.Network = network);
            public Builder SetTokenServiceProvider(int tokenServiceProvider) => Set(() => _request.TokenServiceProvider = tokenServiceProvider);
            public Builder SetDisplayName(string displayName) => Set(() => _request.DisplayName = displayName);
            public Builder SetLastDigits(string lastDigits) => Set(() => _request.LastDigits = lastDigits);
            public Builder SetUserAddress(UserAddress userAddress) => Set(() => _request.UserAddress = userAddress);

            public PushTokenizeRequest Build() => _request;

            private Builder Set(Action set)
            {
                set();
                return this;
            }
        }
    }

    /// <summary>
    /// This carries only name, first address line, postal code and phone number. Google Pay's
    /// UserAddress also has further address lines, locality, administrative area and country code.
    /// </summary>
    public sealed class UserAddress : Java.Lang.Object
    {
        private UserAddress()
        {
        }

        public string Name { get; private set; }
        public string Address1 { get; private set; }
        public string PostalCode { get; private set; }
        public string PhoneNumber { get; private set; }

        public static Builder NewBuilder() => new Builder();

        public override string ToString() => $"{Name}, {Address1}, {PostalCode}, {PhoneNumber}";

        public sealed class Builder : Java.Lang.Object
        {
            private readonly UserAddress _address = new UserAddress();

            public Builder SetName(string name) => Set(() => _address.Name = name);
            public Builder SetAddress1(string address1) => Set(() => _address.Address1 = address1);
            public Builder SetPostalCode(string postalCode) => Set(() => _address.PostalCode = postalCode);
            public Builder SetPhoneNumber(string phoneNumber) => Set(() => _address.PhoneNumber = phoneNumber);

            public UserAddress Build() => _address;

            private Builder Set(Action set)
            {
                set();
                return this;
            }
        }
    }

    public sealed class TokenStatus : Java.Lang.Object
    {
        internal TokenStatus(int tokenState, bool isSelected)
        {
            TokenState = tokenState;
            IsSelected = isSelected;
        }

        public int TokenState { get; }

        public bool IsSelected { get; }
    }
}

namespace Android.Host
{
    /// <summary>The phone's Google Pay wallet, for the device host: its id (null before it exists) and card tokens, kept
    /// in the phone's data folder.</summary>
    public static class Wallet
    {
        private static readonly object _lock = new object();
        private static readonly List<WalletToken> _tokens = new List<WalletToken>();
        private static readonly List<Com.Google.Android.Gms.Tapandpay.TapAndPay.IDataChangedListener> _listeners
            = new List<Com.Google.Android.Gms.Tapandpay.TapAndPay.IDataChangedListener>();

        public static string WalletId { get; private set; }

        /// <summary>Whether the user accepts Google Pay's screens (false: every flow ends cancelled).</summary>
        public static bool UserAccepts { get; set; } = true;

        private static string SavedFile => Path.Combine(Phone.DataDirectory, "wallet.json");

        /// <summary>The wallet the phone kept in its data folder (none on a new phone).</summary>
        internal static void Load()
        {
            lock (_lock)
            {
                var saved = File.Exists(SavedFile) ? JsonSerializer.Deserialize<Saved>(File.ReadAllText(SavedFile)) : new Saved();
                WalletId = saved.WalletId;
                _tokens.Clear();
                _tokens.AddRange(saved.Tokens);
            }
        }

        /// <summary>Creates the wallet if the phone has none yet (as the wallet app's first use does).</summary>
        public static void Create()
        {
            lock (_lock)
            {
                WalletId ??= "wallet-" + Guid.NewGuid().ToString("N").Substring(0, 12);
                Save();
            }
        }

        private static void Save()
            => File.WriteAllText(SavedFile, JsonSerializer.Serialize(new Saved { WalletId = WalletId, Tokens = _tokens }));

        internal static WalletToken Find(int tokenServiceProvider, string issuerTokenId)
        {
            lock (_lock)
            {
                return _tokens.FirstOrDefault(t => t.TokenServiceProvider == tokenServiceProvider && t.IssuerTokenId == issuerTokenId);
            }
        }

        internal static WalletToken Add(PushTokenizeRequest request)
        {
            WalletToken token;
            lock (_lock)
            {
                Create();
                token = new WalletToken
                {
                    // The token service names the token after the sealed card data, as the issuer's servers know it.
                    IssuerTokenId = "DPAN" + Convert.ToHexString(SHA256.HashData(request.OpaquePaymentCard), 0, 8),
                    DisplayName = request.DisplayName,
                    LastDigits = request.LastDigits,
                    Network = request.Network,
                    TokenServiceProvider = request.TokenServiceProvider,
                    OpaquePaymentCard = request.OpaquePaymentCard,
                    TokenState = Com.Google.Android.Gms.Tapandpay.TapAndPay.TokenStateActive,
                    IsSelected = !_tokens.Any(t => t.IsSelected)
                };
                _tokens.Add(token);
            }
            Changed();
            return token;
        }

        internal static bool Select(int tokenServiceProvider, string issuerTokenId)
        {
            lock (_lock)
            {
                var token = Find(tokenServiceProvider, issuerTokenId);
                if (token == null)
                {
                    return false;
                }
                _tokens.ForEach(t => t.IsSelected = t == token);
            }
            Changed();
            return true;
        }

        internal static bool Delete(int tokenServiceProvider, string issuerTokenId)
        {
            lock (_lock)
            {
                var token = Find(tokenServiceProvider, issuerTokenId);
                if (token == null)
                {
                    return false;
                }
                _tokens.Remove(token);
                if (token.IsSelected && _tokens.Count > 0)
                {
                    _tokens[0].IsSelected = true;
                }
            }
            Changed();
            return true;
        }

        internal static void Listen(Com.Google.Android.Gms.Tapandpay.TapAndPay.IDataChangedListener listener, bool register)
        {
            lock (_lock)
            {
                _listeners.Remove(listener);
                if (register)
                {
                    _listeners.Add(listener);
                }
            }
        }

        /// <summary>The listeners hear of a change on the main looper, after the flow that made it: those registered
        /// then (an activity that Google Pay's screen paused has resumed and listens again).</summary>
        private static void Changed()
        {
            lock (_lock) { Save(); }
            Phone.Post(() =>
            {
                Com.Google.Android.Gms.Tapandpay.TapAndPay.IDataChangedListener[] listeners;
                lock (_lock) { listeners = _listeners.ToArray(); }
                foreach (var listener in listeners)
                {
                    listener.OnDataChanged();
                }
            });
        }

        private sealed class Saved
        {
            public string WalletId { get; set; }
            public List<WalletToken> Tokens { get; set; } = new List<WalletToken>();
        }
    }

    /// <summary>A card token in the phone's wallet.</summary>
    public sealed class WalletToken
    {
        public string IssuerTokenId { get; set; }
        public string DisplayName { get; set; }
        public string LastDigits { get; set; }
        public int Network { get; set; }
        public int TokenServiceProvider { get; set; }
        public byte[] OpaquePaymentCard { get; set; }
        public int TokenState { get; set; }
        public bool IsSelected { get; set; }
    }
}
