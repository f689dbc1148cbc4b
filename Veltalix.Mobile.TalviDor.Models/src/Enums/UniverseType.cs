using System.CodeDom.Compiler;
using System.Collections.Generic;

namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    /// <summary>
    /// ATTENTION: Ce fichier est généré automatiquement lors du processus de build!
    /// Modifications seront écrasées pendant la compilation!
    /// </summary>
    [GeneratedCode("Veltalix.Mobile.TalviDor", "10-04-2020")]
    public sealed class UniverseType: IValue
    {
        #region ENUM
        public static readonly UniverseType TicketRestaurant = new UniverseType(0, nameof(TicketRestaurant), "TRE");
        public static readonly UniverseType Ecocheque = new UniverseType(1, nameof(Ecocheque), "ECE");

        public static IEnumerable<UniverseType> ToList() => new[] { TicketRestaurant, Ecocheque };
        public static readonly System.Func<int, UniverseType> From = FromCodeCore();
        public static readonly System.Func<string, UniverseType> FromName = FromNameCore();
        #endregion

        readonly int _code;
        readonly string _label;
        readonly string _displayName;

        UniverseType(int code, string label, string description)
        {
            _code = code;
            _label = label;
            _displayName = description;
        }

        public static implicit operator int(UniverseType value) => value._code;

        public static implicit operator string(UniverseType value) => value._label;

        public int Code => _code;
        public string Label => _label;
        public string DisplayName => _displayName;

        internal static System.Func<int, UniverseType> FromCodeCore() {
            Dictionary<int, UniverseType> d = new Dictionary<int, UniverseType>(){{ 0, TicketRestaurant }, { 1, Ecocheque }};
            return args => d[args];
        }
        internal static System.Func<string, UniverseType> FromNameCore() {
            Dictionary<string, UniverseType> d = new Dictionary<string, UniverseType>(){{ "ticketrestaurant", TicketRestaurant }, { "ecocheque", Ecocheque }};
            return args => d[args.ToLower()];
        }
    }
}
