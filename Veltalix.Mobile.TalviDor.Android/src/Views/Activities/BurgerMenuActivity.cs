/*
 * Presents a side menu screen whose list, username label and language buttons drive navigation and
 * culture changes through the bound view model. OnCreate resolves the analytics service from
 * SimpleIoc if it is not already set, sets a white light status bar, attaches the menu adapter to
 * the recycler view, then looks up the label, language, close and version views. OnResume starts
 * an asynchronous view-model load unless the base reports an error, and when loading completes the
 * username and adapter items are refilled. Tapped rows are routed by their menu type to view-model
 * commands, while the language buttons switch culture, store it and broadcast a reload message.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.Widget;
using AndroidX.CardView.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Veltalix.Mobile.Framework.Helpers;
using Veltalix.Mobile.TalviDor.Android.Enums;
using Veltalix.Mobile.TalviDor.Android.Helpers;
using Veltalix.Mobile.TalviDor.Android.Localization;
using Veltalix.Mobile.TalviDor.Android.Views.Activities.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Localization.Interfaces;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.ViewModels.Messages;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Essentials;

namespace Veltalix.Mobile.TalviDor.Android.Views.Activities
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class BurgerMenuActivity : ActivityBase<BurgerMenuViewModel>
    {
        private TalviDor.Services.Interfaces.IAnalyticsService analyticsService;
        private BurgerMenuItemCellAdapter _adapter;
        private RecyclerView _recyclerView;
        private TextView _usernameLabel;
        private Button _frenchLanguageBtn;
        private Button _dutchLanguageBtn;
        private ImageButton _closeBtn;

        protected override int ActivityLayoutId => Resource.Layout.activity_burger_menu;

        protected override void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The service is resolved only while the field is still null, so a value already
            // assigned is kept; the language handlers call it without a null check.
            if(analyticsService == null)
            {
                analyticsService = SimpleIoc.Default.GetInstance<TalviDor.Services.Interfaces.IAnalyticsService>();
            }
            UIHelper.ChangeStatusBarColor(this, Color.White, StatusBarStyle.Light);
            SetupMenuItems();
            SetupUI();
        }

        private void OnViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ViewModel.Username))
            {
                _usernameLabel.Text = ViewModel.Username;
            }
        }

        private void SetupUI()
        {
            _usernameLabel = FindViewById<TextView>(Resource.Id.UsernameLabel);
            _frenchLanguageBtn = FindViewById<Button>(Resource.Id.FrenchLanguageBtn);
            _dutchLanguageBtn = FindViewById<Button>(Resource.Id.DutchLanguageBtn);
            _closeBtn = FindViewById<ImageButton>(Resource.Id.CloseBtn);
            TextView versionText = FindViewById<TextView>(Resource.Id.VersionText);

            if (versionText != null)
            {
                // Displays the version, then the build in parentheses, for example "2.3 - (145)";
                // the version label may be absent from the layout, hence the null check.
                versionText.Text = AppInfo.Version + " - (" + AppInfo.BuildString + ")";
            }
        }

        private void SetupMenuItems()
        {
            _adapter = new BurgerMenuItemCellAdapter();

            _recyclerView = FindViewById<RecyclerView>(Resource.Id.BurgerMenuItemsRecyclerView);

            _recyclerView.SetAdapter(_adapter);
            _recyclerView.SetLayoutManager(new LinearLayoutManager(this.BaseContext));
        }

        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();

            // These handlers use the adapter and buttons assigned in OnCreate, so those fields
            // must already be set when this runs.
            _closeBtn.Click += CloseBtnOnClick;
            _adapter.ItemClick += OnItemClick;
            _frenchLanguageBtn.Click += SetAppCultureInfoToFrench;
            _dutchLanguageBtn.Click += SetAppCultureInfoToDutch;
        }

        protected override void UnsubscribeFromEvents()
        {
            base.UnsubscribeFromEvents();

            _closeBtn.Click -= CloseBtnOnClick;
            _adapter.ItemClick -= OnItemClick;
            _frenchLanguageBtn.Click -= SetAppCultureInfoToFrench;
            _dutchLanguageBtn.Click -= SetAppCultureInfoToDutch;

        }

        protected override void OnResume()
        {
            base.OnResume();
            // No load is started while the base reports an error; otherwise the load runs without
            // being awaited, and any exception it raises goes to the view model's error handler.
            if (!base.HasError)
            {
                ViewModel.LoadAsync(true, true).FireAndForgetSafeAsync(ViewModel.ErrorHandler);
            }
        }

        protected override void OnViewModelLoaded(object sender, EventArgs args)
        {

            // ViewModel is read null-conditionally here, so a missing view model leaves the label
            // empty and passes null to UpdateItems.
            _usernameLabel.Text = ViewModel?.Username;

            _adapter.UpdateItems(ViewModel?.GetMenuItems());
            _recyclerView.SetAdapter(_adapter);

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _adapter.Dispose();
            }
            base.Dispose(disposing);
        }

        private void OnShowHelp()
        {
            ViewModel.ShowHelpCommand.ExecuteAsync().FireAndForgetSafeAsync(ViewModel.ErrorHandler);
        }

        private void OnShowTermsAndConditions()
        {
            DisplayAcceptancePage();
        }

        private void DisplayAcceptancePage()
        {
            this.ViewModel.OpenTermsAcceptanceCommand.Execute(null);
        }

        private void OnItemClick(object sender, Recyclers.Adapters.Base.AdapterPositionEventArgsBase<ViewModels.ViewModels.Items.BurgerMenuItemViewModel> e)
        {
            // LanguageSelection and Settings match but do nothing, and any menu type not listed is
            // ignored as well.
            switch (e.ItemViewModel.Type)
            {
                case BurgerMenuType.Home:
                    ViewModel.GoToHomeCommand.Execute(null);
                    break;
                case BurgerMenuType.CardsManager:
                    ViewModel.OpenCardManagementCommand.Execute(null);
                    break;
                case BurgerMenuType.LanguageSelection:
                    break;
                case BurgerMenuType.Help:
                    OnShowHelp();
                    break;
                case BurgerMenuType.Settings:
                    break;
                case BurgerMenuType.Logout:
                    // Logout is not awaited; if disconnecting throws, the exception goes to the
                    // view model's error handler and the pre-connect navigation after it is not
                    // reached.
                    LogoutAsync().FireAndForgetSafeAsync(ViewModel.ErrorHandler);
                    break;
                case BurgerMenuType.TermsAndConditions:
                    OnShowTermsAndConditions();
                    break;
            }
        }

        public override void Finish()
        {
            // The cleanup message is sent before the base finish, and the slide transition is set
            // after it so that it applies to this activity's exit.
            Messenger.Default.Send(new CleanUpAfterBurgerMenuClosedMessage());

            base.Finish();

            OverridePendingTransition(Resource.Animation.slide_anim_left_to_right, Resource.Animation.slide_anim_left_to_right_step_2);
        }

        private async Task LogoutAsync()
        {
            // The progress dialog is shown before the disconnect is awaited, and navigation to the
            // pre-connect screen happens only once the disconnect completes.
            this.ShowProgressDialog(Strings.LogoutInProgressText);
            await ViewModel.DisconnectAsyncCommand.ExecuteAsync();
            ViewModel.GoToPreConnectCommand.Execute(null);
        }


        private void CloseBtnOnClick(object sender, EventArgs e)
        {
            ViewModel.GoToHomeCommand.Execute(null);
        }

        void SetAppCultureInfoToDutch(object sender, EventArgs e)
        {
            analyticsService.TrackEvent(AnalyticsStrings.ClickMenuLanguage(AnalyticsStrings.Nl));
            SetAppCultureInfoManually("nl-BE");
        }

        void SetAppCultureInfoToFrench(object sender, EventArgs e)
        {
            analyticsService.TrackEvent(AnalyticsStrings.ClickMenuLanguage(AnalyticsStrings.Fr));
            SetAppCultureInfoManually("fr-BE");
        }
        /// <summary>
        /// The culture is switched only when the registered ILocalize is the Android
        /// implementation, but the key is stored under "language" in preferences in every case,
        /// this menu's items are rebuilt and a reload message goes out through the default
        /// messenger.
        /// </summary>
        private void SetAppCultureInfoManually(string localizationKey)
        {
            if (SimpleIoc.Default.GetInstance<ILocalize>() is AndroidLocalize alocal)
                alocal.SetAppCultureInfoManually(localizationKey);

            Preferences.Set("language", localizationKey);

            _adapter.UpdateItems(ViewModel?.GetMenuItems());

            Messenger.Default.Send(new ReloadDataWithNewLangMessage());
        }
    }
}
