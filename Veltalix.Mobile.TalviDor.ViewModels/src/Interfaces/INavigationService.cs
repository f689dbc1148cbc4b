/*
 * Declares view-model-typed navigation: forward moves with or without a parameter, and backward
 * moves one step or back to a given view model type.
 */
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base;

namespace Veltalix.Mobile.TalviDor.ViewModels.Interfaces
{
    public interface INavigationService
    {
        void Navigate<TViewModel, TParameter>(TParameter navigationParameter) where TViewModel : ViewModelBase where TParameter : class;
        void Navigate<TViewModel>() where TViewModel : ViewModelBase;
        void Back(bool shouldAlsoNavigateBackFromInterstitial = true);
        void BackTo<TViewModel>() where TViewModel : ViewModelBase;
        /// <summary>
        /// Unlike the forward overload, TParameter has no class constraint here.
        /// </summary>
        void BackTo<TViewModel, TParameter>(TParameter navigationParameter) where TViewModel : ViewModelBase;
    }
}
