namespace Veltalix.Mobile.TalviDor.ViewModels.Messages
{

    /// <summary>
    /// Thrown by viewmodels to indicate that they want to close the current screen and go back to previous one displayed.
    /// </summary>
    public class GoBackToPreviousScreenMessage
    {
    }
}
