namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    /// <summary>
    /// Department for operation code sorting.
    /// </summary>
    public enum TransactionType
    {
        /// <summary>
        /// Filter for transaction lists; All means no filter.
        /// </summary>
        Done,
        ReLoad,
        Refusal,
        All,
        Authorization,
    }
}
