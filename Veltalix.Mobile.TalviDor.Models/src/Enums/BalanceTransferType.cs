using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;

namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    [GeneratedCode("Veltalix.Mobile.TalviDor","10-04-2020")]
    public sealed class BalanceTransferType : IValue
    {
        public static readonly BalanceTransferType None = new BalanceTransferType(0,"None","None");
        public static readonly BalanceTransferType ComingSoon = new BalanceTransferType(1,"ComingSoon","ComingSoon");
        public static readonly BalanceTransferType Deprecated = new BalanceTransferType(2,"Deprecated","Deprecated");
        public static readonly BalanceTransferType Available = new BalanceTransferType(3,"Available","Available");
        public static readonly BalanceTransferType Validated = new BalanceTransferType(4,"Validated","Validated");
        public static readonly BalanceTransferType Over = new BalanceTransferType(5,"Over","Over");

        private readonly int _code;
        private readonly string _label;
        private readonly string _displayName;

        private BalanceTransferType(int code, string label, string description)
        {
            _code = code;
            _label = label;
            _displayName = description;
        }

		public static implicit operator int(BalanceTransferType value)
		{
            return value._code;
		}

		public static implicit operator string(BalanceTransferType value)
		{
            return value._label;
		}

        public int Code => _code;

        public string Label => _label;

        public string DisplayName => _displayName;
        public static IEnumerable<BalanceTransferType> ToList()
        {
            return new[]
            {
                None,
                ComingSoon,
                Deprecated,
                Available,
                Validated,
                Over,
            };
        }

        internal static Func<int, BalanceTransferType> FromCodeCore()
        {
            var dictionary = new Dictionary<int, BalanceTransferType>()
            {
                {0, None},
                {1, ComingSoon},
                {2, Deprecated},
                {3, Available},
                {4, Validated},
                {5, Over},
            };
            return args => dictionary[args];
        }

        internal static Func<string, BalanceTransferType> FromNameCore()
        {
            var dictionary = new Dictionary<string, BalanceTransferType>()
            {
                {"none", None},
                {"comingsoon", ComingSoon},
                {"deprecated", Deprecated},
                {"available", Available},
                {"validated", Validated},
                {"over", Over},
            };
            return args => dictionary[args.ToLower()];
        }

        public static readonly Func<int, BalanceTransferType> From = FromCodeCore();

        public static readonly Func<string, BalanceTransferType> FromName = FromNameCore();

    }
}
