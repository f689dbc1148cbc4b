using System;
using System.Collections.Generic;
using System.Linq;
using Veltalix.Mobile.TalviDor.Models.Enums;

namespace Veltalix.Mobile.TalviDor.Models.Validation
{
    /// <summary>
    /// Represent the  result of a control on a value.
    /// </summary>
    public class ValidationResult
    {

        /// <summary>
        /// Represent the global state of the input after the last check.
        /// </summary>
        public InputState GlobalState { get; }

        /// <summary>
        /// Represent the more detailed state of the input concerning each <see cref="ValidationRule"/> that must be tested.
        /// <para>'bool' is true is the related rule is respected otherwise it's false</para>
        /// </summary>
        public List<(ValidationRule Rule, bool IsValid)> RulesState { get; }

        /// <summary>
        /// Create a new instance filling its members <paramref name="state"/> to <see cref="GlobalState"/> and <paramref name="rules"/> to <see cref="RulesState"/> after check if there is any <see cref="ValidationRule.None"/> value in.
        /// </summary>
        /// <param name="state">The current state of the valued checked.</param>
        /// <param name="rules">The state of the different rules of the value.</param>
        /// <exception cref="ArgumentNullException">if <paramref name="rules"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException">if <paramref name="rules"/> contains a <see cref="ValidationRule.None"/> value.</exception>
        public ValidationResult(InputState state, List<(ValidationRule, bool)> rules)
        {
            GlobalState = state;
            // A null rule list is rejected here, before the None check below, so that check never
            // sees null.
            RulesState = rules ?? throw new ArgumentNullException(nameof(rules));

            // A None entry anywhere in the list makes the whole construction fail. An empty list
            // is accepted, and it carries no per-rule states.
            if (rules.Any(r => r.Item1 == ValidationRule.None))
            {
                throw new ArgumentException("ValidationRule.None is not a valid rule for ValidationResult");
            }

        }
    }
}
