using System.CodeDom.Compiler;
using System.Collections.Generic;

namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    /// <summary>
    /// ATTENTION: Ce fichier est généré automatiquement lors du processus de build!
    /// Modifications seront écrasées pendant la compilation!
    /// </summary>
    [GeneratedCode("Veltalix.Mobile.TalviDor", "10-04-2020")]
    public sealed class ColorTint: IValue
    {
        #region ENUM
        public static readonly ColorTint Full = new ColorTint(100, nameof(Full), "100");
        public static readonly ColorTint SemiFull = new ColorTint(80, nameof(SemiFull), "80");
        public static readonly ColorTint Medium = new ColorTint(60, nameof(Medium), "60");
        public static readonly ColorTint Light = new ColorTint(40, nameof(Light), "40");
        public static readonly ColorTint UltraLight = new ColorTint(20, nameof(UltraLight), "20");
        public static readonly ColorTint Main = new ColorTint(120, nameof(Main), "120");

        public static IEnumerable<ColorTint> ToList() => new[] { Full, SemiFull, Medium, Light, UltraLight, Main };
        public static readonly System.Func<int, ColorTint> From = FromCodeCore();
        public static readonly System.Func<string, ColorTint> FromName = FromNameCore();
        #endregion

        readonly int _code;
        readonly string _label;
        readonly string _displayName;

        ColorTint(int code, string label, string description)
        {
            _code = code;
            _label = label;
            _displayName = description;
        }

        public static implicit operator int(ColorTint value) => value._code;

        public static implicit operator string(ColorTint value) => value._label;

        public int Code => _code;
        public string Label => _label;
        public string DisplayName => _displayName;

        internal static System.Func<int, ColorTint> FromCodeCore() {
            Dictionary<int, ColorTint> d = new Dictionary<int, ColorTint>(){{ 100, Full }, { 80, SemiFull }, { 60, Medium }, { 40, Light }, { 20, UltraLight }, { 120, Main }};
            return args => d[args];
        }
        internal static System.Func<string, ColorTint> FromNameCore() {
            Dictionary<string, ColorTint> d = new Dictionary<string, ColorTint>(){{ "full", Full }, { "semifull", SemiFull }, { "medium", Medium }, { "light", Light }, { "ultralight", UltraLight }, { "main", Main }};
            return args => d[args.ToLower()];
        }
    }
}
