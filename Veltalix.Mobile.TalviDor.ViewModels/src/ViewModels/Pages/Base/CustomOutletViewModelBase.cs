/*
 * Gives pages a typed list of item view models that a caller sets from outside through a command
 * rather than the page loading it itself. LoadViewModelCommand is created on first read and wraps
 * LoadViewModel, which replaces the Items sequence with whatever sequence it is handed.
 */
using Veltalix.Mobile.Framework.Commands;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Base;
using System.Collections.Generic;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base
{
    public class CustomOutletViewModelBase<TItemVM> : ViewModelBase where TItemVM : ItemViewModelBase
    {
        /// <summary>
        /// Starts as an empty list, so bindings read an empty sequence until LoadViewModel runs;
        /// the setter is private, so LoadViewModel is the only way to change it.
        /// </summary>
        public IEnumerable<TItemVM> Items { get; private set; } = new List<TItemVM>();

        private SyncCommand<IEnumerable<TItemVM>> _loadViewModelCommand;

        public CustomOutletViewModelBase(ILogoutService logoutService, IUniverseManager universeManager, CacheRepository cacheRepository, ReferentialRepository referentialRepository, IErrorHandler errorHandler, IAnalyticsService analyticsService) : base(logoutService, universeManager, cacheRepository, referentialRepository, errorHandler, analyticsService)
        {
        }

        /// <summary>
        /// Built lazily on first read and then cached, so every reader gets the same command
        /// instance.
        /// </summary>
        public SyncCommand<IEnumerable<TItemVM>> LoadViewModelCommand => _loadViewModelCommand ?? 
            (_loadViewModelCommand = new SyncCommand<IEnumerable<TItemVM>>(LoadViewModel));

        /// <summary>
        /// Stores the given sequence by reference and does not copy it, so a null argument leaves
        /// Items null.
        /// </summary>
        public void LoadViewModel(IEnumerable<TItemVM> items)
        {
            Items = items;
        }
    }
}
