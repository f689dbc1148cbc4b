/*
 * Extends the Xamarin.Essentials geolocation contract with an asynchronous permission-state query,
 * a synchronous device-level location check and the last state obtained.
 */
using Xamarin.Essentials.Interfaces;
using Veltalix.Mobile.TalviDor.Models.Enums;
using System.Threading.Tasks;

namespace Veltalix.Mobile.TalviDor.Services.Interfaces
{
    public interface ILocationService : IGeolocation
    {
        LocationState LastSuccesfullyObtainedState { get; }
        Task<LocationState> GetLocationPermissionState();

        bool IsLocationEnabledOnTheDevice();
    }
}
