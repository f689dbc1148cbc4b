/*
 * Checks the text of form fields: the predicates at the top test a single string, and each nested
 * static class wraps them into two delegates that are built once, when that class is first
 * initialized. IsValid runs every rule in its captured dictionary against the input and returns
 * one (rule key, passed) pair per rule, so a caller can flag each failed rule separately.
 * CanValidate is a gate that is true only when every test in its list passes; in most classes that
 * list holds only a non-blank test. The CSN, NISS and police matricule formats combine a
 * digit-count regex with a modulo-97 check value.
 */
using Veltalix.Mobile.Framework.Core;
using Veltalix.Mobile.TalviDor.Models.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Veltalix.Mobile.TalviDor.ViewModels
{
    /// <summary>
    /// Form validation rules.
    /// </summary>
    public static class Rules
    {
        #region IsValid static methodes

        /// <summary>
        /// Returns true only when the text parses exactly as a four-digit year, a two-digit month
        /// and a two-digit day joined by hyphens, in the invariant culture. Extra spaces, other
        /// separators or a day that does not exist in its month all give false.
        /// </summary>
        internal static bool IsValidDateCore(string value, DateTime maxValue)
        {
            // Blank or null input is rejected here, so ParseExact never receives null.
            if (string.IsNullOrWhiteSpace(value))
                return false;
            try
            {
                // ParseExact throws FormatException when the text does not fit the pattern, and
                // the catch turns that into false. The parsed value is discarded because only
                // success matters.
                DateTime.ParseExact(value, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception e) { Console.WriteLine(e); return false; }

        }

        /// <summary>
        /// Accepts exactly ten ASCII digits. The value is not trimmed, so leading or trailing
        /// spaces fail. The all-zero string matches the pattern but is rejected by the comparison
        /// below.
        /// </summary>
        internal static bool IsValidCardCore(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return false;
            var test = string.IsNullOrWhiteSpace(value) ? false : Regex.IsMatch(value, "^([0-9]{10})$", RegexOptions.IgnoreCase);
            return test && value != "0000000000";
        }

        /// <summary>
        /// Validates a twelve-digit number whose last two digits are a modulo-97 check on the first
        /// ten. The input is trimmed first, so surrounding spaces are tolerated here, unlike in the
        /// card and PAN checks.
        /// </summary>
        internal static bool IsValidCsnCore(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return false;
            var number = value.Trim();
            // The regex requires exactly twelve digits before any Substring call, so the two
            // slices below have lengths 10 and 2.
            var csnRegex = new Regex(@"^\d{12}$");
            var csnMatch = csnRegex.Match(number);
            if (!csnMatch.Success)
            {
                return false;
            }
            var leftPart = Convert.ToInt64(number.Substring(0, number.Length - 2));
            var checkPart = Convert.ToInt64(number.Substring(number.Length - 2));

            // The expected check is 97 minus the remainder of the first ten digits divided by 97.
            // Example: 1234567890 mod 97 is 2, so the check must be 95 and 123456789095 passes.
            // When the remainder is 0, as for body 0000000097, the expected check is 97.
            var expectedCheck = 97 - (leftPart % 97);
            if (expectedCheck == 0)
            {
                expectedCheck = 97;
            }

            if (expectedCheck == checkPart)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Accepts four ASCII digits, untrimmed, except 0000. The blank test comes first, so
        /// Regex.IsMatch never receives null.
        /// </summary>
        internal static bool IsValidPanCore(string value)
        {
            return string.IsNullOrWhiteSpace(value) ? false : Regex.IsMatch(value, "^([0-9]{4})$", RegexOptions.IgnoreCase) && value != "0000";
        }

        /// <summary>
        /// Validates an eleven-digit number in two stages. First, the first nine digits are checked
        /// against the last two with a modulo-97 rule. Then the first six digits are tested as a
        /// yyMMdd date, with a month adjustment applied before the number is rejected.
        /// </summary>
        internal static bool IsValidNissCore(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return false;
            var number = value.Trim();
            var nissRegex = new Regex(@"^\d{11}$");
            var nissMatch = nissRegex.Match(number);
            if (!nissMatch.Success)
            {
                return false;
            }
            // The first nine digits form the checked body. The last two digits are the check
            // value; it is at most 99, so Int16 holds it.
            var leftPart = Convert.ToInt64(number.Substring(0, 9));
            var checkPart = Convert.ToInt16(number.Substring(9, 2));

            // Two check formulas are accepted: 97 minus the body mod 97, or the same after adding
            // 2000000000 to the body (% binds before the subtraction). Example: body 850101001
            // leaves 82, so check 15 passes. 2000000000 leaves 68 and (68 + 82) mod 97 is 53, so
            // check 44 also passes.
            if ((97 - (leftPart % 97) != checkPart) && (97 - (2000000000 + leftPart) % 97 != checkPart))
            {
                return false;
            }

            //check date
            var birthDate = number.Substring(0, 6);
            // When the first six digits already form a valid date, no month adjustment is tried
            // and the number is accepted.
            if (!IsDate(birthDate))
            {
                var encodedMonth = Convert.ToInt32(birthDate.Substring(2, 2));
                var dayPart = Convert.ToInt32(birthDate.Substring(4, 2));

                // Month values of 40 or more have 40 subtracted, and values from 20 to 39 have 20
                // subtracted. For example, 41 becomes 1 and 22 becomes 2, while 12 stays 12.
                var monthPart = encodedMonth >= 40 ? encodedMonth - 40 : encodedMonth >= 20 ? encodedMonth - 20 : encodedMonth;
                // Rejection needs all three conditions: the adjusted digits still fail as a date,
                // and neither the adjusted month nor the day is zero. So a month or day of 00 is
                // accepted without a date check. For example, 853201 becomes month 12, a valid
                // date, and is accepted, while 851301 keeps month 13 and is rejected.
                if (!IsDate(birthDate.Substring(0, 2) + monthPart.ToString().PadLeft(2, '0') + birthDate.Substring(4, 2)) && monthPart != 0 && dayPart != 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Accepts nine characters: a 4, then a 4 or a 6, then seven digits. The last two digits
        /// must equal the remainder of the first seven digits divided by 97. Unlike the CSN and
        /// NISS checks, this compares the remainder itself, not 97 minus it.
        /// </summary>
        internal static bool IsValidPoliceMatriculeCore(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return false;
            var number = value.Trim();
            var matriculeRegex = new Regex(@"^4(4|6)\d{7}$");
            var matriculeMatch = matriculeRegex.Match(number);
            if (!matriculeMatch.Success)
            {
                return false;
            }
            // Example: 440000080 has body 4400000, which leaves 80 after division by 97, so it
            // passes. Remainders run from 0 to 96, so a check of 97, 98 or 99 never passes.
            var leftPart = Convert.ToInt64(number.Substring(0, 7));
            var checkPart = Convert.ToInt16(number.Substring(7, 2));

            if ((leftPart % 97) != checkPart)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Used only by the NISS check. It tests six digits as a two-digit year, month and day in
        /// the invariant culture. Parse failures are caught, written to the console and returned as
        /// false.
        /// </summary>
        private static bool IsDate(string date)
        {
            try
            {
                // The invariant calendar maps the two-digit year to a full year, and that full
                // year decides whether day 29 of month 02 exists for a given yy.
                DateTime.ParseExact(date, "yyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception e) { Console.WriteLine(e); return false; }
        }

        /// <summary>
        /// Accepts six ASCII digits, untrimmed, except 000000. This is the predicate behind the
        /// CodeActivation rules below.
        /// </summary>
        internal static bool IsValidCodeActivation(string value)
        {
            return string.IsNullOrWhiteSpace(value) ? false : Regex.IsMatch(value, "^([0-9]{6})$", RegexOptions.IgnoreCase) && value != "000000";
        }

        /// <summary>
        /// Accepts one address or several joined by semicolons. Each address needs a local part of
        /// allowed symbols split by single dots, an @, domain labels of letters, digits or hyphens,
        /// and a final label of at least two letters. IgnoreCase lets upper-case letters through
        /// the lower-case classes. Any space, including one after a semicolon, and a trailing
        /// semicolon make the whole value fail.
        /// </summary>
        private static bool IsValidEmailCore(string value)
        {
            return string.IsNullOrWhiteSpace(value) ? false : Regex.IsMatch(value, @"^([a-z0-9,!#\$%&'\*\+/=\?\^_`\{\|}~-]+(\.[a-z0-9,!#\$%&'\*\+/=\?\^_`\{\|}~-]+)*@[a-z0-9-]+(\.[a-z0-9-]+)*\.([a-z]{2,})){1}(;[a-z0-9,!#\$%&'\*\+/=\?\^_`\{\|}~-]+(\.[a-z0-9,!#\$%&'\*\+/=\?\^_`\{\|}~-]+)*@[a-z0-9-]+(\.[a-z0-9-]+)*\.([a-z]{2,}))*$", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Spaces are stripped before the length is counted, but the prefix tests read the original
        /// value, so a value that starts with a space matches none of the prefix cases. Each With
        /// pairs a test with its result: a leading + needs 12 characters, a leading 3 needs 11 and
        /// a leading 0 needs 10. Else yields false.
        /// </summary>
        internal static bool IsPhoneLengthCorrectCore(string value)
        {
            return string.IsNullOrWhiteSpace(value) ? false : value.Replace(" ", "").Match()
                .With(x => string.IsNullOrWhiteSpace(x), x => false)
                .With(x => value.StartsWith("+", StringComparison.CurrentCulture), x => x.Length == 12)
                .With(x => value.StartsWith("3", StringComparison.CurrentCulture), x => x.Length == 11)
                .With(x => value.StartsWith("0", StringComparison.CurrentCulture), x => x.Length == 10)
                .Else(x => false)
                .Do();
        }

        #endregion IsValid static methodes

        /// <summary>
        /// Mail validation rules.
        /// </summary>
        public static class Mail
        {
            /// <summary>
            ///  Validation rules. Respectfully, check the form below: <br></br>
            /// 
            ///        | Rule |      |
            ///        | ---- | ---- |
            ///        | 1    |MailRule|
            /// </summary>
            public static readonly Func<string, List<(ValidationRule Key, bool Value)>> IsValid = IsValidCore();

            /// <summary>
            /// Builds the IsValid delegate once. The lambda captures the dictionary, so every call
            /// evaluates each rule against the new value and returns a fresh list of (key, result)
            /// pairs.
            /// </summary>
            private static Func<string, List<(ValidationRule Key, bool Value)>> IsValidCore()
            {
                var items = new Dictionary<ValidationRule, Func<string, bool>> {
                    { ValidationRule.Mail, IsValidEmailCore }
                };
                return (value => items
                    .Select(x => (x.Key, x.Value(value)))
                    .ToList());
            }

            /// <summary>
            /// 1. Mail must be non-null and contain '@'.
            /// </summary>
            public static Func<string, bool> CanValidate = CanValidateCore();

            /// <summary>
            /// CanValidate is true only when every test passes. All stops at the first false, so
            /// the blank test runs first and keeps Contains from being called on null.
            /// </summary>
            private static Func<string, bool> CanValidateCore()
            {
                var items = new List<Func<string, bool>> {
                    x => !string.IsNullOrWhiteSpace(x),
                    x => x.Contains("@")
                };
                return (args => items.All(x => x(args)));
            }
        }

        /// <summary>
        /// Password login rules.
        /// </summary>
        public static class PasswordLogin
        {
            /// <summary>
            ///  Validation rules. Respectfully, check the form below: <br></br>
            /// 
            ///        | Rule |      |
            ///        | ---- | ---- |
            ///        | 1    |PasswordLoginRule.1|
            /// </summary>
            public static readonly Func<string, List<(ValidationRule Key, bool Value)>> IsValid = IsValidCore();

            /// <summary>
            /// This rule uses IsNullOrEmpty, so a password of only spaces passes it. CanValidate
            /// below uses IsNullOrWhiteSpace and returns false for that same password.
            /// </summary>
            private static Func<string, List<(ValidationRule Key, bool Value)>> IsValidCore()
            {
                var items = new Dictionary<ValidationRule, Func<string, bool>> {
                    { ValidationRule.PasswordNotEmpty, x => !string.IsNullOrEmpty(x) }
                };
                return (value => items
                    .Select(x => (x.Key, x.Value(value)))
                    .ToList());
            }

            /// <summary>
            /// 1. Password must be non-null.
            /// </summary>
            public static Func<string, bool> CanValidate = CanExecuteCore();

            /// <summary>
            /// Builds the CanValidate gate from a single non-blank test.
            /// </summary>
            private static Func<string, bool> CanExecuteCore()
            {
                var items = new List<Func<string, bool>> {
                    x => !string.IsNullOrWhiteSpace(x)
                };
                return (args => items.All(x => x(args)));
            }
        }

        /// <summary>
        /// Rules for choosing a new password, stricter than PasswordLogin, which checks only that a
        /// password is present.
        /// </summary>
        public static class PasswordChange
        {
            /// <summary>
            ///  Validation rules. Respectfully, check the form below: <br></br>
            /// 
            ///        | Rule |      |
            ///        | ---- | ---- |
            ///        | 1    |PasswordChangeRule.1|
            ///        | 2    |PasswordChangeRule.2|
            ///        | 3    |PasswordChangeRule.3|
            ///        | 4    |PasswordChangeRule.4|
            /// </summary>
            public static readonly Func<string, List<(ValidationRule Key, bool Value)>> IsValid = IsValidCore();

            private static Func<string, List<(ValidationRule Key, bool Value)>> IsValidCore()
            {
                // Returns five pairs, so a form can flag each unmet requirement separately.
                // x?.Length is null for a null password, and null >= 8 is false, so null fails
                // without throwing. The ?? string.Empty keeps null away from Regex.IsMatch, which
                // throws on null. The regexes are unanchored ASCII classes, so one matching
                // character anywhere is enough. Example: Abcdefg1 passes all five rules, while
                // abcdefgh fails the number and upper-case rules.
                var items = new Dictionary<ValidationRule, Func<string,bool>> {
                    { ValidationRule.PasswordNotEmpty, x => !string.IsNullOrWhiteSpace(x) },
                    { ValidationRule.PasswordLength, x => x?.Length >= 8 },
                    { ValidationRule.PasswordNumber, x => Regex.IsMatch(x??string.Empty, "([0-9]{1,})") },
                    { ValidationRule.PasswordUpperCase, x => Regex.IsMatch(x ?? string.Empty, "([A-Z]{1,})") },
                    { ValidationRule.PasswordLowerCase, x => Regex.IsMatch(x ?? string.Empty, "([a-z]{1,})") }
                };
                return (value => items
                        .Select(x => (x.Key, x.Value(value)))
                        .ToList());
            }

            /// <summary>
            /// 1. Password must be non-null.
            /// </summary>

            public static Func<string, bool> CanValidate = CanValidateCore();

            /// <summary>
            /// The gate checks only that the value is not blank; length and character rules are
            /// reported through IsValid, not here.
            /// </summary>
            private static Func<string, bool> CanValidateCore()
            {
                var items = new List<Func<string, bool>> {
                    x => !string.IsNullOrWhiteSpace(x)
                };
                return (args => items.All(x => x(args)));
            }
        }

        /// <summary>
        /// Phone number validation rules.
        /// </summary>
        public static class Phone
        {
            /// <summary>
            ///  Validation rules. Respectfully, check the form below: <br></br>
            /// 
            ///        | Rule |      |
            ///        | ---- | ---- |
            ///        | 1    |PhoneRule.1|
            ///        | 2    |PhoneRule.2|
            /// </summary>
            public static readonly Func<string, List<(ValidationRule Key, bool Value)>> IsValid = IsValidCore();

            private static Func<string, List<(ValidationRule Key, bool Value)>> IsValidCore()
            {
                // The PhoneNumber regex is not anchored, so it passes when a matching run appears
                // anywhere in the text. That run is an optional + with 33, or a 0, then optional
                // whitespace, a 6 or 7, and four two-digit groups, each optionally preceded by
                // whitespace. The length rule counts the whole value after spaces are removed, so
                // the two results can differ for the same input.
                var items = new Dictionary<ValidationRule, Func<string, bool>> {
                    { ValidationRule.PhoneNumber, x => Regex.IsMatch(x ?? string.Empty, @"(?:(?:\+|)33|0)\s*[6-7](?:[\s]*\d{2}){4}") },
                    { ValidationRule.PhoneLength, IsPhoneLengthCorrectCore }
                };
                return (value => items
                    .Select(x => (x.Key, x.Value(value)))
                    .ToList());
            }

            /// <summary>
            /// 1. Non-null phone.
            /// </summary>
            public static Func<string, bool> CanValidate = CanValidateCore();
            /// <summary>
            /// The gate checks only that the value is not blank, so a non-blank value can still get
            /// both phone rules reported false.
            /// </summary>
            private static Func<string, bool> CanValidateCore()
            {
                var items = new List<Func<string, bool>> {
                    x => !string.IsNullOrWhiteSpace(x)
                };
                return (args => items.All(x => x(args)));
            }
        }

        /// <summary>
        /// Carte validation rules.
        /// </summary>
        public static class Card
        {
            /// <summary>
            ///  Validation rules. Respectfully, check the form below: <br></br>
            /// 
            ///        | Rule |      |
            ///        | ---- | ---- |
            ///        | 1    |CardRule.1|
            /// </summary>
            public static readonly Func<string, List<(ValidationRule Key, bool Value)>> IsValid = IsValidCore();

            private static Func<string, List<(ValidationRule Key, bool Value)>> IsValidCore()
            {
                // Single rule, keyed ValidationRule.Card, whose value comes from the untrimmed
                // ten-digit, non-zero test.
                var items = new Dictionary<ValidationRule, Func<string, bool>> {
                    { ValidationRule.Card,IsValidCardCore }
                };
                return (value => items
                    .Select(x => (x.Key, x.Value(value)))
                    .ToList());
            }

            /// <summary>
            /// 1. Non-null carte.
            /// </summary>
            public static Func<string, bool> CanValidate = CanValidateCore();
            private static Func<string, bool> CanValidateCore()
            {
                // Passing this gate does not imply a valid card, because digits and length are
                // checked only in IsValid.
                var items = new List<Func<string, bool>> {
                    x => !string.IsNullOrWhiteSpace(x)
                };
                return (args => items.All(x => x(args)));
            }
        }

        /// <summary>
        /// Carte validation rules.
        /// </summary>
        public static class CSN
        {
            /// <summary>
            ///  Validation rules. Respectfully, check the form below: <br></br>
            /// 
            ///        | Rule |      |
            ///        | ---- | ---- |
            ///        | 1    |CSNRule.1|
            /// </summary>
            public static readonly Func<string, List<(ValidationRule Key, bool Value)>> IsValid = IsValidCore();

            private static Func<string, List<(ValidationRule Key, bool Value)>> IsValidCore()
            {
                // Reports the twelve-digit modulo-97 result under ValidationRule.Card, the same
                // key the Card class uses.
                var items = new Dictionary<ValidationRule, Func<string, bool>> {
                    { ValidationRule.Card,IsValidCsnCore }
                };
                return (value => items
                    .Select(x => (x.Key, x.Value(value)))
                    .ToList());
            }

            /// <summary>
            /// 1. Non-null carte.
            /// </summary>
            public static Func<string, bool> CanValidate = CanValidateCore();
            private static Func<string, bool> CanValidateCore()
            {
                // Only non-blank here; the trim and the check-value arithmetic happen inside
                // IsValidCsnCore.
                var items = new List<Func<string, bool>> {
                    x => !string.IsNullOrWhiteSpace(x)
                };
                return (args => items.All(x => x(args)));
            }
        }

        /// <summary>
        /// Niss validation rules.
        /// </summary>
        public static class NISS
        {
            /// <summary>
            ///  Validation rules. Respectfully, check the form below: <br></br>
            /// 
            ///        | Rule |      |
            ///        | ---- | ---- |
            ///        | 1    |CardRule.1|
            /// </summary>
            public static readonly Func<string, List<(ValidationRule Key, bool Value)>> IsValid = IsValidCore();

            private static Func<string, List<(ValidationRule Key, bool Value)>> IsValidCore()
            {
                // Single rule keyed ValidationRule.NISS. The checksum and the birth-date checks
                // both happen inside IsValidNissCore.
                var items = new Dictionary<ValidationRule, Func<string, bool>> {
                    { ValidationRule.NISS,IsValidNissCore }
                };
                return (value => items
                    .Select(x => (x.Key, x.Value(value)))
                    .ToList());
            }

            /// <summary>
            /// 1. Non-null niss.
            /// </summary>
            public static Func<string, bool> CanValidate = CanValidateCore();
            private static Func<string, bool> CanValidateCore()
            {
                // Input with letters passes this gate and is then rejected by the eleven-digit
                // regex in IsValidNissCore.
                var items = new List<Func<string, bool>> {
                    x => !string.IsNullOrWhiteSpace(x)
                };
                return (args => items.All(x => x(args)));
            }
        }

        /// <summary>
        /// PoliceMatricule validation rules.
        /// </summary>
        public static class PoliceMatricule
        {
            /// <summary>
            ///  Validation rules. Respectfully, check the form below: <br></br>
            /// 
            ///        | Rule |      |
            ///        | ---- | ---- |
            ///        | 1    |CardRule.1|
            /// </summary>
            public static readonly Func<string, List<(ValidationRule Key, bool Value)>> IsValid = IsValidCore();

            private static Func<string, List<(ValidationRule Key, bool Value)>> IsValidCore()
            {
                // Single rule wrapping IsValidPoliceMatriculeCore, which trims the value, then
                // tests the nine-character pattern and the mod-97 remainder.
                var items = new Dictionary<ValidationRule, Func<string, bool>> {
                    { ValidationRule.PoliceMatricule,IsValidPoliceMatriculeCore }
                };
                return (value => items
                    .Select(x => (x.Key, x.Value(value)))
                    .ToList());
            }

            /// <summary>
            /// 1. Non-null police matricule.
            /// </summary>
            public static Func<string, bool> CanValidate = CanValidateCore();
            private static Func<string, bool> CanValidateCore()
            {
                var items = new List<Func<string, bool>> {
                    x => !string.IsNullOrWhiteSpace(x)
                };
                return (args => items.All(x => x(args)));
            }
        }

        /// <summary>
        /// Niss/Police Matricule number rules.
        /// </summary>
        public static class NISSOrPoliceMatricule
        {
            /// <summary>
            ///  Validation rules. Respectfully, check the form below: <br></br>
            /// 
            ///        | Rule |      |
            ///        | ---- | ---- |
            ///        | 1    |CardRule.1|
            /// </summary>
            public static Func<string, List<(ValidationRule Key, bool Value)>> IsValidCore()
            {
                // Accepts either format. NISS needs eleven digits and the matricule nine
                // characters, so at most one of the two can pass for a given value. || skips the
                // matricule check once NISS succeeds.
                var items = new Dictionary<ValidationRule, Func<string, bool>> {
                    { ValidationRule.NISSOrPoliceMatricule,args => IsValidNissCore(args) || IsValidPoliceMatriculeCore(args) }
                };
                return (value => items
                    .Select(x => (x.Key, x.Value(value)))
                    .ToList());
            }
            /// <summary>
            /// 1. Non-null niss or police matricule.
            /// </summary>
            public static readonly Func<string, List<(ValidationRule Key, bool Value)>> IsValid = IsValidCore();
            /// <summary>
            /// CanValidate is readonly here, unlike the CanValidate fields of the other classes.
            /// Each initializer calls a method that touches no static field, so their textual order
            /// does not matter.
            /// </summary>
            public static readonly Func<string, bool> CanValidate = CanValidateCore();

            private static Func<string, bool> CanValidateCore()
            {
                var items = new List<Func<string, bool>> {
                    x => !string.IsNullOrWhiteSpace(x)
                };
                return (args => items.All(x => x(args)));
            }
        }

        /// <summary>
        /// Pan validation rules.
        /// </summary>
        public static class PAN
        {
            /// <summary>
            ///  Validation rules. Respectfully, check the form below: <br></br>
            /// 
            ///        | Rule |      |
            ///        | ---- | ---- |
            ///        | 1    |CardRule.1|
            /// </summary>
            public static readonly Func<string, List<(ValidationRule Key, bool Value)>> IsValid = IsValidCore();

            private static Func<string, List<(ValidationRule Key, bool Value)>> IsValidCore()
            {
                // Single rule keyed ValidationRule.PAN, over the four-digit, non-zero, untrimmed
                // test.
                var items = new Dictionary<ValidationRule, Func<string, bool>> {
                    { ValidationRule.PAN,IsValidPanCore }
                };
                return (value => items
                    .Select(x => (x.Key, x.Value(value)))
                    .ToList());
            }

            /// <summary>
            /// 1. Non-null pan.
            /// </summary>
            public static Func<string, bool> CanValidate = CanValidateCore();
            private static Func<string, bool> CanValidateCore()
            {
                var items = new List<Func<string, bool>> {
                    x => !string.IsNullOrWhiteSpace(x)
                };
                return (args => items.All(x => x(args)));
            }
        }

        /// <summary>
        /// Rules for a date field typed as year, month and day joined by hyphens.
        /// </summary>
        public static class Date
        {
            /// <summary>
            ///  Validation rules. Respectfully, check the form below: <br></br>
            /// 
            ///        | Rule |      |
            ///        | ---- | ---- |
            ///        | 1    |DateRule.1|
            /// </summary>
            public static readonly Func<string, List<(ValidationRule Key, bool Value)>> IsValid = IsValidCore();

            private static Func<string, List<(ValidationRule Key, bool Value)>> IsValidCore()
            {
                // The dictionary holds two-argument predicates, so the lambda supplies
                // DateTime.Now on each call rather than once when the class initializes.
                var items = new Dictionary<ValidationRule, Func<string, DateTime, bool>> {
                    { ValidationRule.Date, IsValidDateCore }
                };
                return (value => items
                    .Select(x => (x.Key, x.Value(value,DateTime.Now)))
                    .ToList());
            }

            /// <summary>
            /// 1. Non-null date.
            /// </summary>
            public static Func<string, bool> CanValidate = CanValidateCore();
            private static Func<string, bool> CanValidateCore()
            {
                // The gate checks only that the value is not blank; format errors surface only
                // through IsValid.
                var items = new List<Func<string, bool>> {
                    x => !string.IsNullOrWhiteSpace(x)
                };
                return (args => items.All(x => x(args)));
            }
        }

        /// <summary>
        /// Activation code validation rules.
        /// </summary>
        public static class CodeActivation
        {
            /// <summary>
            ///  Validation rules. Respectfully, check the form below: <br></br>
            /// 
            ///        | Rule |      |
            ///        | ---- | ---- |
            ///        | 1    |CodeActivationRule.1|
            /// </summary>
            public static readonly Func<string, List<(ValidationRule Key, bool Value)>> IsValid = IsValidCore();

            private static Func<string, List<(ValidationRule Key, bool Value)>> IsValidCore()
            {
                // Six-digit test with no trimming, so a code entered with spaces or surrounding
                // whitespace fails.
                var items = new Dictionary<ValidationRule, Func<string, bool>> {
                    { ValidationRule.CodeActivation, IsValidCodeActivation }
                };
                return (value => items
                    .Select(x => (x.Key, x.Value(value)))
                    .ToList());
            }

            /// <summary>
            /// 1. Non-null code activation.
            /// </summary>
            public static Func<string, bool> CanValidate = CanValidateCore();
            private static Func<string, bool> CanValidateCore()
            {
                var items = new List<Func<string, bool>> {
                    x => !string.IsNullOrWhiteSpace(x)
                };
                return (args => items.All(x => x(args)));
            }
        }

        /// <summary>
        /// Lunch name validation rules.
        /// </summary>
        public static class LunchName
        {
            /// <summary>
            ///  Validation rules. Respectfully, check the form below: <br></br>
            /// 
            ///        | Rule |      |
            ///        | ---- | ---- |
            ///        | 1    |LunchNameRule.1|
            /// </summary>
            public static readonly Func<string, List<(ValidationRule Key, bool Value)>> IsValid = IsValidCore();

            private static Func<string, List<(ValidationRule Key, bool Value)>> IsValidCore()
            {
                // IsValid and CanValidate use the same non-blank test, so whenever CanValidate is
                // true, the single pair returned here is true.
                var items = new Dictionary<ValidationRule, Func<string, bool>> {
                    { ValidationRule.LunchNotEmpty, x => !string.IsNullOrWhiteSpace(x) }
                };
                return (value => items
                    .Select(x => (x.Key, x.Value(value)))
                    .ToList());
            }

            /// <summary>
            /// 1. Non-null lunch name.
            /// </summary>
            public static Func<string, bool> CanValidate = CanValidateCore();
            private static Func<string, bool> CanValidateCore()
            {
                var items = new List<Func<string, bool>> {
                    x => !string.IsNullOrWhiteSpace(x)
                };
                return (args => items.All(x => x(args)));
            }
        }

        /// <summary>
        /// Place name validation rules.
        /// </summary>
        public static class PlaceName
        {
            /// <summary>
            ///  Validation rules. Respectfully, check the form below: <br></br>
            /// 
            ///        | Rule |      |
            ///        | ---- | ---- |
            ///        | 1    |PlaceNameRule.1|
            /// </summary>
            public static readonly Func<string, List<(ValidationRule Key, bool Value)>> IsValid = IsValidCore();

            private static Func<string, List<(ValidationRule Key, bool Value)>> IsValidCore()
            {
                // Same non-blank pattern as LunchName, reported under the PlaceNotEmpty key.
                var items = new Dictionary<ValidationRule, Func<string, bool>> {
                    { ValidationRule.PlaceNotEmpty, x => !string.IsNullOrWhiteSpace(x) }
                };
                return (value => items
                    .Select(x => (x.Key, x.Value(value)))
                    .ToList());
            }

            /// <summary>
            /// 1. Non-null place name.
            /// </summary>
            public static Func<string, bool> CanValidate = CanValidateCore();
            private static Func<string, bool> CanValidateCore()
            {
                var items = new List<Func<string, bool>> {
                    x => !string.IsNullOrWhiteSpace(x)
                };
                return (args => items.All(x => x(args)));
            }
        }

        /// <summary>
        /// Rules for a first-name field; the only requirement is that it contains a non-whitespace
        /// character.
        /// </summary>
        public static class FirstName
        {
            /// <summary>
            ///  Validation rules. Respectfully, check the form below: <br></br>
            /// 
            ///        | Rule |      |
            ///        | ---- | ---- |
            ///        | 1    |FirstNameRule.1|
            /// </summary>
            public static readonly Func<string, List<(ValidationRule Key, bool Value)>> IsValid = IsValidCore();

            private static Func<string, List<(ValidationRule Key, bool Value)>> IsValidCore()
            {
                // A null value gives a false pair rather than an exception, because
                // IsNullOrWhiteSpace accepts null.
                var items = new Dictionary<ValidationRule, Func<string, bool>> {
                    { ValidationRule.FirstNameNotEmpty, x => !string.IsNullOrWhiteSpace(x) }
                };
                return (value => items
                    .Select(x => (x.Key, x.Value(value)))
                    .ToList());
            }

            /// <summary>
            /// 1. Non-null first name.
            /// </summary>
            public static Func<string, bool> CanValidate = CanValidateCore();
            private static Func<string, bool> CanValidateCore()
            {
                var items = new List<Func<string, bool>> {
                    x => !string.IsNullOrWhiteSpace(x)
                };
                return (args => items.All(x => x(args)));
            }
        }

        /// <summary>
        /// Rules for a last-name field, built the same way as FirstName.
        /// </summary>
        public static class LastName
        {
            /// <summary>
            ///  Validation rules. Respectfully, check the form below: <br></br>
            /// 
            ///        | Rule |      |
            ///        | ---- | ---- |
            ///        | 1    |LastName.1|
            /// </summary>
            public static readonly Func<string, List<(ValidationRule Key, bool Value)>> IsValid = IsValidCore();

            private static Func<string, List<(ValidationRule Key, bool Value)>> IsValidCore()
            {
                // Reported under LastNameNotEmpty; whitespace-only input yields false.
                var items = new Dictionary<ValidationRule, Func<string, bool>> {
                    { ValidationRule.LastNameNotEmpty, x => !string.IsNullOrWhiteSpace(x) }
                };
                return (value => items
                    .Select(x => (x.Key, x.Value(value)))
                    .ToList());
            }

            /// <summary>
            /// 1. Non-null last name.
            /// </summary>
            public static Func<string, bool> CanValidate = CanValidateCore();
            private static Func<string, bool> CanValidateCore()
            {
                // Matches the IsValid rule exactly, so this gate and the single IsValid pair
                // always agree for the same value.
                var items = new List<Func<string, bool>> {
                    x => !string.IsNullOrWhiteSpace(x)
                };
                return (args => items.All(x => x(args)));
            }
        }
    }
}
