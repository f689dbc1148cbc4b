/*
 * Hosts a horizontally scrolling carousel of product cards, plus an image and a label for when
 * there is nothing to show. OnCreateView builds the list with a new adapter, a horizontal layout
 * and a snap helper. The owner then pushes cards and a balance state through UpdateData, which
 * sets the no-data views and replaces the adapter's items. OnResume hides the no-data views again.
 * While subscribed, the fragment listens on the shared messenger for OpenUniverseMessage and turns
 * each one into a card selection on its view model.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ItemDecorations;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.ViewModels.Messages;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Card;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages;
using GalaSoft.MvvmLight.Messaging;

namespace Veltalix.Mobile.TalviDor.Android.Views.Fragments.Home
{
    public class HomeProductsFragment : FragmentBase<HomeProductsViewModel>
    {
        private HomeCardAdapterBE _adapter;
        private RecyclerView _recyclerView;
        private LinearLayout _indicatorsLayout;
        private CustomPageControlItemDecoration _customPageControlItemDecoration;
        private PagerSnapHelper _linearSnapHelper;
        private ImageView _carouselNoDataImageView;
        private TextView detailLabel;

        public HomeProductsFragment()
        {
            RetainInstance = true;
        }

        #region Overrides

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.layout_home_products, container, false);

            _adapter = new HomeCardAdapterBE();
            _recyclerView = view.FindViewById<RecyclerView>(Resource.Id.home_cards_rv);
            _recyclerView.SetAdapter(_adapter);
            // The layout is horizontal and not reversed, so cards run left to right; the
            // LinearSnapHelper below makes a fling settle with one card aligned rather than
            // stopping between two.
            _recyclerView.SetLayoutManager(new LinearLayoutManager(_recyclerView.Context, LinearLayoutManager.Horizontal, false));
            SnapHelper snapHelper = new LinearSnapHelper();
            snapHelper.AttachToRecyclerView(_recyclerView);
            _carouselNoDataImageView = view.FindViewById<ImageView>(Resource.Id.carousel_nodata_image);
            detailLabel = view.FindViewById<TextView>(Resource.Id.carousel_nodata_text);

            // Resets the view model's index each time a view is built, including when the retained
            // fragment recreates its view.
            ViewModel.CurrentIndex = 0;

            return view;
        }

        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();
            // Registration is keyed to this fragment, so the Unregister call in
            // UnsubscribeFromEvents removes this fragment's handlers for this message type.
            Messenger.Default.Register<OpenUniverseMessage>(this, OpenHomeUniversPage);
        }

        protected override void UnsubscribeFromEvents()
        {
            Messenger.Default.Unregister<OpenUniverseMessage>(this);
            base.UnsubscribeFromEvents();
        }

        private void OpenHomeUniversPage(OpenUniverseMessage obj)
        {
            // Only the message's product code is used, passed unchanged as the command parameter.
            ViewModel.SelectCardAsyncCommand.Execute(obj.ProductCode);
		}	

		#endregion

		#region Public
		public void UpdateData(IEnumerable<ProductCardViewModel> items, BalanceState state)
        {
            // update no-data and error status
            ManageNoData(state);
            // update data in adapter
            _adapter.UpdateItems(items, true);
        }

        public override void OnResume()
        {
            base.OnResume();
            // Hides the no-data image and label on each resume; they stay hidden until the next
            // UpdateData call shows them for a non-default state.
            SetupControls();
        }
        private void SetupControls()
        {
            if (_carouselNoDataImageView != null)
            {
                _carouselNoDataImageView.Visibility = ViewStates.Gone;
            }
            if (detailLabel != null)
            {
                detailLabel.Visibility = ViewStates.Gone;
            }
        }

        private void ManageNoData(BalanceState state)
        {
            // Any state other than the enum's zero value makes both views visible; the zero value
            // hides them.
            var newVisibilityState = (state != default(BalanceState)) ? ViewStates.Visible : ViewStates.Gone;
            if (_carouselNoDataImageView != null)
            {
                _carouselNoDataImageView.Visibility = newVisibilityState;
            }
            if (detailLabel != null)
            {
                detailLabel.Visibility = newVisibilityState;
                // Only NoCredit and Error change the label; other visible states keep whatever
                // text it last showed. Both cases allow up to nine lines so longer messages are
                // not cut off.
                if (state == BalanceState.NoCredit)
                {
                    // Any literal backslash-n pairs in the resource text become real line breaks
                    // here.
                    detailLabel.Text = Strings.CardCreditNoFirstLoad.Replace("\\n","\n");
                    detailLabel.SetMaxLines(9);
                } else if (state == BalanceState.Error )
                {
                    detailLabel.Text = Strings.GetCardError;
                    detailLabel.SetMaxLines(9);
                } 
            }
        }
        #endregion
    }
}
