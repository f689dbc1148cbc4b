using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;

namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    [GeneratedCode("Veltalix.Mobile.TalviDor","10-04-2020")]
    public sealed class UniverseAsset : IValue
    {
        public static readonly UniverseAsset DeleteCard = new UniverseAsset(0,"DeleteCard","Suppression de carte");
        public static readonly UniverseAsset NoTransactions = new UniverseAsset(1,"NoTransactions","Pas de transactions");
        public static readonly UniverseAsset Solde = new UniverseAsset(2,"Solde","Solde de carte");
        public static readonly UniverseAsset OnBoardingBackground = new UniverseAsset(3,"OnBoardingBackground","Background On Boarding");
        public static readonly UniverseAsset OnBoardingStep1 = new UniverseAsset(4,"OnBoardingStep1","Background Step 1");
        public static readonly UniverseAsset OnBoardingStep2 = new UniverseAsset(5,"OnBoardingStep2","Background Step 2");
        public static readonly UniverseAsset OnBoardingStep3 = new UniverseAsset(6,"OnBoardingStep3","Background Step 3");
        public static readonly UniverseAsset OnBoardingStep4 = new UniverseAsset(7,"OnBoardingStep4","Background Step 4");
        public static readonly UniverseAsset Activating = new UniverseAsset(8,"Activating","Activating Card");

        private readonly int _code;
        private readonly string _label;
        private readonly string _displayName;

        private UniverseAsset(int code, string label, string description)
        {
            _code = code;
            _label = label;
            _displayName = description;
        }

		public static implicit operator int(UniverseAsset value)
		{
            return value._code;
		}

		public static implicit operator string(UniverseAsset value)
		{
            return value._label;
		}

        public int Code => _code;

        public string Label => _label;

        public string DisplayName => _displayName;
        public static IEnumerable<UniverseAsset> ToList()
        {
            return new[]
            {
                DeleteCard,
                NoTransactions,
                Solde,
                OnBoardingBackground,
                OnBoardingStep1,
                OnBoardingStep2,
                OnBoardingStep3,
                OnBoardingStep4,
                Activating,
            };
        }

        internal static Func<int, UniverseAsset> FromCodeCore()
        {
            var dictionary = new Dictionary<int, UniverseAsset>()
            {
                {0, DeleteCard},
                {1, NoTransactions},
                {2, Solde},
                {3, OnBoardingBackground},
                {4, OnBoardingStep1},
                {5, OnBoardingStep2},
                {6, OnBoardingStep3},
                {7, OnBoardingStep4},
                {8, Activating},
            };
            return args => dictionary[args];
        }

        internal static Func<string, UniverseAsset> FromNameCore()
        {
            var dictionary = new Dictionary<string, UniverseAsset>()
            {
                {"deletecard", DeleteCard},
                {"notransactions", NoTransactions},
                {"solde", Solde},
                {"onboardingbackground", OnBoardingBackground},
                {"onboardingstep1", OnBoardingStep1},
                {"onboardingstep2", OnBoardingStep2},
                {"onboardingstep3", OnBoardingStep3},
                {"onboardingstep4", OnBoardingStep4},
                {"activating", Activating},
            };
            return args => dictionary[args.ToLower()];
        }

        public static readonly Func<int, UniverseAsset> From = FromCodeCore();

        public static readonly Func<string, UniverseAsset> FromName = FromNameCore();

    }
}
