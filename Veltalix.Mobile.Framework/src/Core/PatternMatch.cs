/*
 * Holds a value and an ordered sequence of condition and function cases. With and Else each return
 * a new PatternMatch whose cases are the old ones followed by one more, leaving the receiver
 * unchanged. Do walks the cases in order and runs the function of the first one whose condition
 * holds. It throws MatchNotFoundException when none holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Veltalix.Mobile.Framework.Core
{
    public class PatternMatch<T, TResult>
    {
        private readonly T _value;
        private readonly IEnumerable<(Predicate<T> Condition, Func<T, TResult> Func)> _cases =
            new List<(Predicate<T> Condition, Func<T, TResult> Func)>();

        internal PatternMatch(T value)
        {
            _value = value;
        }

        internal PatternMatch(T value, IEnumerable<(Predicate<T> Condition, Func<T, TResult> Func)> cases)
        {
            _value = value;
            _cases = cases ?? throw new ArgumentNullException("cases");
        }

        public PatternMatch<T, TResult> With(Predicate<T> condition, Func<T, TResult> result)
        {
            if (condition == null)
            {
                throw new ArgumentNullException("condition");
            }

            if (result == null)
            {
                throw new ArgumentNullException("result");
            }

            var newCase = new List<(Predicate<T> Condition, Func<T, TResult> Func)>
            {
                (Condition: condition, Func: result)
            };

            // Concat is lazy, so the chain of cases is only enumerated when Do runs.
            return new PatternMatch<T, TResult>(_value, _cases.Concat(newCase));
        }

        public PatternMatch<T, TResult> Else(Func<T, TResult> elseFunc)
        {
            if (elseFunc == null)
            {
                throw new ArgumentNullException("elseFunc");
            }

            // The condition is always true, so any case added after Else can never be reached,
            // because Do takes the first match.
            var newCase = new List<(Predicate<T> Condition, Func<T, TResult> Func)>
            {
                (Condition: x => true, Func: elseFunc)
            };
            return new PatternMatch<T, TResult>(_value, _cases.Concat(newCase));
        }

        public TResult Do()
        {
            // Any and then First each evaluate conditions, so every predicate up to the matching
            // one runs twice.
            if (!_cases.Any(x => x.Condition(_value)))
            {
                throw new MatchNotFoundException("Incomplete pattern match");
            }

            return _cases.First(x => x.Condition(_value)).Func(_value);
        }
    }
}
