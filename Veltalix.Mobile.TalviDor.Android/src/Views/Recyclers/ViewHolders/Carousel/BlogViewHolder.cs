/*
 * Binds a blog entry in a carousel: date and title are always written, while the body shows either
 * a remote image or, when the entry has no image URL, the description text in its place. Images
 * are fetched through the app's image service and the task is run fire-and-forget, with errors
 * passed to the error handler resolved from the SimpleIoc container. A click handler on the nested
 * layout runs the item's ClickCommand; it is attached in SubscribeToEvents and detached in
 * UnsubscribeFromEvents, and these must stay paired so one tap never runs the command twice.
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
    public class BlogViewHolder : ItemViewModelViewHolderBase<BlogItemViewModel>
    {
        #region Fields

        private ImageView _imageView;

        private LinearLayout _nestedLinearLayout;

        private CustomTextView _dateCustomTextView, _titleCustomTextView, _descriptionCustomTextView;

        #endregion

        #region Ctor

        public BlogViewHolder(View itemView, Action<int> onClickAction) : base(itemView, true, onClickAction)
        {
        }

        #endregion

        #region Controls

        protected override void FindControls(View view)
        {
            _imageView = view.FindViewById<ImageView>(Resource.Id.image_blog);
            _nestedLinearLayout = view.FindViewById<LinearLayout>(Resource.Id.nested_linearlayout);
            _dateCustomTextView = view.FindViewById<CustomTextView>(Resource.Id.date_blog_customtextView);
            _titleCustomTextView = view.FindViewById<CustomTextView>(Resource.Id.title_blog_customtextView);
            _descriptionCustomTextView = view.FindViewById<CustomTextView>(Resource.Id.description_blog_customtextView);
        }

        protected override void SetupControls()
        {
            base.SetupControls();

            //Remove old image
            _imageView.SetImageDrawable(null);

            //Reload image only if there is any
            if (string.IsNullOrWhiteSpace(ItemViewModel.Value.ImageUrl))
            {
                // Both visibilities are set on every bind, so a recycled row cannot keep the
                // image-or-text layout of the item it showed before.
                _imageView.Visibility = ViewStates.Gone;
                _descriptionCustomTextView.Visibility = ViewStates.Visible;
                _descriptionCustomTextView.Text = ItemViewModel.Value.Description;
            }
            else
            {
                _imageView.Visibility = ViewStates.Visible;

                // The load task and the resolved error handler go to
                // TaskUtilities.FireAndForgetSafeAsync without awaiting, so SetupControls returns
                // and the date and title are set before the picture appears.
                TaskUtilities.FireAndForgetSafeAsync(TalviDorImageService.Instance.LoadUrl(ItemViewModel.Value.ImageUrl).IntoAsync(_imageView), SimpleIoc.Default.GetInstance<Framework.Error.IErrorHandler>());
                _descriptionCustomTextView.Visibility = ViewStates.Gone;
            }

            _dateCustomTextView.Text = ItemViewModel.Value.Date;
            _titleCustomTextView.Text = ItemViewModel.Value.Title;
        }

        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();

            //Click
            _nestedLinearLayout.Click += NestedLinearLayoutOnClick;
        }

        protected override void UnsubscribeFromEvents()
        {
            base.UnsubscribeFromEvents();

            //Click
            _nestedLinearLayout.Click -= NestedLinearLayoutOnClick;
        }

        #endregion

        #region Events

        /// <summary>
        /// Runs the bound item's command directly, so an item must be bound whenever the layout can
        /// be tapped.
        /// </summary>
        private void NestedLinearLayoutOnClick(object sender, EventArgs e)
        {
            ItemViewModel.Value.ClickCommand.Execute();
        }

        #endregion
    }
}
