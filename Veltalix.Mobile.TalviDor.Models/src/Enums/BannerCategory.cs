using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;

namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    [GeneratedCode("Veltalix.Mobile.TalviDor","10-04-2020")]
    public sealed class BannerCategory : IValue
    {
        public static readonly BannerCategory Home = new BannerCategory(0,"Home","Accueil");
        public static readonly BannerCategory Map = new BannerCategory(1,"Map","Où utiliser");
        public static readonly BannerCategory Faq = new BannerCategory(2,"Faq","Aide");
        public static readonly BannerCategory Card = new BannerCategory(3,"Card","Carte");

        private readonly int _code;
        private readonly string _label;
        private readonly string _displayName;

        private BannerCategory(int code, string label, string description)
        {
            _code = code;
            _label = label;
            _displayName = description;
        }

		public static implicit operator int(BannerCategory value)
		{
            return value._code;
		}

		public static implicit operator string(BannerCategory value)
		{
            return value._label;
		}

        public int Code => _code;

        public string Label => _label;

        public string DisplayName => _displayName;
        public static IEnumerable<BannerCategory> ToList()
        {
            return new[]
            {
                Home,
                Map,
                Faq,
                Card,
            };
        }

        internal static Func<int, BannerCategory> FromCodeCore()
        {
            var dictionary = new Dictionary<int, BannerCategory>()
            {
                {0, Home},
                {1, Map},
                {2, Faq},
                {3, Card},
            };
            return args => dictionary[args];
        }

        internal static Func<string, BannerCategory> FromNameCore()
        {
            var dictionary = new Dictionary<string, BannerCategory>()
            {
                {"home", Home},
                {"map", Map},
                {"faq", Faq},
                {"card", Card},
            };
            return args => dictionary[args.ToLower()];
        }

        public static readonly Func<int, BannerCategory> From = FromCodeCore();

        public static readonly Func<string, BannerCategory> FromName = FromNameCore();

    }
}
