/*
 * Declares asynchronous checks for whether the general and in-app onboarding flows should be
 * shown, plus asynchronous getters for their preference key strings.
 */
using System.Threading.Tasks;

namespace Veltalix.Mobile.TalviDor.Services.Interfaces
{
    public interface IGeneralOnBoardingManager
    {
        Task<bool> HasToShowGeneralAsync();
        Task<bool> HasToShowInAppAsync();

        Task<string> GetShowGeneralPreferencesKeyAsync();
        Task<string> GetShowInAppPreferencesKeyAsync();
    }
}
