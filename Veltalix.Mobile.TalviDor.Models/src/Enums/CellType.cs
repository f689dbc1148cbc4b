using System.CodeDom.Compiler;
using System.Collections.Generic;

namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    /// <summary>
    /// Represents the type of a cell among header, item and footer.
    /// </summary>
    /// <remarks>
    /// ATTENTION: Ce fichier est généré automatiquement lors du processus de build!
    /// Modifications seront écrasées pendant la compilation!
    /// </remarks>
    [GeneratedCode("Veltalix.Mobile.TalviDor", "10-04-2020")]
    public sealed class CellType: IValue
    {
        #region ENUM
        public static readonly CellType Header = new CellType(0, nameof(Header), "Header");
        public static readonly CellType Item = new CellType(1, nameof(Item), "Item");
        public static readonly CellType Footer = new CellType(2, nameof(Footer), "Footer");
        public static readonly CellType Section = new CellType(3, nameof(Section), "Section");
        public static readonly CellType NoResult = new CellType(4, nameof(NoResult), "NoResult");

        public static IEnumerable<CellType> ToList() => new[] { Header, Item, Footer, Section, NoResult };
        public static readonly System.Func<int, CellType> From = FromCodeCore();
        public static readonly System.Func<string, CellType> FromName = FromNameCore();
        #endregion

        readonly int _code;
        readonly string _label;
        readonly string _displayName;

        CellType(int code, string label, string description)
        {
            _code = code;
            _label = label;
            _displayName = description;
        }

        public static implicit operator int(CellType value) => value._code;

        public static implicit operator string(CellType value) => value._label;

        public int Code => _code;
        public string Label => _label;
        public string DisplayName => _displayName;

        internal static System.Func<int, CellType> FromCodeCore() {
            Dictionary<int, CellType> d = new Dictionary<int, CellType>(){{ 0, Header }, { 1, Item }, { 2, Footer }, { 3, Section }, { 4, NoResult }};
            return args => d[args];
        }
        internal static System.Func<string, CellType> FromNameCore() {
            Dictionary<string, CellType> d = new Dictionary<string, CellType>(){{ "header", Header }, { "item", Item }, { "footer", Footer }, { "section", Section }, { "noresult", NoResult }};
            return args => d[args.ToLower()];
        }
    }
}
