namespace Veltalix.Mobile.TalviDor.Models.Enums.Card
{
    /// <summary>
    /// Negative values are errors, zero means not started, and positive values show progress. The
    /// value 3 is skipped, so the members must be compared by value and not by ordinal position.
    /// WalletCardEntity stores this status as an int.
    /// </summary>
    public enum CardDigitalizationStatus
    {
        /// Specifies that the digitalization process has encountered an error that is neither
        /// recoverable nor fixable by the user.
        OnError = -3,

        /// Specifies that the digitalization process has encountered an error that is recoverable by
        /// the wallet client. For example, on an error installing the wallet, the wallet client could
        /// retry installing the wallet.
        OnErrorWithRetry = -2,

        /// Specifies that the digitalization process has encountered an error that is recoverable by
        /// the wallet client by making another attempt to add the wallet card to the wallet. See the
        /// documentation for each wallet for further details.
        OnErrorWithDeleteAndRetry = -1,

        /// Specifies that the digitalization process has not been started.
        NotStarted = 0,

        /// Specifies that the digitalization process is waiting for installation of the supporting
        /// wallet application.
        WaitingInstallation = 1,

        /// Specifies that the digitalization process is waiting on the card holder to take some action
        /// before continuing (such as taking action in the wallet to start the provisioning process).
        WaitingActivation = 2,

        /// Specifies that the digitalization process has completed.
        Completed = 4,
    }
}
