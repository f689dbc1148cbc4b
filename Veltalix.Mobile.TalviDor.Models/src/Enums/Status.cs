namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    /// <summary>
    /// Allows to easily enum the states a query can take.
    /// </summary>
    public enum Status
    {
        /// <summary>
        /// Failed is 0, so a default Status value reads as failure.
        /// </summary>
        Failed,
        Success,
    }
}
