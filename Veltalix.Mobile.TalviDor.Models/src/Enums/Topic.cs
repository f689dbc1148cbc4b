using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;

namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    [GeneratedCode("Veltalix.Mobile.TalviDor","10-04-2020")]
    public sealed class Topic : IValue
    {
        public static readonly Topic FirstUse = new Topic(0,"FirstUse","Première utilisation");
        public static readonly Topic HaveToKnow = new Topic(1,"HaveToKnow","L'essentiel à savoir");

        private readonly int _code;
        private readonly string _label;
        private readonly string _displayName;

        private Topic(int code, string label, string description)
        {
            _code = code;
            _label = label;
            _displayName = description;
        }

		public static implicit operator int(Topic value)
		{
            return value._code;
		}

		public static implicit operator string(Topic value)
		{
            return value._label;
		}

        public int Code => _code;

        public string Label => _label;

        public string DisplayName => _displayName;
        public static IEnumerable<Topic> ToList()
        {
            return new[]
            {
                FirstUse,
                HaveToKnow,
            };
        }

        internal static Func<int, Topic> FromCodeCore()
        {
            var dictionary = new Dictionary<int, Topic>()
            {
                {0, FirstUse},
                {1, HaveToKnow},
            };
            return args => dictionary[args];
        }

        internal static Func<string, Topic> FromNameCore()
        {
            var dictionary = new Dictionary<string, Topic>()
            {
                {"firstuse", FirstUse},
                {"havetoknow", HaveToKnow},
            };
            return args => dictionary[args.ToLower()];
        }

        public static readonly Func<int, Topic> From = FromCodeCore();

        public static readonly Func<string, Topic> FromName = FromNameCore();

    }
}
