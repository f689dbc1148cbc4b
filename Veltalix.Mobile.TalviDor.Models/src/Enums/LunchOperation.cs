using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;

namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    [GeneratedCode("Veltalix.Mobile.TalviDor","10-04-2020")]
    public sealed class LunchOperation : IValue
    {
        public static readonly LunchOperation Subscribe = new LunchOperation(0,"Subscribe","Inscription");
        public static readonly LunchOperation Unsubscribe = new LunchOperation(1,"Unsubscribe","Désinscription");
        public static readonly LunchOperation Delete = new LunchOperation(2,"Delete","Suppression");
        public static readonly LunchOperation Create = new LunchOperation(3,"Create","Création");
        public static readonly LunchOperation Edit = new LunchOperation(4,"Edit","Edition");
        public static readonly LunchOperation ForceRefresh = new LunchOperation(5,"ForceRefresh","Rechargement");

        private readonly int _code;
        private readonly string _label;
        private readonly string _displayName;

        private LunchOperation(int code, string label, string description)
        {
            _code = code;
            _label = label;
            _displayName = description;
        }

		public static implicit operator int(LunchOperation value)
		{
            return value._code;
		}

		public static implicit operator string(LunchOperation value)
		{
            return value._label;
		}

        public int Code => _code;

        public string Label => _label;

        public string DisplayName => _displayName;
        public static IEnumerable<LunchOperation> ToList()
        {
            return new[]
            {
                Subscribe,
                Unsubscribe,
                Delete,
                Create,
                Edit,
                ForceRefresh,
            };
        }

        internal static Func<int, LunchOperation> FromCodeCore()
        {
            var dictionary = new Dictionary<int, LunchOperation>()
            {
                {0, Subscribe},
                {1, Unsubscribe},
                {2, Delete},
                {3, Create},
                {4, Edit},
                {5, ForceRefresh},
            };
            return args => dictionary[args];
        }

        internal static Func<string, LunchOperation> FromNameCore()
        {
            var dictionary = new Dictionary<string, LunchOperation>()
            {
                {"subscribe", Subscribe},
                {"unsubscribe", Unsubscribe},
                {"delete", Delete},
                {"create", Create},
                {"edit", Edit},
                {"forcerefresh", ForceRefresh},
            };
            return args => dictionary[args.ToLower()];
        }

        public static readonly Func<int, LunchOperation> From = FromCodeCore();

        public static readonly Func<string, LunchOperation> FromName = FromNameCore();

    }
}
