#region

using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using GalaSoft.MvvmLight.Messaging;
using Veltalix.Mobile.TalviDor.Android.Helpers;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters.OnBoarding;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Base.Base;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.Models.DTO.OnBoarding;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.OnBoarding.Base;

#endregion

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.OnBoarding
{
    /// <summary>
    /// One onboarding page: background and picture chosen by resource name, title, HTML
    /// description and the page's controls in a nested list. A tapped control is sent through the
    /// messenger as a GenericMessage of its element, which GenericOnBoardingActivity handles.
    /// </summary>
    public class OnBoardingPageViewHolder : ItemViewModelViewHolderBase<OnBoardingViewModelBase>
    {
        #region Fields

        private ImageView _backgroundImageView, _imageView;

        private CustomTextView _titleCustomTextView, _descriptionCustomTextView;

        private RecyclerView _controlsRecyclerView;

        private OnBoardingComponentAdapter _componentAdapter;

        #endregion

        #region Ctor

        public OnBoardingPageViewHolder(View itemView) : base(itemView, false)
        {
        }

        #endregion

        #region Controls

        /// <summary>
        /// The controls adapter is made once per page view and refilled on each bind.
        /// </summary>
        protected override void FindControls(View view)
        {
            _backgroundImageView = view.FindViewById<ImageView>(Resource.Id.onboarding_page_background);
            _imageView = view.FindViewById<ImageView>(Resource.Id.onboarding_page_image);
            _titleCustomTextView = view.FindViewById<CustomTextView>(Resource.Id.onboarding_page_title);
            _descriptionCustomTextView = view.FindViewById<CustomTextView>(Resource.Id.onboarding_page_description);
            _controlsRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.onboarding_page_controls);

            _componentAdapter = new OnBoardingComponentAdapter();
            _controlsRecyclerView.SetLayoutManager(new LinearLayoutManager(view.Context, LinearLayoutManager.Vertical, false));
            _controlsRecyclerView.SetAdapter(_componentAdapter);
        }

        protected override void SetupControls()
        {
            base.SetupControls();

            if (!ItemViewModel.HasValue)
                return;

            var page = ItemViewModel.Value;

            UIHelper.SetImageFromResource(_backgroundImageView, page.BackgroundImage);
            UIHelper.SetImageFromResource(_imageView, page.BundleImage);

            _titleCustomTextView.Text = page.TitleLabel;
            TextHelper.SetHtmlString(_descriptionCustomTextView, page.DescriptionHtmlLabel);

            // Controls builds a new list on each read, so it is read once per bind.
            _componentAdapter.UpdateItems(page.Controls);
        }

        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();

            _componentAdapter.ItemClick += ComponentAdapterOnItemClick;
        }

        protected override void UnsubscribeFromEvents()
        {
            base.UnsubscribeFromEvents();

            _componentAdapter.ItemClick -= ComponentAdapterOnItemClick;
        }

        #endregion

        #region Events

        private void ComponentAdapterOnItemClick(object sender, AdapterPositionEventArgsBase<OnBoardingElementModel> e)
        {
            Messenger.Default.Send(new GenericMessage<OnBoardingElementModel>(e.ItemViewModel));
        }

        #endregion
    }
}
