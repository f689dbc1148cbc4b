namespace Veltalix.Mobile.TalviDor.ViewModels.Messages
{
    using Veltalix.Mobile.TalviDor.Models.Enums;

    /// <summary>
    /// InterstitialClosedMessage
    /// Description : Message raise from interstitial close button
    /// Called by : InterstitialWithTopCloseBtnViewModelBase CloseCommand
    /// Called by (Page) : N/A
    /// Dependencies : N/A
    /// </summary>
    public class InterstitialClosedMessage
    {
        /// <summary>
        /// The close method defaults to Close when the sender doesn't give one.
        /// </summary>
        public InterstitialClosedMessage(ScreenName screen, CloseMethod method = CloseMethod.Close)
        {
            Screen = screen;
            CloseMethod = method;
        }

        public ScreenName Screen { get; }

        /// <summary>
        /// Contains values normally hardcoded inside the closecommand method calling.
        /// This allows us enferce the fact that every close button acts differently when given a targeted object model.
        /// </summary>
        public CloseMethod CloseMethod { get; }
    }
}
