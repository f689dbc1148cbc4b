/*
 * Binds an online payment partner in a carousel: a banner image loaded from the item's URL and the
 * partner title. The previous banner is cleared first so a recycled row does not show the old
 * partner while the new image downloads. SetupControls relies on FindControls having filled both
 * view fields and on an item being bound.
 */
#region

using System;
using Android.Views;
using Android.Widget;
using Veltalix.Mobile.Framework.Helpers;
using Veltalix.Mobile.TalviDor.Android.Services;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Base.Base;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Carousel;
using FFImageLoading;
using GalaSoft.MvvmLight.Ioc;

#endregion

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Carousel
{
    public class OnlinePaymentsViewHolder : ItemViewModelViewHolderBase<OnlinePaymentsItemViewModel>
    {
        #region Fields

        private ImageView _partnerBannerImageView;

        private CustomTextView _partnerNameCustomTextView;

        #endregion

        #region Ctor

        public OnlinePaymentsViewHolder(View itemView, Action<int> onClickAction) : base(itemView, true, onClickAction)
        {
        }

        #endregion

        #region Controls

        protected override void FindControls(View view)
        {
            _partnerBannerImageView = view.FindViewById<ImageView>(Resource.Id.partner_banner_imageView);
            _partnerNameCustomTextView = view.FindViewById<CustomTextView>(Resource.Id.partner_name_customTextView);
        }

        protected override void SetupControls()
        {
            base.SetupControls();

            //Remove old image
            _partnerBannerImageView.SetImageDrawable(null);

            // The download is started without awaiting it and handed, with the error handler from
            // SimpleIoc, to TaskUtilities.FireAndForgetSafeAsync; the title below is therefore set
            // before the banner appears.
            TaskUtilities.FireAndForgetSafeAsync(TalviDorImageService.Instance.LoadUrl(ItemViewModel.Value.ImageUrl).IntoAsync(_partnerBannerImageView), SimpleIoc.Default.GetInstance<Framework.Error.IErrorHandler>());

            _partnerNameCustomTextView.Text = ItemViewModel.Value.Title;
        }

        #endregion
    }
}
