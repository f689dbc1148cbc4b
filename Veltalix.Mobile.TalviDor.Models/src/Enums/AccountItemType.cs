using System.CodeDom.Compiler;
using System.Collections.Generic;

namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    /// <summary>
    /// Represents a list of constants which is used to link an account item to its corresponding section.
    /// </summary>
    /// <remarks>
    /// ATTENTION: Ce fichier est généré automatiquement lors du processus de build!
    /// Modifications seront écrasées pendant la compilation!
    /// </remarks>
    [GeneratedCode("Veltalix.Mobile.TalviDor", "10-04-2020")]
    public sealed class AccountItemType: IValue
    {
        #region ENUM
        public static readonly AccountItemType Informations = new AccountItemType(0, nameof(Informations), "Informations");
        public static readonly AccountItemType Solutions = new AccountItemType(1, nameof(Solutions), "Solutions");
        public static readonly AccountItemType Preferences = new AccountItemType(2, nameof(Preferences), "Préférences");
        public static readonly AccountItemType ConditionsAndRules = new AccountItemType(3, nameof(ConditionsAndRules), "Conditions et règlements");

        public static IEnumerable<AccountItemType> ToList() => new[] { Informations, Solutions, Preferences, ConditionsAndRules };
        public static readonly System.Func<int, AccountItemType> From = FromCodeCore();
        public static readonly System.Func<string, AccountItemType> FromName = FromNameCore();
        #endregion

        readonly int _code;
        readonly string _label;
        readonly string _displayName;

        AccountItemType(int code, string label, string description)
        {
            _code = code;
            _label = label;
            _displayName = description;
        }

        public static implicit operator int(AccountItemType value) => value._code;

        public static implicit operator string(AccountItemType value) => value._label;

        public int Code => _code;
        public string Label => _label;
        public string DisplayName => _displayName;

        internal static System.Func<int, AccountItemType> FromCodeCore() {
            Dictionary<int, AccountItemType> d = new Dictionary<int, AccountItemType>(){{ 0, Informations }, { 1, Solutions }, { 2, Preferences }, { 3, ConditionsAndRules }};
            return args => d[args];
        }
        internal static System.Func<string, AccountItemType> FromNameCore() {
            Dictionary<string, AccountItemType> d = new Dictionary<string, AccountItemType>(){{ "informations", Informations }, { "solutions", Solutions }, { "preferences", Preferences }, { "conditionsandrules", ConditionsAndRules }};
            return args => d[args.ToLower()];
        }
    }
}
