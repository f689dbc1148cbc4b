/*
 * Holds the filter items for a category filter page. The view passes the items in through
 * LoadViewModelCommand, which replaces Items, and keeps a CurrentIndex of its own. No change
 * notification is raised here for either value.
 */
using System.Collections.Generic;
using Veltalix.Mobile.Framework.Commands;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Filter;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Category
{
    public class CategoryFilterViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts as an empty list, so the view can read it before LoadViewModelCommand runs.
        /// </summary>
        public IEnumerable<CategoriesFilterItemViewModel> Items { get; private set; } = new List<CategoriesFilterItemViewModel>();

        public CategoryFilterViewModel(ILogoutService logoutService, IUniverseManager universeManager, CacheRepository cacheRepository, ReferentialRepository referentialRepository, IErrorHandler errorHandler, IAnalyticsService analyticsService) : base(logoutService, universeManager, cacheRepository, referentialRepository, errorHandler, analyticsService)
        {
        }

        private SyncCommand<IEnumerable<CategoriesFilterItemViewModel>> _loadViewModelCommand;
        /// <summary>
        /// Created once on first read and then reused.
        /// </summary>
        public SyncCommand<IEnumerable<CategoriesFilterItemViewModel>> LoadViewModelCommand => _loadViewModelCommand ?? (_loadViewModelCommand = new SyncCommand<IEnumerable<CategoriesFilterItemViewModel>>(LoadViewModel));
        
        /// <summary>
        /// A plain auto-property. Nothing in this class reads it, and setting it raises no
        /// notification.
        /// </summary>
        public int CurrentIndex { get; set; }

        /// <summary>
        /// Stores the given sequence by reference; it is not copied, and a null argument is stored
        /// as it is.
        /// </summary>
        private void LoadViewModel(IEnumerable<CategoriesFilterItemViewModel> items)
        {
            Items = items;
        }
    }
}
