using System.CodeDom.Compiler;
using System.Collections.Generic;

namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    /// <summary>
    /// ATTENTION: Ce fichier est généré automatiquement lors du processus de build!
    /// Modifications seront écrasées pendant la compilation!
    /// </summary>
    [GeneratedCode("Veltalix.Mobile.TalviDor", "10-04-2020")]
    public sealed class PartnerViewType: IValue
    {
        #region ENUM
        public static readonly PartnerViewType List = new PartnerViewType(0, nameof(List), "list");
        public static readonly PartnerViewType Map = new PartnerViewType(1, nameof(Map), "map");
        public static readonly PartnerViewType Unlocalized = new PartnerViewType(2, nameof(Unlocalized), "unlocalized");

        public static IEnumerable<PartnerViewType> ToList() => new[] { List, Map, Unlocalized };
        public static readonly System.Func<int, PartnerViewType> From = FromCodeCore();
        public static readonly System.Func<string, PartnerViewType> FromName = FromNameCore();
        #endregion

        readonly int _code;
        readonly string _label;
        readonly string _displayName;

        PartnerViewType(int code, string label, string description)
        {
            _code = code;
            _label = label;
            _displayName = description;
        }

        public static implicit operator int(PartnerViewType value) => value._code;

        public static implicit operator string(PartnerViewType value) => value._label;

        public int Code => _code;
        public string Label => _label;
        public string DisplayName => _displayName;

        internal static System.Func<int, PartnerViewType> FromCodeCore() {
            Dictionary<int, PartnerViewType> d = new Dictionary<int, PartnerViewType>(){{ 0, List }, { 1, Map }, { 2, Unlocalized }};
            return args => d[args];
        }
        internal static System.Func<string, PartnerViewType> FromNameCore() {
            Dictionary<string, PartnerViewType> d = new Dictionary<string, PartnerViewType>(){{ "list", List }, { "map", Map }, { "unlocalized", Unlocalized }};
            return args => d[args.ToLower()];
        }
    }
}
