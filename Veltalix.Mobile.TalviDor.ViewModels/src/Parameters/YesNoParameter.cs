namespace Veltalix.Mobile.TalviDor.ViewModels.Parameters
{
    using Veltalix.Mobile.TalviDor.Models.Enums;
    using System;

    /// <summary>
    /// Parameter for YesNoViewModel
    /// </summary>
    public class YesNoParameter
    {
        /// <summary>
        /// Result of a yes/no prompt, together with the object the decision applies to. Both values
        /// are read-only after construction.
        /// </summary>
        public YesNoParameter(Boolean isDecisionOutcomeAffirmative, object targetedObjectModel)
        {
            this.IsDecisionOutcomeAffirmative = isDecisionOutcomeAffirmative;
            this.TargetedObjectModel = targetedObjectModel;
        }

        /// <summary>
        /// Gets the object to be manipulated by the <see cref="TargetedCommand"/> if not null.
        /// </summary>
        public object TargetedObjectModel { get; }

        /// <summary>
        /// Gets a value indicating that the answer given by the user was affirmative.
        /// </summary>
        public bool IsDecisionOutcomeAffirmative { get; }
    }
}
