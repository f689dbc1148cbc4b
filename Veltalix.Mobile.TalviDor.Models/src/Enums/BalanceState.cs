namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    /// <summary>
    /// This status is linked to the wallet balance of a user.
    /// </summary>
    public enum BalanceState
    {
        /// <summary>
        /// Ok means the user has a card with credit.
        /// </summary>
        Ok,
        NoCard,
        NoCredit,
        Error,
    }
}
