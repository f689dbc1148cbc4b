/*
 * Carousel item for online payments that opens a fixed website in the browser when clicked, after
 * logging an analytics event tagged with the wallet's current product.
 */
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Base;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using System;
using GalaSoft.MvvmLight.Ioc;
using Xamarin.Essentials;
using Veltalix.Mobile.TalviDor.Localization;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Carousel
{
    public class OnlinePaymentsItemViewModel : ItemViewModelBase
    {
        #region - Fields -

        private readonly IWalletManager _walletManager;
        private readonly string _websiteUrl;
        private readonly IAnalyticsService _analyticsService;
        #endregion

        #region - Constructors -

        public OnlinePaymentsItemViewModel(IWalletManager walletManager, string websiteUrl, string title, string imageUrl)
        {
            // Read only in Click, where CurrentProduct is checked on each tap, so the tag follows
            // the product selected at that moment.
            _walletManager = walletManager;
            _websiteUrl = websiteUrl; 
            Title = title;
            ImageUrl = imageUrl;
            _analyticsService = SimpleIoc.Default.GetInstance<IAnalyticsService>();
        }
        #endregion

        #region - Properties -

        public string ImageUrl { get; private set; }
        #endregion

        #region - Private methods -

        protected override void Click()
        {
            // With no product selected the event is tagged with the Mw label instead of a product
            // code; otherwise the current product's code is used as text.
            if (_walletManager.CurrentProduct == null)
            {
                _analyticsService.TrackEvent(AnalyticsStrings.ClickOnlinePayments(AnalyticsStrings.Mw));
            }
            else
            {
                _analyticsService.TrackEvent(AnalyticsStrings.ClickOnlinePayments(_walletManager.CurrentProduct.Code.ToString()));
            }

            // Exceptions thrown while starting the browser are written to the console and not
            // rethrown.
            try
            {
                Browser.OpenAsync(_websiteUrl);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        #endregion
    }
}
