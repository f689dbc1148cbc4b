using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;

namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    [GeneratedCode("Veltalix.Mobile.TalviDor","10-04-2020")]
    public sealed class UniverseWording : IValue
    {
        public static readonly UniverseWording TotalBalance = new UniverseWording(0,"TotalBalance","Solde Total");
        public static readonly UniverseWording GeoLocation = new UniverseWording(1,"GeoLocation","GéoLocalisation");
        public static readonly UniverseWording Activating = new UniverseWording(2,"Activating","Activating Card");

        private readonly int _code;
        private readonly string _label;
        private readonly string _displayName;

        private UniverseWording(int code, string label, string description)
        {
            _code = code;
            _label = label;
            _displayName = description;
        }

		public static implicit operator int(UniverseWording value)
		{
            return value._code;
		}

		public static implicit operator string(UniverseWording value)
		{
            return value._label;
		}

        public int Code => _code;

        public string Label => _label;

        public string DisplayName => _displayName;
        public static IEnumerable<UniverseWording> ToList()
        {
            return new[]
            {
                TotalBalance,
                GeoLocation,
                Activating,
            };
        }

        internal static Func<int, UniverseWording> FromCodeCore()
        {
            var dictionary = new Dictionary<int, UniverseWording>()
            {
                {0, TotalBalance},
                {1, GeoLocation},
                {2, Activating},
            };
            return args => dictionary[args];
        }

        internal static Func<string, UniverseWording> FromNameCore()
        {
            var dictionary = new Dictionary<string, UniverseWording>()
            {
                {"totalbalance", TotalBalance},
                {"geolocation", GeoLocation},
                {"activating", Activating},
            };
            return args => dictionary[args.ToLower()];
        }

        public static readonly Func<int, UniverseWording> From = FromCodeCore();

        public static readonly Func<string, UniverseWording> FromName = FromNameCore();

    }
}
