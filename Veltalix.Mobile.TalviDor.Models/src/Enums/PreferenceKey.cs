using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;

namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    [GeneratedCode("Veltalix.Mobile.TalviDor","10-04-2020")]
    public sealed class PreferenceKey : IValue
    {
        public static readonly PreferenceKey OnBoardingGeneral = new PreferenceKey(0,"OnBoardingHomeCTR","ONBOARDINGHOMECTR");
        public static readonly PreferenceKey OnBoardingInApp = new PreferenceKey(1,"OnBoardingInApp","ONBOARDINGINAPP");

        private readonly int _code;
        private readonly string _label;
        private readonly string _displayName;

        private PreferenceKey(int code, string label, string description)
        {
            _code = code;
            _label = label;
            _displayName = description;
        }

		public static implicit operator int(PreferenceKey value)
		{
            return value._code;
		}

		public static implicit operator string(PreferenceKey value)
		{
            return value._label;
		}

        public int Code => _code;

        public string Label => _label;

        public string DisplayName => _displayName;
        public static IEnumerable<PreferenceKey> ToList()
        {
            return new[]
            {
                OnBoardingGeneral,
                OnBoardingInApp,
            };
        }

        internal static Func<int, PreferenceKey> FromCodeCore()
        {
            var dictionary = new Dictionary<int, PreferenceKey>()
            {
                {0, OnBoardingGeneral},
                {1, OnBoardingInApp},
            };
            return args => dictionary[args];
        }

        internal static Func<string, PreferenceKey> FromNameCore()
        {
            var dictionary = new Dictionary<string, PreferenceKey>()
            {
                {"onboardinghomectr", OnBoardingGeneral},
                {"onboardinginapp", OnBoardingInApp},
            };
            return args => dictionary[args.ToLower()];
        }

        public static readonly Func<int, PreferenceKey> From = FromCodeCore();

        public static readonly Func<string, PreferenceKey> FromName = FromNameCore();

    }
}
