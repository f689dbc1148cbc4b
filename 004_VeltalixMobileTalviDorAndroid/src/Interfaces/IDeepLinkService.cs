using Android.Content;

namespace Veltalix.Mobile.TalviDor.Android.Interfaces
{
    /// <summary>
    /// Opens the screen a link to the app asks for.
    /// </summary>
    public interface IDeepLinkService
    {
        void HandleDeepLink(Intent intent);
    }
}
