using System.CodeDom.Compiler;
using System.Collections.Generic;

namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    /// <summary>
    /// ATTENTION: Ce fichier est généré automatiquement lors du processus de build!
    /// Modifications seront écrasées pendant la compilation!
    /// </summary>
    [GeneratedCode("Veltalix.Mobile.TalviDor", "10-04-2020")]
    public sealed class LunchTheme: IValue
    {
        #region ENUM
        public static readonly LunchTheme cat0 = new LunchTheme(0, nameof(cat0), "Sport");
        public static readonly LunchTheme cat1 = new LunchTheme(1, nameof(cat1), "Musique");
        public static readonly LunchTheme cat2 = new LunchTheme(2, nameof(cat2), "Voyage");
        public static readonly LunchTheme cat3 = new LunchTheme(3, nameof(cat3), "Cinéma");
        public static readonly LunchTheme cat4 = new LunchTheme(4, nameof(cat4), "Technologie");

        public static IEnumerable<LunchTheme> ToList() => new[] { cat0, cat1, cat2, cat3, cat4 };
        public static readonly System.Func<int, LunchTheme> From = FromCodeCore();
        public static readonly System.Func<string, LunchTheme> FromName = FromNameCore();
        #endregion

        readonly int _code;
        readonly string _label;
        readonly string _displayName;

        LunchTheme(int code, string label, string description)
        {
            _code = code;
            _label = label;
            _displayName = description;
        }

        public static implicit operator int(LunchTheme value) => value._code;

        public static implicit operator string(LunchTheme value) => value._label;

        public int Code => _code;
        public string Label => _label;
        public string DisplayName => _displayName;

        internal static System.Func<int, LunchTheme> FromCodeCore() {
            Dictionary<int, LunchTheme> d = new Dictionary<int, LunchTheme>(){{ 0, cat0 }, { 1, cat1 }, { 2, cat2 }, { 3, cat3 }, { 4, cat4 }};
            return args => d[args];
        }
        internal static System.Func<string, LunchTheme> FromNameCore() {
            Dictionary<string, LunchTheme> d = new Dictionary<string, LunchTheme>(){{ "cat0", cat0 }, { "cat1", cat1 }, { "cat2", cat2 }, { "cat3", cat3 }, { "cat4", cat4 }};
            return args => d[args.ToLower()];
        }
    }
}
