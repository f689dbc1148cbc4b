using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;

namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    [GeneratedCode("Veltalix.Mobile.TalviDor","10-04-2020")]
    public sealed class AppConfigurationType : IValue
    {
        public static readonly AppConfigurationType Unknown = new AppConfigurationType(0,"Unknown","Unknown");
        public static readonly AppConfigurationType IsForceUpdate = new AppConfigurationType(1,"IsForceUpdate","isForceUpdate");
        public static readonly AppConfigurationType StoreIosLink = new AppConfigurationType(2,"StoreIosLink","storeIosLink");
        public static readonly AppConfigurationType StoreGoogleLink = new AppConfigurationType(3,"StoreGoogleLink","storeGoogleLink");
        public static readonly AppConfigurationType BalanceFeature = new AppConfigurationType(4,"BalanceFeature","balanceFeature");
        public static readonly AppConfigurationType TransactionFeature = new AppConfigurationType(5,"TransactionFeature","transactionFeature");
        public static readonly AppConfigurationType PinRevealFeature = new AppConfigurationType(6,"PinRevealFeature","pinRevealFeature");
        public static readonly AppConfigurationType ProfileFeature = new AppConfigurationType(7,"ProfileFeature","profileFeature");
        public static readonly AppConfigurationType MapFeature = new AppConfigurationType(8,"MapFeature","mapFeature");
        public static readonly AppConfigurationType AccontCreationFeature = new AppConfigurationType(9,"AccontCreationFeature","accontCreationFeature");
        public static readonly AppConfigurationType CategoryCacheUpdate = new AppConfigurationType(10,"CategoryCacheUpdate","categoryCacheUpdate");

        private readonly int _code;
        private readonly string _label;
        private readonly string _displayName;

        private AppConfigurationType(int code, string label, string description)
        {
            _code = code;
            _label = label;
            _displayName = description;
        }

		public static implicit operator int(AppConfigurationType value)
		{
            return value._code;
		}

		public static implicit operator string(AppConfigurationType value)
		{
            return value._label;
		}

        public int Code => _code;

        public string Label => _label;

        public string DisplayName => _displayName;
        public static IEnumerable<AppConfigurationType> ToList()
        {
            return new[]
            {
                Unknown,
                IsForceUpdate,
                StoreIosLink,
                StoreGoogleLink,
                BalanceFeature,
                TransactionFeature,
                PinRevealFeature,
                ProfileFeature,
                MapFeature,
                AccontCreationFeature,
                CategoryCacheUpdate,
            };
        }

        internal static Func<int, AppConfigurationType> FromCodeCore()
        {
            var dictionary = new Dictionary<int, AppConfigurationType>()
            {
                {0, Unknown},
                {1, IsForceUpdate},
                {2, StoreIosLink},
                {3, StoreGoogleLink},
                {4, BalanceFeature},
                {5, TransactionFeature},
                {6, PinRevealFeature},
                {7, ProfileFeature},
                {8, MapFeature},
                {9, AccontCreationFeature},
                {10, CategoryCacheUpdate},
            };
            return args => dictionary[args];
        }

        internal static Func<string, AppConfigurationType> FromNameCore()
        {
            var dictionary = new Dictionary<string, AppConfigurationType>()
            {
                {"unknown", Unknown},
                {"isforceupdate", IsForceUpdate},
                {"storeioslink", StoreIosLink},
                {"storegooglelink", StoreGoogleLink},
                {"balancefeature", BalanceFeature},
                {"transactionfeature", TransactionFeature},
                {"pinrevealfeature", PinRevealFeature},
                {"profilefeature", ProfileFeature},
                {"mapfeature", MapFeature},
                {"accontcreationfeature", AccontCreationFeature},
                {"categorycacheupdate", CategoryCacheUpdate},
            };
            return args => dictionary[args.ToLower()];
        }

        public static readonly Func<int, AppConfigurationType> From = FromCodeCore();

        public static readonly Func<string, AppConfigurationType> FromName = FromNameCore();

    }
}
