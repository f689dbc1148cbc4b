/*
 * Base view model for pages themed by the selected wallet. The constructor wraps the wallet
 * manager in a BalanceAdapter. A data load asks that adapter for the selected wallet and turns its
 * header, logo, footer and main colour into the page Style.
 */
using System.Threading.Tasks;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Models.DTO;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.ViewModels.Adapters;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base;

namespace Veltalix.Mobile.TalviDor.ViewModels
{
    public class SoldeViewModelBase : ViewModelBase
    {
        public SoldeViewModelBase(ILogoutService logoutService, IUniverseManager universeManager, IWalletManager walletManager,
            CacheRepository cacheRepository, ReferentialRepository referentialRepository, IErrorHandler errorHandler,
            IAnalyticsService analyticsService) : base(logoutService, universeManager, cacheRepository, referentialRepository, errorHandler, analyticsService)
        {
            // The adapter is built once per view model, and Balance can only be assigned here
            // because its setter is private.
            Balance = new BalanceAdapter(walletManager);
        }

        public BalanceAdapter Balance { get; private set; }

        protected async override Task  LoadDataAsync()
        {
            // Load returns the selected wallet synchronously, and the style below is built only
            // from that wallet's Assets.
            var selectedWallet = Balance.Load();

            Style = new PageStyleModel(selectedWallet.Assets.Header, selectedWallet.Assets.Logo, selectedWallet.Assets.Footer,
                selectedWallet.Assets.Colors[Models.Enums.ColorTint.Main]);
        }
    }
}
