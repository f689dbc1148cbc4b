using System.CodeDom.Compiler;
using System.Collections.Generic;

namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    /// <summary>
    /// ATTENTION: Ce fichier est généré automatiquement lors du processus de build!
    /// Modifications seront écrasées pendant la compilation!
    /// </summary>
    [GeneratedCode("Veltalix.Mobile.TalviDor", "10-04-2020")]
    public sealed class ConditionAndRule: IValue
    {
        #region ENUM
        public static readonly ConditionAndRule cguApp = new ConditionAndRule(0, nameof(cguApp), "Conditions d'utilisation et mentions légales");
        public static readonly ConditionAndRule cguTr3C = new ConditionAndRule(1, nameof(cguTr3C), "CU Ticket Restaurant");
        public static readonly ConditionAndRule cguTr4C = new ConditionAndRule(2, nameof(cguTr4C), "CU Ticket Restaurant");
        public static readonly ConditionAndRule cguTrHy = new ConditionAndRule(3, nameof(cguTrHy), "CU Ticket Restaurant");
        public static readonly ConditionAndRule cguTkZC = new ConditionAndRule(4, nameof(cguTkZC), "CU Carte Kadéos");
        public static readonly ConditionAndRule cguTkU = new ConditionAndRule(5, nameof(cguTkU), "CU Carte Kadéos Universel");
        public static readonly ConditionAndRule rgpd = new ConditionAndRule(6, nameof(rgpd), "RGPD");

        public static IEnumerable<ConditionAndRule> ToList() => new[] { cguApp, cguTr3C, cguTr4C, cguTrHy, cguTkZC, cguTkU, rgpd };
        public static readonly System.Func<int, ConditionAndRule> From = FromCodeCore();
        public static readonly System.Func<string, ConditionAndRule> FromName = FromNameCore();
        #endregion

        readonly int _code;
        readonly string _label;
        readonly string _displayName;

        ConditionAndRule(int code, string label, string description)
        {
            _code = code;
            _label = label;
            _displayName = description;
        }

        public static implicit operator int(ConditionAndRule value) => value._code;

        public static implicit operator string(ConditionAndRule value) => value._label;

        public int Code => _code;
        public string Label => _label;
        public string DisplayName => _displayName;

        internal static System.Func<int, ConditionAndRule> FromCodeCore() {
            Dictionary<int, ConditionAndRule> d = new Dictionary<int, ConditionAndRule>(){{ 0, cguApp }, { 1, cguTr3C }, { 2, cguTr4C }, { 3, cguTrHy }, { 4, cguTkZC }, { 5, cguTkU }, { 6, rgpd }};
            return args => d[args];
        }
        internal static System.Func<string, ConditionAndRule> FromNameCore() {
            Dictionary<string, ConditionAndRule> d = new Dictionary<string, ConditionAndRule>(){{ "cguapp", cguApp }, { "cgutr3c", cguTr3C }, { "cgutr4c", cguTr4C }, { "cgutrhy", cguTrHy }, { "cgutkzc", cguTkZC }, { "cgutku", cguTkU }, { "rgpd", rgpd }};
            return args => d[args.ToLower()];
        }
    }
}
