/*
 * Shows a screen where the user enters a Niss value to confirm a block, suspend or activate action
 * on a card, with the action taken from the view model's navigation parameter. OnCreateView finds
 * the views, calls Prepare, configures the field and the Continue button, then subscribes to view
 * and view-model events. OnDestroyView and Dispose both detach that same set. The view model
 * drives the screen: its load and its navigation-parameter change set the titles and log a page
 * view. The enabled state of Continue follows NissValidationCommand.CanExecute, and validation
 * results and the failed-action command set the field's visual state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Android.Interfaces;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Base;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Models.Enums.Card;
using Veltalix.Mobile.TalviDor.Models.Validation;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Card;
using GalaSoft.MvvmLight.Helpers;
using GalaSoft.MvvmLight.Ioc;
using Strings = Veltalix.Mobile.TalviDor.Localization.Strings;

namespace Veltalix.Mobile.TalviDor.Android.Views.Fragments.Card
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class CardActionManagerFragment : FragmentBase<CardActionManagerViewModel>, IBackButtonListener
    {
        /// <summary>
        /// Resolved from SimpleIoc only when still null, so the same instance is kept when the view
        /// is recreated.
        /// </summary>
        private IAnalyticsService analyticsService;
        private RelativeLayout rootView;
        private TextView viewTitle;
        private TextView csn;
        CustomEditControlLayout nissEditText;
        private CustomTextView purposeTitle;
        private CustomTextView purposeDescription;
        private CustomButton continueBtn;
        private ImageButton backBtn;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (analyticsService == null)
                analyticsService = SimpleIoc.Default.GetInstance<IAnalyticsService>();

            var view = inflater.Inflate(Resource.Layout.Fragment_CardActionManager, container, false);
            rootView = view.FindViewById<RelativeLayout>(Resource.Id.block_card_top_Layout);
            viewTitle = view.FindViewById<TextView>(Resource.Id.tv_block_card_page_title);
            purposeTitle = view.FindViewById<CustomTextView>(Resource.Id.tv_block_card_page_confirm_question_title);
            purposeDescription = view.FindViewById<CustomTextView>(Resource.Id.tv_block_card_page_confirm_question_description);
            nissEditText = view.FindViewById<CustomEditControlLayout>(Resource.Id.edt_block_card_page_number);
            continueBtn = view.FindViewById<CustomButton>(Resource.Id.btn_block_card_page_continue);
            csn = view.FindViewById<TextView>(Resource.Id.tv_block_card_page_number);
            backBtn = view.FindViewById<ImageButton>(Resource.Id.card_block_back_button);

            // Prepare reads nissEditText.State and sets continueBtn.Enabled, so both views must be
            // present in the layout by this point.
            Prepare();

            if (nissEditText != null)
            {
                nissEditText.ImeOptions = ImeAction.Done;
                nissEditText.MaxLength = 11;
                nissEditText.ManualyRaisePropertyChanged = true;
                nissEditText.ErrorMessage = TalviDor.Localization.Strings.EM_Invalid_Niss;
                nissEditText.Title = TalviDor.Localization.Strings.FU_Niss_Field_Title;
            }

            if (continueBtn != null)
            {
                continueBtn.Text = Strings.Button_Continue;
                // This overrides the CanExecute value that Prepare just applied. The button stays
                // disabled until the command raises CanExecuteChanged.
                continueBtn.Enabled = false;
            }

            // Subscriptions come last, after the views are found and configured, because the
            // handlers dereference those fields.
            ManuallySubscribeToEvents();

            return view;
        }

        /// <summary>
        /// Re-applies the field's current state through performStates, or sets Default, then syncs
        /// Continue with the command. Only Default, Valid and Error have entries, so any other
        /// non-Default state would throw KeyNotFoundException.
        /// </summary>
        public void Prepare()
        {
            if (nissEditText.State != InputState.Default)
            {
                performStates[nissEditText.State](nissEditText);
            }
            else
            {
                nissEditText?.SetState(InputState.Default);
            }

            // Called directly with this and EventArgs.Empty, so the button matches CanExecute
            // before any CanExecuteChanged event has fired.
            OnNissValidationCanExecuteChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// The hardware back key follows the same path as the on-screen back button, running
        /// CloseCommand.
        /// </summary>
        public void OnBackPressed()
        {
            BackBtnOnClick(null, null);
        }

        /// <summary>
        /// Handlers are detached when the view is destroyed, since OnCreateView subscribes again
        /// for each new view.
        /// </summary>
        public override void OnDestroyView()
        {
            ManuallyUnsubscribeFromEvents();

            base.OnDestroyView();
        }

        /// <summary>
        /// Handlers are also detached on explicit disposal, mirroring ManuallySubscribeToEvents, so
        /// the view model does not keep this fragment alive through its events.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ManuallyUnsubscribeFromEvents();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Uses the fragment's View window token, so it only works while the view exists.
        /// </summary>
        protected void CloseKeyboard()
        {
            InputMethodManager inputMethodManager = (InputMethodManager)Activity.GetSystemService(global::Android.Content.Context.InputMethodService);
            inputMethodManager.HideSoftInputFromWindow(View.WindowToken, HideSoftInputFlags.None);
        }

        /// <summary>
        /// Fills the card line by formatting the navigation parameter's Csn into CM_Card_Info. It
        /// then applies the action-specific texts.
        /// </summary>
        protected override void OnViewModelLoaded(object sender, EventArgs args)
        {
            if (csn != null)
            {
                csn.Text = string.Format(Strings.CM_Card_Info, ViewModel.CardActionManagerNavParam.Csn);
            }

            ManageCardAction();
        }

        /// <summary>
        /// Hides the progress dialog that an IsWaiting change may have shown, so a failed request
        /// does not leave it on screen.
        /// </summary>
        protected override void OnViewModelErrorRaised(object sender, ErrorRaisedEventArgs args)
        {
            base.OnViewModelErrorRaised(sender, args);

            HideProgressDialog();
        }

        /// <summary>
        /// The base SubscribeToEvents runs first, and ManuallyUnsubscribeFromEvents undoes
        /// everything in mirror order, calling the base UnsubscribeFromEvents last.
        /// ValidationReverseCommands must contain the key "Niss", or the indexer throws.
        /// </summary>
        private void ManuallySubscribeToEvents()
        {
            SubscribeToEvents();
            ViewModel.PropertyChanged += OnPropertyChanged;

            if (rootView != null)
            {
                rootView.Touch += OnTopLayoutTouched;
            }

            continueBtn.Click += ContinueBtnOnClick;
            nissEditText.OnTextChanged += OnNissTextChanged;
            nissEditText.OnEditorAction += OnEditorAction;
            nissEditText.CustomEditText.FocusChange += OnFocusChange;
            backBtn.Click += BackBtnOnClick;

            // Binds the inner edit text's Text to ViewModel.Niss. The binding is stored in
            // Bindings alongside the fragment's other bindings.
            Bindings.Add
            (
                this.SetBinding(() => nissEditText.CustomEditText.Text, () => ViewModel.Niss)
            );

            ViewModel.ValidationReverseCommands["Niss"].Executed += OnNissValidated;
            ViewModel.NissValidationCommand.CanExecuteChanged += OnNissValidationCanExecuteChanged;
            ViewModel.GoToSuccessScreenReverseCommand.Executed += GoToSuccessScreenReverseCommandExecuted;
            ViewModel.GoToFailedScreenReverseCommand.Executed += GoToFailedScreenReverseCommandOnExecuted;
        }

        /// <summary>
        /// This runs from both OnDestroyView and Dispose. Removing a handler that is no longer
        /// attached is a no-op for C# events, so the second call is harmless.
        /// </summary>
        private void ManuallyUnsubscribeFromEvents()
        {
            ViewModel.PropertyChanged -= OnPropertyChanged;

            if (rootView != null)
            {
                rootView.Touch -= OnTopLayoutTouched;
            }

            continueBtn.Click -= ContinueBtnOnClick;
            nissEditText.OnTextChanged -= OnNissTextChanged;
            nissEditText.OnEditorAction -= OnEditorAction;
            nissEditText.CustomEditText.FocusChange -= OnFocusChange;
            backBtn.Click -= BackBtnOnClick;

            ViewModel.ValidationReverseCommands["Niss"].Executed -= OnNissValidated;
            ViewModel.NissValidationCommand.CanExecuteChanged -= OnNissValidationCanExecuteChanged;
            ViewModel.GoToSuccessScreenReverseCommand.Executed -= GoToSuccessScreenReverseCommandExecuted;
            ViewModel.GoToFailedScreenReverseCommand.Executed -= GoToFailedScreenReverseCommandOnExecuted;

            UnsubscribeFromEvents();
        }

        /// <summary>
        /// IsWaiting toggles the progress dialog. A new CardActionManagerNavParam re-applies the
        /// titles for the new action type.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsWaiting")
            {
                if (ViewModel.IsWaiting)
                {
                    ShowProgressDialog(TalviDor.Localization.Strings.PleaseWayKey);
                }
                else
                {
                    HideProgressDialog();
                }
            }

            if (e.PropertyName == "CardActionManagerNavParam")
            {
                ManageCardAction();
            }
        }

        /// <summary>
        /// Each action type logs its own page-view event and sets the purpose title, the
        /// description and the page title. This runs on load and on every navigation-parameter
        /// change, so each of those logs one page view. An unknown type throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private void ManageCardAction()
        {
            switch (ViewModel.CardActionManagerNavParam.ActionType)
            {
                case CardManagementActionType.Block:
                    analyticsService.TrackEvent(AnalyticsStrings.PageViewBlockCard);

                    purposeTitle.Text = Strings.CM_Block_Card_Title;
                    purposeDescription.Text = Strings.CM_Block_Card_SubTitle;
                    viewTitle.Text = Strings.CM_BlockViewTitle;
                    break;
                case CardManagementActionType.Suspend:
                    analyticsService.TrackEvent(AnalyticsStrings.PageViewSuspendCard);

                    purposeTitle.Text = Strings.CM_Suspend_Title;
                    purposeDescription.Text = Strings.CM_Suspend_SubTitle;
                    viewTitle.Text = Strings.CM_SuspendViewTitle;
                    break;
                case CardManagementActionType.Activate:
                    analyticsService.TrackEvent(AnalyticsStrings.PageViewActivateCard);

                    purposeTitle.Text = Strings.CM_Activate_Card_Title;
                    purposeDescription.Text = Strings.CM_Activate_Card_SubTitle;
                    viewTitle.Text = Strings.CM_Btn_Active_Card;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void OnEditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            EndEditing();
        }

        /// <summary>
        /// Hides the keyboard first, then clears focus. Clearing focus fires FocusChange, which
        /// reaches OnFocusChange and raises a Niss change notification.
        /// </summary>
        private void EndEditing()
        {
            CloseKeyboard();
            ResetFocus();
        }

        private void ResetFocus()
        {
            nissEditText.ClearFocus();
        }

        private void BackBtnOnClick(object sender, EventArgs e)
        {
            ViewModel.CloseCommand.Execute();
        }

        /// <summary>
        /// A touch on the root layout only hides the keyboard; unlike EndEditing, it leaves focus
        /// on the field.
        /// </summary>
        private void OnTopLayoutTouched(object sender, EventArgs e)
        {
            GlobalEndEditing(sender);
        }

        private void OnNissValidationCanExecuteChanged(object sender, EventArgs e)
        {
            // Continue is enabled exactly when the validation command can execute.
            continueBtn.Enabled = ViewModel.NissValidationCommand.CanExecute();
        }

        private void OnNissValidated(object sender, ValidationResult result)
        {
            // The validation result's GlobalState becomes the field's visual state.
            nissEditText.SetState(result.GlobalState);
        }

        private void GlobalEndEditing(object sender)
        {
            CloseKeyboard();
        }

        private void GoToFailedScreenReverseCommandOnExecuted(object sender, CardManagementActionType e)
        {
            // A failed card action marks the field as an error. Continue stays disabled, as set on
            // click, until CanExecuteChanged re-enables it.
            nissEditText.SetState(InputState.Error);
        }

        private void GoToSuccessScreenReverseCommandExecuted(object sender, CardManagementActionType e)
        {
            // A successful action moves on to the result screen through
            // GoToCardActionResultCommand.
            ViewModel.GoToCardActionResultCommand.Execute();
        }

        private void OnFocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // Only focus changes on the inner edit text count. Gaining or losing focus forces a
            // Niss change notification on the view model.
            if (sender == nissEditText.CustomEditText)
            {
                ViewModel.RaisePropertyChanged(nameof(ViewModel.Niss));
            }
        }

        private void OnNissTextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void ContinueBtnOnClick(object sender, EventArgs e)
        {
            // Logs the click event for the current action type and runs the matching command. An
            // unknown type throws before the button is disabled.
            switch (ViewModel.CardActionManagerNavParam.ActionType)
            {
                case CardManagementActionType.Block:
                    analyticsService.TrackEvent(AnalyticsStrings.ClickBlockCardButton);

                    ViewModel.BlockCardCommand.Execute();
                    break;
                case CardManagementActionType.Suspend:
                    analyticsService.TrackEvent(AnalyticsStrings.ClickSuspendCardButton);

                    ViewModel.SuspensionCardCommand.Execute();
                    break;
                case CardManagementActionType.Activate:
                    analyticsService.TrackEvent(AnalyticsStrings.ClickActivateCardButton);

                    ViewModel.ActivateCardCommand.Execute();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Disabling the button blocks repeated taps while the command runs. Only
            // CanExecuteChanged turns it back on.
            continueBtn.Enabled = false;
        }

        /// <summary>
        /// Each entry simply calls SetState with its own key. Prepare uses this map to re-apply a
        /// non-Default state.
        /// </summary>
        Dictionary<InputState, Action<CustomEditControlLayout>>
           performStates = new Dictionary<InputState, Action<CustomEditControlLayout>>()
           {
                { InputState.Default, (CustomEditControlLayout editText)=> { editText.SetState(InputState.Default);} },
                { InputState.Valid, (CustomEditControlLayout editText)=> { editText.SetState(InputState.Valid);} },
                { InputState.Error, (CustomEditControlLayout editText)=> { editText.SetState(InputState.Error);} }
           };
    }
}
