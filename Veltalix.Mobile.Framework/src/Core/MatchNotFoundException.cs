/*
 * Exception holding only a message; PatternMatch.Do throws it when no case matches.
 */
using System;

namespace Veltalix.Mobile.Framework.Core
{
    public class MatchNotFoundException : Exception
    {
        public MatchNotFoundException(string message) : base(message)
        {
        }
    }
}
