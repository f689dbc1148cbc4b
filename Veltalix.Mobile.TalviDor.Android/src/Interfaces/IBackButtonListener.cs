namespace Veltalix.Mobile.TalviDor.Android.Interfaces
{
    /// <summary>
    /// A fragment that handles the back key of its activity.
    /// </summary>
    public interface IBackButtonListener
    {
        void OnBackPressed();
    }
}
