/*
 * Shows the transactions for the card balance held by CardTransactionsViewModel, with All, Credits
 * and Debits tab buttons and a selector bar that slides under the active tab. OnCreate finds the
 * views, fills labels with localized strings and selects All. Each tab tap moves the selector,
 * highlights the tapped button and rebuilds the adapter list through LoadTransactions. A change to
 * ViewModel.Items reloads the list and IsLoading toggles the progress dialog. The Loaded event
 * restyles the card colour, header image, logo, balance and validity text from ViewModel.Style and
 * ViewModel.Balance. Tab and back handlers are attached on resume and removed on pause.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using AndroidX.RecyclerView.Widget;
using Veltalix.Mobile.TalviDor.Android.Helpers;
using Veltalix.Mobile.TalviDor.Android.Views.Activities.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.Constants;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Card;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Veltalix.Mobile.TalviDor.Android.Views.Activities.Card
{
    #region Activities

    /// <summary>
    /// Locked to portrait orientation.
    /// </summary>
    [Activity(Label = "CardTransactionsActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class CardTransactionsActivity : ActivityBase<CardTransactionsViewModel>
    {
        #region Fields

        /// <summary>
        /// Null when the layout has no transactions recycler; every use of it is null-conditional.
        /// </summary>
        private CardTransactionsAdapter _transactionsAdapter;
        private RecyclerView _transactionsRecyclerView;

        /// <summary>
        /// Indicator bar that AnimateSelectorTo slides under the selected tab.
        /// </summary>
        private View _selector;

        private ImageView _universeHeaderImageView;
        private CardView _balanceCardView;
        private CustomTextView _validityLabel;

        private CustomTextView _balanceLabel;

        private CustomTextView _transactionTitle;

        private ImageButton _backButton;
        private Button _btnAll;
        private Button _btnCredits;
        private Button _btnDebits;

        private CustomTextView _soldeTextView;
        private ImageView _ivArrow;
        private ImageView _productLogo;

        #endregion Fields

        #region Properties

        protected override int ActivityLayoutId => Resource.Layout.transactions_activity;

        #endregion Properties

        #region Activity Methods

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Runs after base.OnCreate, so the layout is set and ViewModel is assigned before
            // SetupControls loads the first list.
            FindControls();
            SetupControls();
        }

        #endregion Activity Methods

        #region Event Handlers

        private void TransactionsBtnOnClick(object sender, EventArgs e)
        {
            // Only the three tab buttons are wired to this handler. Any other button matches no
            // branch, and only the selector moves.
            var btn = (Button)sender;
            AnimateSelectorTo(btn);

            if (Equals(btn, _btnAll))
            {
                // AddSelectedButtonDecoration loads the same list again, so each tap rebuilds the
                // adapter twice with the same arguments.
                LoadTransactions();
                AddSelectedButtonDecoration(btn);
            }
            else if (Equals(btn, _btnCredits))
            {
                LoadTransactions(true, TypeEnum.Credit);
                AddSelectedButtonDecoration(btn);
            }
            else if (Equals(btn, _btnDebits))
            {
                LoadTransactions(true, TypeEnum.Debit);
                AddSelectedButtonDecoration(btn);
            }
        }

        private void AddSelectedButtonDecoration(Button btn)
        {
            // Gives the selected tab the rounded picker drawable, clears the other two backgrounds
            // and reloads the list for that tab. A button that is not one of the three changes
            // nothing.
            if (Equals(btn, _btnAll))
            {
                LoadTransactions();
                btn.Background = ResourcesHelper.GetDrawableById(ApplicationContext, Resource.Drawable.rounded_corner_shape_picker);
                _btnCredits.Background = null;
                _btnDebits.Background = null;
                return;
            }

            if (Equals(btn, _btnCredits))
            {
                LoadTransactions(true, TypeEnum.Credit);
                btn.Background = ResourcesHelper.GetDrawableById(ApplicationContext, Resource.Drawable.rounded_corner_shape_picker);
                _btnAll.Background = null;
                _btnDebits.Background = null;
                return;
            }

            if (Equals(btn, _btnDebits))
            {
                LoadTransactions(true, TypeEnum.Debit);
                btn.Background = ResourcesHelper.GetDrawableById(ApplicationContext, Resource.Drawable.rounded_corner_shape_picker);
                _btnAll.Background = null;
                _btnCredits.Background = null;
            }
        }

        /// <summary>
        /// Rebuilds the adapter list from ViewModel.Items on every call; with typeFilter false the
        /// type argument is ignored for selection but still passed to the adapter (All by default).
        /// </summary>
        private void LoadTransactions(bool typeFilter = false, TypeEnum type = TypeEnum.All)
        {
            var list = ViewModel.Items;
            var listToSend = new List<ViewModels.ViewModels.Items.Card.CardTransactionItemViewModel>();

            var display = false;

            foreach (var cardTransactionItemViewModel in list)
            {
                display = false;

                // An item is considered only if the balance has a product code string, and the
                // item's product code is set (not the enum default) and equals the balance's
                // product code. Items of other products are never shown.
                if (cardTransactionItemViewModel != null
                    && ViewModel?.Balance?.ProductCodeAsString != null
                    && cardTransactionItemViewModel.ProductCode != default(WalletProductCode)
                    && cardTransactionItemViewModel.ProductCode == ViewModel.Balance.ProductCode)
                {
                    // Failed transactions stay hidden. For successful ones the first matching rule
                    // wins: credits show, Extension reasons hide, extendable items show, and the
                    // rest show unless the reason code is Exp or ExpTop. Example: a successful
                    // debit with reason Exp is hidden when CanBeExtended is false and shown when
                    // it is true.
                    if (cardTransactionItemViewModel.TransactionSucceeded)
                    {
                        if (cardTransactionItemViewModel.TransType == TypeEnum.Credit)
                        {
                            display = true;
                        }
                        else if (cardTransactionItemViewModel.ReasonDescription == ReasonDescription.Extension)
                        {
                            display = false;
                        }
                        else if (cardTransactionItemViewModel.CanBeExtended)
                        {
                            display = true;
                        }
                        else if (cardTransactionItemViewModel.ReasonCode != ReasonCode.Exp && cardTransactionItemViewModel.ReasonCode != ReasonCode.ExpTop)
                        {
                            display = true;
                        }
                    }

                    if (display)
                    {
                        // With typeFilter true, only items whose TransType equals type are kept;
                        // for example, Credit keeps credits only.
                        if (!typeFilter)
                        {
                            listToSend.Add(cardTransactionItemViewModel);
                        }
                        else
                        {
                            if (cardTransactionItemViewModel.TransType == type)
                            {
                                listToSend.Add(cardTransactionItemViewModel);
                            }
                        }
                    }
                }
            }

            _transactionsAdapter?.UpdateFilter(type);
            _transactionsAdapter?.UpdateItems(listToSend, true);
        }

        #endregion Event Handlers

        #region ActivityBase Methods

        /// <summary>
        /// The dialog shown here is hidden again by an Items change, IsLoading turning false, or an
        /// error.
        /// </summary>
        protected override void OnViewModelLoading(object sender, EventArgs e)
        {
            base.OnViewModelLoading(sender, e);
            ShowProgressDialog();
        }

        private void AnimateSelectorTo(Button view, long duration = 300)
        {
            if (view == null)
                throw new ArgumentNullException(nameof(view));

            // Centres the selector under the button: translation = button X + half button width −
            // half selector width. Example: X 200, width 120 and selector width 40 give 200 + 60 −
            // 20 = 240. Half widths use integer division, and before the first layout pass the
            // widths read 0.
            _selector.Animate()
                ?.SetDuration(duration)
                ?.TranslationX(view.GetX() + view.Width / 2 - _selector.Width / 2);
        }

        protected override void OnViewModelLoaded(object sender, EventArgs args)
        {
            // Base resets HasError and runs Bind before the styling below is applied.
            base.OnViewModelLoaded(sender, args);
            AdaptUiToUniverse();
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        /// <summary>
        /// Tab and back handlers are attached on every resume. Removing a handler that is not
        /// attached has no effect, so the repeated unsubscribes during teardown leave no
        /// duplicates.
        /// </summary>
        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();
            ViewModel.PropertyChanged += OnViewModelPropertyChanged;

            if (_btnAll != null)
                _btnAll.Click += TransactionsBtnOnClick;

            if (_btnCredits != null)
                _btnCredits.Click += TransactionsBtnOnClick;

            if (_btnDebits != null)
                _btnDebits.Click += TransactionsBtnOnClick;

            if (_backButton != null)
            {
                _backButton.Click += BackButtonOnClick;
            }
        }

        protected override void UnsubscribeFromEvents()
        {
            // Handlers are removed before base.UnsubscribeFromEvents detaches the bindings.
            ViewModel.PropertyChanged -= OnViewModelPropertyChanged;

            if (_btnAll != null)
                _btnAll.Click -= TransactionsBtnOnClick;

            if (_btnCredits != null)
                _btnCredits.Click -= TransactionsBtnOnClick;

            if (_btnDebits != null)
                _btnDebits.Click -= TransactionsBtnOnClick;

            if (_backButton != null)
            {
                _backButton.Click -= BackButtonOnClick;
            }
            base.UnsubscribeFromEvents();
        }

        private void BackButtonOnClick(object sender, EventArgs e)
        {
            // Finishes directly instead of going through OnBackPressed, so fragment back listeners
            // are not notified.
            Finish();
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ViewModel.IsLoading):
                    if (ViewModel.IsLoading)
                        ShowProgressDialog();
                    else
                        HideProgressDialog();
                    break;

                case nameof(ViewModel.Items):
                    // Reloads with no type filter whichever tab is highlighted, then hides the
                    // dialog shown while loading.
                    LoadTransactions();
                    HideProgressDialog();
                    break;

                case nameof(ViewModel.ShouldDisplayExpiration):
                    // Invisible rather than Gone keeps the label's space in the layout when
                    // expiration is hidden.
                    _validityLabel.Visibility = ViewModel.ShouldDisplayExpiration ? ViewStates.Visible : ViewStates.Invisible;
                    break;
            }
        }

        #endregion ActivityBase Methods

        #region Other Methods

        private void FindControls()
        {
            // Each lookup returns null when the id is absent from transactions_activity, and later
            // code null-checks most of these fields.
            _universeHeaderImageView = FindViewById<ImageView>(Resource.Id.transactionsHeaderImageView);
            _balanceCardView = FindViewById<CardView>(Resource.Id.soldeCardView);

            _validityLabel = FindViewById<CustomTextView>(Resource.Id.soldeValidityAvailableLabel);

            _balanceLabel = FindViewById<CustomTextView>(Resource.Id.soldeValue);

            _selector = FindViewById<View>(Resource.Id.tabBarSelector);

            _btnAll = FindViewById<Button>(Resource.Id.btnAll);
            _btnCredits = FindViewById<Button>(Resource.Id.btnCredits);
            _btnDebits = FindViewById<Button>(Resource.Id.btnDebits);

            _backButton = FindViewById<ImageButton>(Resource.Id.backButton);

            _transactionTitle = FindViewById<CustomTextView>(Resource.Id.transactionsTitle);
            _transactionsRecyclerView = FindViewById<RecyclerView>(Resource.Id.transactionsRecyclerView);

            _soldeTextView = FindViewById<CustomTextView>(Resource.Id.soldeTextView);
            _ivArrow = FindViewById<ImageView>(Resource.Id.ivArrow);
            _productLogo = FindViewById<ImageView>(Resource.Id.transactionlogoimage);
        }

        private void SetupControls()
        {
            if (_transactionsRecyclerView != null)
            {
                _transactionsAdapter = new CardTransactionsAdapter();

                _transactionsRecyclerView.SetAdapter(_transactionsAdapter);
                _transactionsRecyclerView.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
            }
            if (_transactionTitle != null)
            {
                _transactionTitle.Text = Strings.TRA_Title;
            }
            if (_soldeTextView != null)
            {
                _soldeTextView.Text = Strings.Home_Products_Balance;
            }
            if (_btnAll != null)
            {
                _btnAll.Text = Strings.TRA_Btn_all;
            }
            if (_btnCredits != null)
            {
                _btnCredits.Text = Strings.TRA_Btn_Credits;
            }
            if (_btnDebits != null)
            {
                _btnDebits.Text = Strings.TRA_Btn_Debits;
            }
            if (_ivArrow != null)
            {
                // The arrow is always hidden on this screen.
                _ivArrow.Visibility = ViewStates.Gone;
            }

            // Selects the All tab at startup, which also loads the full list; AnimateSelectorTo
            // throws if _btnAll is null.
            AnimateSelectorTo(_btnAll);
            AddSelectedButtonDecoration(_btnAll);
        }

        private void AdaptUiToUniverse()
        {
            _balanceCardView?.SetCardBackgroundColor(ViewModel.Style.ProductColor.ToArgb());
            // Image names from ViewModel.Style are turned into drawable ids at runtime by
            // GetDrawableIdByName.
            _universeHeaderImageView?.SetImageResource(GetDrawableIdByName(this, ViewModel.Style.HeaderImage));
            _productLogo?.SetImageResource(GetDrawableIdByName(this, ViewModel.Style.HeaderLogo));

            if(_validityLabel != null)
            {
                _validityLabel.Text = ViewModel.Balance.Info.BalanceValidityText; 
            } 
            
            if(_balanceLabel != null)
            {
                _balanceLabel.Text = ViewModel.Balance.Info.RemainingAmount;
            }
             
        }

        public static int GetDrawableIdByName(global::Android.Content.Context context, string ressourceName)
        {
            // Android resource names are lowercase, so the name is lowercased before the lookup in
            // this app's package; for example, HeaderBlue becomes headerblue. GetIdentifier
            // returns 0 when no such drawable exists.
            return context.Resources.GetIdentifier(ressourceName.ToLower(), "drawable", context.PackageName);
        }

        protected override void OnViewModelErrorRaised(object sender, Framework.Error.ErrorRaisedEventArgs args)
        {
            // The dialog is hidden before base sets HasError and reports the exception.
            HideProgressDialog();
            base.OnViewModelErrorRaised(sender, args);
        }

        #endregion Other Methods
    }

    #endregion Activities
}
