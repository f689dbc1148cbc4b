/*
 * Adds a view model of type T to the base activity. The view model is resolved from SimpleIoc in
 * OnCreate, loaded without awaiting on every resume, and has its token cancelled on pause and
 * destroy. While resumed, the activity handles the view model's Loading, Loaded and ErrorRaised
 * events plus onboarding and go-back messenger messages. Unsubscribing also detaches and clears
 * Bindings, which Bind refills after each load.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.Framework.Helpers;
using Veltalix.Mobile.TalviDor.Android.Enums;
using Veltalix.Mobile.TalviDor.Android.Helpers;
using Veltalix.Mobile.TalviDor.Android.Interfaces;
using Veltalix.Mobile.TalviDor.Android.Services.GPay;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Base;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.ViewModels;
using Veltalix.Mobile.TalviDor.ViewModels.Messages;
using Veltalix.Mobile.TalviDor.ViewModels.Parameters;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base;
using GalaSoft.MvvmLight.Helpers;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using System.Collections.Generic;

namespace Veltalix.Mobile.TalviDor.Android.Views.Activities.Base
{
    public abstract partial class ActivityBase<T> : ActivityBase where T : ViewModelBase
    {
        #region Properties

        /// <summary>
        /// Set in OnCreate after base.OnCreate, so it is still null while GetComponents runs.
        /// </summary>
        protected virtual T ViewModel { get; set; }

        /// <summary>
        /// Return false to keep Cleanup from calling ViewModel.Cleanup; SimpleIoc's GetInstance
        /// without a key returns the container's shared default instance.
        /// </summary>
        protected virtual bool CleanViewModel => true;

        /// <summary>
        /// Filled by Bind; every unsubscribe detaches each entry and empties the list.
        /// </summary>
        protected List<Binding> Bindings { get; } = new List<Binding>();

        /// <summary>
        /// True from an ErrorRaised event until the next Loaded event.
        /// </summary>
        protected bool HasError { get; private set; }

        #endregion Properties

        #region Override Methods

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            ViewModel = SimpleIoc.Default.GetInstance<T>();

            GetNavigationParameters();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Not awaited, and failures go to the view model's ErrorHandler. The Loading, Loaded
            // and ErrorRaised handlers are already attached, because base.OnResume subscribed them
            // first.
            ViewModel.LoadAsync().FireAndForgetSafeAsync(ViewModel.ErrorHandler);
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Runs after base.OnPause has detached the events and bindings.
            ViewModel.CancelToken();
        }

        protected override void OnDestroy()
        {
            // Cancelled before base.OnDestroy runs Cleanup, which may clean the view model.
            ViewModel.CancelToken();
            base.OnDestroy();
        }

        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();
            Messenger.Default.Register<OnBoardingMessage>(this, OnShowGenericOnBoarding);
            Messenger.Default.Register<GoBackToPreviousScreenMessage>(this, OnReceiveGoBackToPreviousScreen);
            ViewModel.Loading += OnViewModelLoading;
            ViewModel.Loaded += OnViewModelLoaded;
            ViewModel.ErrorRaised += OnViewModelErrorRaised;
        }

        protected override void UnsubscribeFromEvents()
        {
            base.UnsubscribeFromEvents();
            Messenger.Default.Unregister<OnBoardingMessage>(this);
            Messenger.Default.Unregister<GoBackToPreviousScreenMessage>(this);
            ViewModel.Loading -= OnViewModelLoading;
            ViewModel.Loaded -= OnViewModelLoaded;
            ViewModel.ErrorRaised -= OnViewModelErrorRaised;
            // Bind runs again on each Loaded event, so the list is rebuilt after the next load.
            Bindings.ForEach(b =>
            {
                b?.Detach();
            });
            Bindings.Clear();
        }

        protected override void Cleanup()
        {
            if (CleanViewModel)
            {
                ViewModel?.Cleanup();
            }
            base.Cleanup();
        }

        #endregion Override Methods

        #region Other Methods

        /// <summary>
        /// Override this method to programatically bind properties
        /// </summary>
        public virtual void Bind()
        {
        }

        protected virtual void OnViewModelLoading(object sender, System.EventArgs e)
        {
        }

        protected virtual void OnViewModelLoaded(object sender, System.EventArgs args)
        {
            HasError = false;
            Bind();
        }

        protected virtual void OnViewModelErrorRaised(object sender, ErrorRaisedEventArgs args)
        {
            HasError = true;
            // Subclasses override this to adjust their UI and then call base to report the
            // exception.
            ViewModel.ReportExceptionCommand.Execute(args.Exception);
        }

        #endregion Other Methods
        void OnShowGenericOnBoarding(OnBoardingMessage message)
        {
            // Copies each onboarding field from the message into the navigation parameter.
            OnBoardingParameter parameter = new OnBoardingParameter
            {
                OnBoardings = message.OnBoardings,
                ShowGeneral = message.ShowGeneral,
                GeneralPreferenceValue = message.GeneralPreferenceValue,
                ShowInApp = message.ShowInApp,
                InAppPreferenceValue = message.InAppPreferenceValue,
                InAppCsnToAddToWallet = message.InAppCsnToAddToWallet
            };
            ViewModel.GoToOnBoardingCommand.Execute(parameter);
        }

        void OnReceiveGoBackToPreviousScreen(GoBackToPreviousScreenMessage message)
        {
            // Only registered while resumed, so only activities in the resumed state close on this
            // message.
            Finish();
        }
    }
}
