/*
 * Shows the user's cards in a carousel, with buttons to activate, suspend or block the selected
 * card and a wallet button. OnCreateView finds the controls, adds a UserCardsCarouselFragment to
 * the userCardManager container, and hooks click and view-model property handlers that stay until
 * OnDestroyView. Changes to IsLoading, UserCardsItems and PaymentButtons drive the progress dialog
 * and button visibility. Once the carousel view exists, its index changes call
 * AdaptInterfaceToCardStatus, which stores the index on the view model and picks buttons from that
 * card's status. Wallet subscription follows OnResume and OnPause.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Veltalix.Mobile.Framework.Helpers;
using Veltalix.Mobile.TalviDor.Android.Interfaces;
using Veltalix.Mobile.TalviDor.Android.Views.Activities.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Carousel;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.Enums.Card;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Card;

namespace Veltalix.Mobile.TalviDor.Android.Views.Fragments.Card
{
    [Activity(ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait)]
    public class CardsListManagerFragment : FragmentBase<CardsListManagerViewModel>, IBackButtonListener
    {
        #region Fields

        ImageButton backBtn;
        Button suspendBtn;
        Button blockBtn;
        Button activateBtn; 
        CustomGPayButton gPayBtn;
        TextView title;
        CustomTextView _noCardsDescriptionCustomTextView;
        /// <summary>
        /// Created in FindControls and added to the activity in SetupControls; its index listener
        /// can be hooked only after its own view is created.
        /// </summary>
        UserCardsCarouselFragment _userCardsCarouselFragment;

        #endregion

        #region Overrides

        /// <summary>
        /// Order matters: FindControls creates the carousel fragment and finds the controls that
        /// SetupControls and the subscription step dereference.
        /// </summary>
        public override global::Android.Views.View OnCreateView(global::Android.Views.LayoutInflater inflater, global::Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.card_manager_fragment, container, false);

            FindControls(view);
            SetupControls();
            SubscribeToEventsBeforeViewModelLoaded();

            return view;
        }

        /// <summary>
        /// Routes the hardware back key to the same GoBackCommand as the on-screen back button.
        /// </summary>
        public void OnBackPressed()
        {
            BackBtnOnClick(null, null);
        }

        /// <summary>
        /// Removes the handlers hooked in OnCreateView, so a recreated view gets exactly one set.
        /// </summary>
        public override void OnDestroyView()
        {
            base.OnDestroyView();
            UnsubscribeFromEventsBeforeViewModelLoaded();
        }

        /// <summary>
        /// Wallet subscription follows visibility: it starts after the base has subscribed the
        /// view-model events and is dropped on every pause.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            ViewModel?.SubscribeToWallet();
        }

        public override void OnPause()
        {
            base.OnPause();
            ViewModel?.UnsubscribeFromWallet();
        }

        protected override void OnViewModelLoading(object sender, EventArgs args)
        {
            base.OnViewModelLoading(sender, args);
            // The dialog is hidden when IsLoading turns false or an error is raised, not in
            // OnViewModelLoaded.
            ShowProgressDialog(Strings.LoadingInProgressKey, null, false);
        }


        protected override void OnViewModelLoaded(object sender, EventArgs args)
        {
            base.OnViewModelLoaded(sender, args);

            // One-shot flag: the activity is told once and the flag is reset so later loads do not
            // repeat it; the host activity must be an ActivityBase.
            if (ViewModel.SupressFirstRun)
            {
                ((ActivityBase)Activity).SupressFirstRun();
                ViewModel.SupressFirstRun = false;
            }
        }

        protected override void OnViewModelErrorRaised(object sender, Framework.Error.ErrorRaisedEventArgs args)
        {
            base.OnViewModelErrorRaised(sender, args);
            // Runs after the base handler, so the dialog is also hidden for cancellations that the
            // base does not report.
            HideProgressDialog();
        }

        #endregion

        #region Events

        void SubscribeToEventsBeforeViewModelLoaded()
        {
            _userCardsCarouselFragment.OnViewCreated += OnUserCardsCarouselFragmentViewCreated;
            gPayBtn.InnerButton.Click += NavigateToWalletAction;
            suspendBtn.Click += SuspendCard;
            blockBtn.Click += BlockCard;
            activateBtn.Click += ActivateCard;
            backBtn.Click += BackBtnOnClick;
            // Reading ViewModel here resolves the view model if it is not yet cached.
            ViewModel.PropertyChanged += OnViewModelPropertyChanged;
        }

        void UnsubscribeFromEventsBeforeViewModelLoaded()
        {
            _userCardsCarouselFragment.OnViewCreated -= OnUserCardsCarouselFragmentViewCreated;
            gPayBtn.InnerButton.Click -= NavigateToWalletAction;
            suspendBtn.Click -= SuspendCard;
            blockBtn.Click -= BlockCard;
            activateBtn.Click -= ActivateCard;
            backBtn.Click -= BackBtnOnClick;
            ViewModel.PropertyChanged -= OnViewModelPropertyChanged;
        }

        private void OnUserCardsCarouselFragmentViewCreated(object sender, EventArgs e)
        {
            // The scroll listener belongs to the carousel's view, so it is only reachable once
            // that view has been created.
            _userCardsCarouselFragment.CarouselRecyclerScrollListener.OnCurrentIndexSet += UserCardsCarouselFragmentOnCurrentIndexSet;
        }

        #endregion

        #region Inherited

        void FindControls(View view)
        {
            backBtn = view.FindViewById<ImageButton>(Resource.Id.backBtn_CardManager);
            suspendBtn = view.FindViewById<Button>(Resource.Id.suspendCardBtn_CardManager);
            blockBtn = view.FindViewById<Button>(Resource.Id.blockCardBtn_CardManager);
            gPayBtn = view.FindViewById<CustomGPayButton>(Resource.Id.gPayBtn_CardManager);
            activateBtn = view.FindViewById<Button>(Resource.Id.activateCardBtn_CardManager);
            title = view.FindViewById<TextView>(Resource.Id.title_CardManager);
            _noCardsDescriptionCustomTextView = view.FindViewById<CustomTextView>(Resource.Id.noCardsDescriptionTxt_Card);
            _userCardsCarouselFragment = new UserCardsCarouselFragment();
        }

        /// <summary>
        /// Only the four text controls are null-checked; the no-cards text view and an ActivityBase
        /// host must exist.
        /// </summary>
        void SetupControls()
        {
            if (title != null)
            {
                title.Text = Strings.CM_ViewTitle;
            }

            if (activateBtn != null)
            {
                activateBtn.Text = Strings.CM_Btn_Active_Card;
            }

            if (suspendBtn != null)
            {
                suspendBtn.Text = Strings.CM_Btn_Suspend;
            }

            if (blockBtn != null)
            {
                blockBtn.Text = Strings.CM_Btn_Block_Card;
            }

            _noCardsDescriptionCustomTextView.Text = ViewModel.NoCardsText;
            ((ActivityBase)Activity).AddFragment(Resource.Id.userCardManager, _userCardsCarouselFragment);
        }

        void BackBtnOnClick(object sender, EventArgs e)
        {
            ViewModel.GoBackCommand.Execute();
        }

        void BlockCard(object sender, EventArgs e)
        {
            ViewModel.BlockCardCommand.Execute();
        }


        void SuspendCard(object sender, EventArgs e)
        {
            ViewModel.SuspendCardCommand.Execute();
        }

        void ActivateCard(object sender, EventArgs e)
        {
            ViewModel.ActivateCardCommand.Execute();
        }

        void NavigateToWalletAction(object sender, EventArgs e)
        {
            // If the view model or the command is null, the whole chain is skipped, including
            // FireAndForgetSafeAsync. Otherwise failures of the task go to the view model's
            // ErrorHandler.
            ViewModel
                ?.NavigateToNativeWalletAsyncCommand
                ?.ExecuteAsync()
                .FireAndForgetSafeAsync(ViewModel.ErrorHandler);
        }

        /// <summary>
        /// One notification can match several blocks. When IsLoading turns true, controls are
        /// hidden, the carousel enters loading state and the dialog is shown; when it turns false,
        /// the dialog is hidden.
        /// </summary>
        void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ViewModel.IsLoading) && ViewModel.IsLoading)
            {
                HideControls();
                _userCardsCarouselFragment.ChangeState(ViewModel.IsLoading, ViewModel.UserCardsItems);
            }

            if (e.PropertyName == nameof(ViewModel.UserCardsItems))
            {
                ReloadCurrentCardCollection();
            }

            if (e.PropertyName == nameof(ViewModel.PaymentButtons))
            {
                AdaptInterfaceToCardStatus(ViewModel.CurrentUserCardIndex);
            }

            if (e.PropertyName == nameof(ViewModel.IsLoading))
            {
                if (ViewModel.IsLoading)
                {
                    ShowProgressDialog();
                }
                else
                {
                    // Once loading ends, a wallet command that cannot execute is set to null,
                    // which makes NavigateToWalletAction do nothing.
                    if (ViewModel?.NavigateToNativeWalletAsyncCommand != null
                        && !ViewModel.NavigateToNativeWalletAsyncCommand.CanExecute())
                    {
                        ViewModel.NavigateToNativeWalletAsyncCommand = null;
                    }

                    HideProgressDialog();
                }
            }
        }

        void HideControls()
        {
            // The no-cards text is made Invisible and keeps its space, while the buttons are Gone
            // and collapse.
            _noCardsDescriptionCustomTextView.Visibility = ViewStates.Invisible;
            gPayBtn.Visibility = ViewStates.Gone;
            activateBtn.Visibility = ViewStates.Gone;
            blockBtn.Visibility = ViewStates.Gone;
            suspendBtn.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// An empty list shows the no-cards text and hides the card actions. Otherwise the first
        /// card becomes the selection, whatever the carousel showed before. Either way the carousel
        /// then leaves loading state with the new items.
        /// </summary>
        void ReloadCurrentCardCollection()
        {
            if (ViewModel.UserCardsItems.Count == 0)
            {
                ProcessIfEmpty();
            }
            else
            {
                ProcessIfNotEmpty();
            }

            _userCardsCarouselFragment?.ChangeState(false, ViewModel.UserCardsItems);
        }

        private void UserCardsCarouselFragmentOnCurrentIndexSet(object sender, int index)
        {
            AdaptInterfaceToCardStatus(index);
        }

        /// <summary>
        /// The index is stored before the range check, so an out-of-range index still changes
        /// CurrentUserCardIndex but leaves the buttons alone. With two cards, index 2 or -1 returns
        /// early.
        /// </summary>
        void AdaptInterfaceToCardStatus(int index)
        {
            ViewModel.CurrentUserCardIndex = index;

            if (ViewModel.CurrentUserCardIndex > (ViewModel.UserCardsItems.Count - 1) || ViewModel.CurrentUserCardIndex < 0)
            {
                return;
            }

            (string CSN, Models.Enums.PaymentButtonType PaymentButton, DigitalCardStatus CardStatus) buttnData =
                ViewModel.PaymentButtons != null
                ?
                    ViewModel.PaymentButtons
                        .FirstOrDefault(pb => pb.CSN == ViewModel.UserCardsItems[ViewModel.CurrentUserCardIndex].Csn)
                :
                    (string.Empty, default, default);

            // The tuple comes from the payment-button entry whose CSN equals the selected card's
            // Csn. FirstOrDefault gives the all-default tuple when nothing matches, and a null
            // PaymentButtons gives (string.Empty, default, default).
            var paymentButtonType = buttnData.PaymentButton;
            // An empty string is not null, so the null-PaymentButtons tuple is not default and
            // gives visible true. Its CardStatus is still default, so cardNotAvailable is true in
            // both no-data cases. A matched entry whose status has underlying value 0 is also
            // treated as unavailable.
            var visible = !buttnData.Equals(default((string, Models.Enums.PaymentButtonType, DigitalCardStatus)));
            bool cardNotAvailable = (int)(visible ? buttnData.CardStatus : 0) == 0;

            gPayBtn.UpdateButton(paymentButtonType, !cardNotAvailable);

            // Suspended offers activate and block. Active, Expiring and Replaced offer block and
            // suspend. Created, Dispatched and Delivered offer activate only. Expired, Unknown and
            // any other value hide all three. The wallet button was set separately above.
            switch (ViewModel.UserCardsItems.ElementAt(ViewModel.CurrentUserCardIndex).UserCardStatus)
            {
                case UserCardStatus.Suspended:
                    activateBtn.Visibility = ViewStates.Visible;
                    blockBtn.Visibility = ViewStates.Visible;
                    suspendBtn.Visibility = ViewStates.Gone;
                    break;

                case UserCardStatus.Expired:
                    activateBtn.Visibility = ViewStates.Gone;
                    blockBtn.Visibility = ViewStates.Gone;
                    suspendBtn.Visibility = ViewStates.Gone;
                    break;

                case UserCardStatus.Active:
                case UserCardStatus.Expiring:
                case UserCardStatus.Replaced:
                    activateBtn.Visibility = ViewStates.Gone;
                    blockBtn.Visibility = ViewStates.Visible;
                    suspendBtn.Visibility = ViewStates.Visible;
                    break;

                case UserCardStatus.Created:
                case UserCardStatus.Dispatched:
                case UserCardStatus.Delivered:
                    activateBtn.Visibility = ViewStates.Visible;
                    blockBtn.Visibility = ViewStates.Gone;
                    suspendBtn.Visibility = ViewStates.Gone;
                    break;

                case UserCardStatus.Unknown:
                default:
                    activateBtn.Visibility = ViewStates.Gone;
                    blockBtn.Visibility = ViewStates.Gone;
                    suspendBtn.Visibility = ViewStates.Gone;
                    break;
            }
        }

        void ProcessIfEmpty()
        {
            _noCardsDescriptionCustomTextView.Visibility = ViewStates.Visible;
            activateBtn.Visibility = ViewStates.Gone;
            blockBtn.Visibility = ViewStates.Gone;
            suspendBtn.Visibility = ViewStates.Gone;
        }

        void ProcessIfNotEmpty()
        {
            AdaptInterfaceToCardStatus(0);
            _noCardsDescriptionCustomTextView.Visibility = ViewStates.Gone;
        }

        #endregion
    }
}
