using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;

namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    [GeneratedCode("Veltalix.Mobile.TalviDor","10-04-2020")]
    public sealed class TypeMediaBanner : IValue
    {
        public static readonly TypeMediaBanner Image = new TypeMediaBanner(0,"Image","image");
        public static readonly TypeMediaBanner Logo = new TypeMediaBanner(1,"Logo","logo");
        public static readonly TypeMediaBanner Icon = new TypeMediaBanner(2,"Icon","icon");

        private readonly int _code;
        private readonly string _label;
        private readonly string _displayName;

        private TypeMediaBanner(int code, string label, string description)
        {
            _code = code;
            _label = label;
            _displayName = description;
        }

		public static implicit operator int(TypeMediaBanner value)
		{
            return value._code;
		}

		public static implicit operator string(TypeMediaBanner value)
		{
            return value._label;
		}

        public int Code => _code;

        public string Label => _label;

        public string DisplayName => _displayName;
        public static IEnumerable<TypeMediaBanner> ToList()
        {
            return new[]
            {
                Image,
                Logo,
                Icon,
            };
        }

        internal static Func<int, TypeMediaBanner> FromCodeCore()
        {
            var dictionary = new Dictionary<int, TypeMediaBanner>()
            {
                {0, Image},
                {1, Logo},
                {2, Icon},
            };
            return args => dictionary[args];
        }

        internal static Func<string, TypeMediaBanner> FromNameCore()
        {
            var dictionary = new Dictionary<string, TypeMediaBanner>()
            {
                {"image", Image},
                {"logo", Logo},
                {"icon", Icon},
            };
            return args => dictionary[args.ToLower()];
        }

        public static readonly Func<int, TypeMediaBanner> From = FromCodeCore();

        public static readonly Func<string, TypeMediaBanner> FromName = FromNameCore();

    }
}
