/*
 * Shows the empty-result row: an HTML-formatted title and an illustration. The two views are
 * looked up once in the constructor rather than in FindControls, so they are ready before any
 * binding. The picture is the item's bundle drawable when it has one, otherwise the drawable named
 * by OTHER.
 */
#region

using Android.Graphics;
using Android.Views;
using Android.Widget;
using Veltalix.Mobile.TalviDor.Android.Helpers;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Base.Base;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Base;

#endregion

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders
{
    public class NoResultsViewHolder : ItemViewModelViewHolderBase<NoResultsItemViewModelBase>
    {
        #region Constant

        /// <summary>
        /// Fallback drawable name used when the item has no bundle image.
        /// </summary>
        private const string OTHER = "type_autres";

        #endregion

        #region Properties

        private ImageView NoResultsImage { get; }

        private CustomTextView NoResultsText { get; }

        #endregion

        #region Ctor

        public NoResultsViewHolder(View itemView) : base(itemView, false)
        {
            NoResultsImage = itemView.FindViewById<ImageView>(Resource.Id.image_no_results);
            NoResultsText = itemView.FindViewById<CustomTextView>(Resource.Id.text_no_results);
        }

        #endregion

        #region Controls

        protected override void SetupControls()
        {
            base.SetupControls();

            if (!ItemViewModel.HasValue)
                return;

            //Texte
            if (!string.IsNullOrEmpty(ItemViewModel.Value?.Title))
                TextHelper.SetHtmlString(NoResultsText, ItemViewModel.Value.Title);

            // The picture is replaced on every bind, but the text is written only when a title is
            // present, so a rebound row with an empty title keeps the previous text.
            NoResultsImage.SetImageDrawable(ResourcesHelper.GetDrawableByName(ItemView.Context, ItemViewModel.Value.HasBundleImage ? ItemViewModel.Value.BundleImage : OTHER));
        }

        #endregion
    }
}
