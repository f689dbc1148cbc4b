namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    /// <summary>
    /// A coded value carrying a number, a label and a display text.
    /// </summary>
    public interface IValue
    {
        /// <summary>
        /// Gets the code.
        /// </summary>
        /// <value>The code.</value>
        int Code { get; }

        /// <summary>
        /// Gets the label.
        /// </summary>
        /// <value>The label.</value>
        string Label { get; }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <value>The display name.</value>
        string DisplayName { get; }
    }
}
