/*
 * Map refresh modes: resume the current view or reload markers.
 */
namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    public enum MapState
    {
        ResumeView,
        ReloadMarkers,
    }
}
