/*
 * Carries a user location from Xamarin.Essentials and a flag that asks receivers to treat the
 * update as forced; the flag is false unless the sender passes true, and both values are set once
 * in the constructor.
 */
namespace Veltalix.Mobile.TalviDor.ViewModels.Messages
{
    using Xamarin.Essentials;

    public class GeolocationUpdatedMessage
    {
        public GeolocationUpdatedMessage(Location _currentUserLocation, bool forceUpdate = false)
        {
            CurrentUserLocation = _currentUserLocation;
            ForceUpdate = forceUpdate;
        }

        public Location CurrentUserLocation { get; private set; }
        public bool ForceUpdate { get; private set; }
    }
}
