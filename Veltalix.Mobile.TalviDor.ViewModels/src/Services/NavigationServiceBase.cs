/*
 * Serves as the base for navigation services. Subclasses supply forward navigation with a
 * parameter, Back, and both forms of BackTo, while the parameterless Navigate is implemented here.
 * That Navigate forwards to the parameterized overload with object as the parameter type and null
 * as the value. Implementations of that overload must therefore accept a null parameter.
 */
namespace Veltalix.Mobile.TalviDor.ViewModels.Services
{
    using Veltalix.Mobile.TalviDor.ViewModels.Interfaces;
    using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base;
    using GalaSoft.MvvmLight.Ioc;

    public abstract class NavigationServiceBase : INavigationService
    {
        /// <inheritdoc />
        public abstract void Navigate<TViewModel, TParameter>(TParameter navigationParameter) where TViewModel : ViewModelBase where TParameter : class;

        /// <inheritdoc />
        public void Navigate<TViewModel>() where TViewModel : ViewModelBase => Navigate<TViewModel, object>(null);

        /// <inheritdoc />
        public abstract void Back(bool shouldAlsoNavigateBackFromInterstitial = true);

        /// <inheritdoc />
        public abstract void BackTo<TViewModel>() where TViewModel : ViewModelBase;

        /// <inheritdoc />
        public abstract void BackTo<TViewModel, TParameter>(TParameter navigationParameter) where TViewModel : ViewModelBase;
    }
}
