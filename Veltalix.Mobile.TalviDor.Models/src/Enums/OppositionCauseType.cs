using System.CodeDom.Compiler;
using System.Collections.Generic;

namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    /// <summary>
    /// ATTENTION: Ce fichier est généré automatiquement lors du processus de build!
    /// Modifications seront écrasées pendant la compilation!
    /// </summary>
    [GeneratedCode("Veltalix.Mobile.TalviDor", "10-04-2020")]
    public sealed class OppositionCauseType: IValue
    {
        #region ENUM
        public static readonly OppositionCauseType CardStolen = new OppositionCauseType(0, nameof(CardStolen), "Carte volée");
        public static readonly OppositionCauseType CardLost = new OppositionCauseType(1, nameof(CardLost), "Carte perdue");
        public static readonly OppositionCauseType CardDamaged = new OppositionCauseType(2, nameof(CardDamaged), "Carte endommagée");

        public static IEnumerable<OppositionCauseType> ToList() => new[] { CardStolen, CardLost, CardDamaged };
        public static readonly System.Func<int, OppositionCauseType> From = FromCodeCore();
        public static readonly System.Func<string, OppositionCauseType> FromName = FromNameCore();
        #endregion

        readonly int _code;
        readonly string _label;
        readonly string _displayName;

        OppositionCauseType(int code, string label, string description)
        {
            _code = code;
            _label = label;
            _displayName = description;
        }

        public static implicit operator int(OppositionCauseType value) => value._code;

        public static implicit operator string(OppositionCauseType value) => value._label;

        public int Code => _code;
        public string Label => _label;
        public string DisplayName => _displayName;

        internal static System.Func<int, OppositionCauseType> FromCodeCore() {
            Dictionary<int, OppositionCauseType> d = new Dictionary<int, OppositionCauseType>(){{ 0, CardStolen }, { 1, CardLost }, { 2, CardDamaged }};
            return args => d[args];
        }
        internal static System.Func<string, OppositionCauseType> FromNameCore() {
            Dictionary<string, OppositionCauseType> d = new Dictionary<string, OppositionCauseType>(){{ "cardstolen", CardStolen }, { "cardlost", CardLost }, { "carddamaged", CardDamaged }};
            return args => d[args.ToLower()];
        }
    }
}
