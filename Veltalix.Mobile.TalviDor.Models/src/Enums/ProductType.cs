using System.CodeDom.Compiler;
using System.Collections.Generic;

namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    /// <summary>
    /// ATTENTION: Ce fichier est généré automatiquement lors du processus de build!
    /// Modifications seront écrasées pendant la compilation!
    /// </summary>
    [GeneratedCode("Veltalix.Mobile.TalviDor", "10-04-2020")]
    public sealed class ProductType: IValue
    {
        #region ENUM
        public static readonly ProductType All = new ProductType(0, nameof(All), "All");
        public static readonly ProductType CardRestaurant = new ProductType(1, nameof(CardRestaurant), "Carte Restaurant");

        public static IEnumerable<ProductType> ToList() => new[] { All, CardRestaurant };
        public static readonly System.Func<int, ProductType> From = FromCodeCore();
        public static readonly System.Func<string, ProductType> FromName = FromNameCore();
        #endregion

        readonly int _code;
        readonly string _label;
        readonly string _displayName;

        ProductType(int code, string label, string description)
        {
            _code = code;
            _label = label;
            _displayName = description;
        }

        public static implicit operator int(ProductType value) => value._code;

        public static implicit operator string(ProductType value) => value._label;

        public int Code => _code;
        public string Label => _label;
        public string DisplayName => _displayName;

        internal static System.Func<int, ProductType> FromCodeCore() {
            Dictionary<int, ProductType> d = new Dictionary<int, ProductType>(){{ 0, All }, { 1, CardRestaurant }};
            return args => d[args];
        }
        internal static System.Func<string, ProductType> FromNameCore() {
            Dictionary<string, ProductType> d = new Dictionary<string, ProductType>(){{ "all", All }, { "cardrestaurant", CardRestaurant }};
            return args => d[args.ToLower()];
        }
    }
}
