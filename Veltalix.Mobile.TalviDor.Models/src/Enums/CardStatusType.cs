using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;

namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    [GeneratedCode("Veltalix.Mobile.TalviDor","10-04-2020")]
    public sealed class CardStatusType : IValue
    {
        public static readonly CardStatusType Active = new CardStatusType(0,"Active","Active");
        public static readonly CardStatusType Inactive = new CardStatusType(1,"Inactive","Inactive");
        public static readonly CardStatusType Expired = new CardStatusType(2,"Expired","Expirée");
        public static readonly CardStatusType Blocked = new CardStatusType(3,"Blocked","Mise en opposition");
        public static readonly CardStatusType Unblocking = new CardStatusType(4,"Unblocking","Mise en opposition");
        public static readonly CardStatusType Activating = new CardStatusType(5,"Activating","A activer");

        private readonly int _code;
        private readonly string _label;
        private readonly string _displayName;

        private CardStatusType(int code, string label, string description)
        {
            _code = code;
            _label = label;
            _displayName = description;
        }

		public static implicit operator int(CardStatusType value)
		{
            return value._code;
		}

		public static implicit operator string(CardStatusType value)
		{
            return value._label;
		}

        public int Code => _code;

        public string Label => _label;

        public string DisplayName => _displayName;
        public static IEnumerable<CardStatusType> ToList()
        {
            return new[]
            {
                Active,
                Inactive,
                Expired,
                Blocked,
                Unblocking,
                Activating,
            };
        }

        internal static Func<int, CardStatusType> FromCodeCore()
        {
            var dictionary = new Dictionary<int, CardStatusType>()
            {
                {0, Active},
                {1, Inactive},
                {2, Expired},
                {3, Blocked},
                {4, Unblocking},
                {5, Activating},
            };
            return args => dictionary[args];
        }

        internal static Func<string, CardStatusType> FromNameCore()
        {
            var dictionary = new Dictionary<string, CardStatusType>()
            {
                {"active", Active},
                {"inactive", Inactive},
                {"expired", Expired},
                {"blocked", Blocked},
                {"unblocking", Unblocking},
                {"activating", Activating},
            };
            return args => dictionary[args.ToLower()];
        }

        public static readonly Func<int, CardStatusType> From = FromCodeCore();

        public static readonly Func<string, CardStatusType> FromName = FromNameCore();

    }
}
