using System.CodeDom.Compiler;
using System.Collections.Generic;

namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    /// <summary>
    /// ATTENTION: Ce fichier est généré automatiquement lors du processus de build!
    /// Modifications seront écrasées pendant la compilation!
    /// </summary>
    [GeneratedCode("Veltalix.Mobile.TalviDor", "10-04-2020")]
    public sealed class MyLunch: IValue
    {
        #region ENUM
        public static readonly MyLunch All = new MyLunch(0, nameof(All), "Tous");
        public static readonly MyLunch Mine = new MyLunch(1, nameof(Mine), "Les miens");

        public static IEnumerable<MyLunch> ToList() => new[] { All, Mine };
        public static readonly System.Func<int, MyLunch> From = FromCodeCore();
        public static readonly System.Func<string, MyLunch> FromName = FromNameCore();
        #endregion

        readonly int _code;
        readonly string _label;
        readonly string _displayName;

        MyLunch(int code, string label, string description)
        {
            _code = code;
            _label = label;
            _displayName = description;
        }

        public static implicit operator int(MyLunch value) => value._code;

        public static implicit operator string(MyLunch value) => value._label;

        public int Code => _code;
        public string Label => _label;
        public string DisplayName => _displayName;

        internal static System.Func<int, MyLunch> FromCodeCore() {
            Dictionary<int, MyLunch> d = new Dictionary<int, MyLunch>(){{ 0, All }, { 1, Mine }};
            return args => d[args];
        }
        internal static System.Func<string, MyLunch> FromNameCore() {
            Dictionary<string, MyLunch> d = new Dictionary<string, MyLunch>(){{ "all", All }, { "mine", Mine }};
            return args => d[args.ToLower()];
        }
    }
}
