using Android.Content;

namespace Veltalix.Mobile.TalviDor.Android.Interfaces
{
    /// <summary>
    /// Opens the screen a link to the app asks for; false when it opens none.
    /// </summary>
    public interface IDeepLinkService
    {
        bool HandleDeepLink(Intent intent);
    }
}
