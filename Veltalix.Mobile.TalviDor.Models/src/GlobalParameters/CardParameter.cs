/*
 * Pairs a card reference with an optional account reference and renders them as a dash-joined
 * label.
 */
using System.Text;

namespace Veltalix.Mobile.TalviDor.Models.GlobalParameters
{
    public class CardParameter
    {
        public CardParameter(string cardRef, string accountReference = null)
        {
            CardRef = cardRef;
            AccountReference = accountReference;
        }

        public string CardRef { get; }

        public string AccountReference { get; }

        /// <summary>
        /// Skips null or empty parts and puts a dash only between two written parts. ("C1","A9")
        /// gives "C1-A9", ("C1",null) gives "C1", (null,"A9") gives "A9", and two empty parts give
        /// an empty string.
        /// </summary>
        public override string ToString()
        {
            StringBuilder logLabelBuilder = new StringBuilder(string.Empty);
            bool isFirstElementSet = false;

            if (!string.IsNullOrEmpty(CardRef))
            {
                if (isFirstElementSet)
                {
                    logLabelBuilder.Append("-");
                }
                logLabelBuilder.Append(CardRef);
                isFirstElementSet = true;
            }
            if (!string.IsNullOrEmpty(AccountReference))
            {
                if (isFirstElementSet)
                {
                    logLabelBuilder.Append("-");
                }
                logLabelBuilder.Append(AccountReference);
            }

            return logLabelBuilder.ToString();
        }
    }
}
