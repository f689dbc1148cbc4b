using System.CodeDom.Compiler;
using System.Collections.Generic;

namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    /// <summary>
    /// ATTENTION: Ce fichier est généré automatiquement lors du processus de build!
    /// Modifications seront écrasées pendant la compilation!
    /// </summary>
    [GeneratedCode("Veltalix.Mobile.TalviDor", "10-04-2020")]
    public sealed class LunchDetailType: IValue
    {
        #region ENUM
        public static readonly LunchDetailType Default = new LunchDetailType(0, nameof(Default), "default");
        public static readonly LunchDetailType Participant = new LunchDetailType(1, nameof(Participant), "participant");
        public static readonly LunchDetailType Organizer = new LunchDetailType(2, nameof(Organizer), "organisateur");

        public static IEnumerable<LunchDetailType> ToList() => new[] { Default, Participant, Organizer };
        public static readonly System.Func<int, LunchDetailType> From = FromCodeCore();
        public static readonly System.Func<string, LunchDetailType> FromName = FromNameCore();
        #endregion

        readonly int _code;
        readonly string _label;
        readonly string _displayName;

        LunchDetailType(int code, string label, string description)
        {
            _code = code;
            _label = label;
            _displayName = description;
        }

        public static implicit operator int(LunchDetailType value) => value._code;

        public static implicit operator string(LunchDetailType value) => value._label;

        public int Code => _code;
        public string Label => _label;
        public string DisplayName => _displayName;

        internal static System.Func<int, LunchDetailType> FromCodeCore() {
            Dictionary<int, LunchDetailType> d = new Dictionary<int, LunchDetailType>(){{ 0, Default }, { 1, Participant }, { 2, Organizer }};
            return args => d[args];
        }
        internal static System.Func<string, LunchDetailType> FromNameCore() {
            Dictionary<string, LunchDetailType> d = new Dictionary<string, LunchDetailType>(){{ "default", Default }, { "participant", Participant }, { "organizer", Organizer }};
            return args => d[args.ToLower()];
        }
    }
}
