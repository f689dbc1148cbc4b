/*
 * Checks the static rule sets in Rules against sample inputs. Each rule set returns a list of rule
 * and pass-flag pairs, and an input counts as valid only when every pair passed.
 */
using System.Linq;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.ViewModels;
using Xunit;

namespace Veltalix.Mobile.Tests
{
    /// <summary>
    /// The input rules that account creation, forgot username and card actions check before sending anything.
    /// </summary>
    public class RulesTests
    {
        /// <summary>
        /// One failed rule makes the input invalid, and an empty result list would count as
        /// passing.
        /// </summary>
        private static bool Passes(System.Collections.Generic.List<(ValidationRule Key, bool Value)> results) => results.All(r => r.Value);

        /// <summary>
        /// The first case expects surrounding spaces to be tolerated, and the eleven-digit case
        /// must fail.
        /// </summary>
        [Theory]
        [InlineData(" 510000421791 ", true)]
        [InlineData("500000351894", false)]
        [InlineData("50000035189", false)]
        [InlineData("000000009797", true)]
        public void CardSerialNumberNeedsTwelveDigitsEndingWithItsCheck(string csn, bool valid)
            => Assert.Equal(valid, Passes(Rules.CSN.IsValid(csn)));

        /// <summary>
        /// Both eleven-digit and nine-digit numbers can pass, and changing a single digit of a
        /// passing number makes it fail.
        /// </summary>
        [Theory]
        [InlineData("85031412401", true)]
        [InlineData("85031412402", false)]
        [InlineData("12345678958", false)]
        [InlineData("05020112392", true)]
        [InlineData("440000080", true)]
        [InlineData("450000080", false)]
        [InlineData("440000081", false)]
        public void NissOrPoliceNumberFollowsItsCheckDigits(string number, bool valid)
            => Assert.Equal(valid, Passes(Rules.NISSOrPoliceMatricule.IsValid(number)));

        [Theory]
        [InlineData("marie.dubois@example.com", true)]
        [InlineData("marie dubois@example.com", false)]
        public void MailMustBeAnAddress(string mail, bool valid)
            => Assert.Equal(valid, Passes(Rules.Mail.IsValid(mail)));

        [Fact]
        public void NewPasswordReportsEachMissingRule()
        {
            Assert.True(Passes(Rules.PasswordChange.IsValid("Veltalix2024")));

            // Only the keys of failed rules are kept, in the order the rule set returns them.
            var failed = Rules.PasswordChange.IsValid("abc").Where(r => !r.Value).Select(r => r.Key).ToList();

            // Assert.Equal compares the sequences element by element, so this also pins the order
            // of the rules.
            Assert.Equal(new[] { ValidationRule.PasswordLength, ValidationRule.PasswordNumber, ValidationRule.PasswordUpperCase }, failed);
        }
    }
}
