/*
 * Provides the base classes for the app's Android fragments. The non-generic FragmentBase ties
 * event wiring to the lifecycle: OnResume subscribes to universe-change messages unless already
 * subscribed, OnPause or OnStop unsubscribe and detach the registered Bindings, and OnDestroy or
 * Dispose release the progress dialog. FragmentBase<T> resolves its view model lazily from the IoC
 * container. It extends the same subscribe/unsubscribe pair with the view model's Loading, Loaded
 * and ErrorRaised events, and cancels the view model's token on each unsubscribe. ShopFragment
 * inflates a layout chosen by subclasses and shows or collapses its root view to follow
 * IsShopEnabled.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Views.InputMethods;
using GalaSoft.MvvmLight.Helpers;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Java.IO;
using Veltalix.Mobile.Framework;
using Veltalix.Mobile.Framework.Extensions;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base;

namespace Veltalix.Mobile.TalviDor.Android.Views.Fragments.Base
{
    public abstract class FragmentBase<T> : FragmentBase where T : ViewModelBase
    {
        #region Fields

        T _viewModel;

        #endregion

        #region Properties

        /// <summary>
        /// Resolved on first read and cached, so subscription, unsubscription and cleanup all act
        /// on the same instance; override GetViewModel to change where it comes from.
        /// </summary>
        public T ViewModel => _viewModel ?? (_viewModel = GetViewModel());

        protected virtual Framework.Error.IErrorHandler ErrorHandler => ViewModel.ErrorHandler;

        /// <summary>
        /// Set true when the view model raises an error, and reset to false when it next finishes
        /// loading.
        /// </summary>
        protected bool HasError { get; set; }

        /// <summary>
        /// Return false to keep the view model alive, because Cleanup calls ViewModel.Cleanup only
        /// when this is true.
        /// </summary>
        protected virtual bool CleanViewModel => true;

        #endregion

        #region Methods

        protected virtual T GetViewModel()
        {
            return SimpleIoc.Default.GetInstance<T>();
        }
        #endregion

        #region Overrides

        public override void OnResume()
        {
            base.OnResume();
        }

        /// <summary>
        /// Runs this class's Cleanup before the base OnDestroy, which runs the base Cleanup;
        /// ReleaseResources is therefore called twice, and overrides must tolerate repeated calls.
        /// </summary>
        public override void OnDestroy()
        {
            Cleanup();
            base.OnDestroy();
        }

        #endregion

        #region Events

        /// <summary>
        /// Adds the view-model handlers after the base messenger registration;
        /// UnsubscribeFromEvents removes the same three handlers, so the two lists must change
        /// together.
        /// </summary>
        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();

            ViewModel.Loading +=
                OnViewModelLoading;

            ViewModel.Loaded +=
                OnViewModelLoaded;

            ViewModel.ErrorRaised +=
                OnViewModelErrorRaised;
        }

        protected override void UnsubscribeFromEvents()
        {
            base.UnsubscribeFromEvents();

            ViewModel.Loading -=
                OnViewModelLoading;

            ViewModel.Loaded -=
                OnViewModelLoaded;

            ViewModel.ErrorRaised -=
                OnViewModelErrorRaised;

            // Runs on every unsubscribe (pause, stop or cleanup), so view-model work tied to the
            // token is cancelled whenever the fragment stops listening.
            ViewModel.CancelToken();
        }

        protected virtual void OnViewModelLoading(object sender, System.EventArgs e)
        {

        }

        protected virtual void OnViewModelLoaded(object sender, System.EventArgs args)
        {
            HasError = false;
        }

        /// <summary>
        /// HasError is set before the null check, so a null Exception still marks the error before
        /// throwing.
        /// </summary>
        protected virtual void OnViewModelErrorRaised(object sender, Framework.Error.ErrorRaisedEventArgs args)
        {
            HasError = true;

            if (args.Exception == null)
            {
                throw new System.ArgumentNullException(nameof(args.Exception));
            }

            // An exception whose InnerException is a Java IOException with message "Canceled"
            // returns without reporting. One without such an inner exception has isIOEx false and
            // goes to ReportExceptionCommand.
            var ex = args.Exception.InnerException as IOException;
            bool isIOEx = ex != null;
            var exMessage = (ex)?.Message ?? string.Empty;
            bool isCancelEx = isIOEx && exMessage.IsEqualTo("Canceled");

            if (isCancelEx)
            {
                return;
            }

            ViewModel.ReportExceptionCommand.Execute(args.Exception);
        }

        void Cleanup()
        {
            ReleaseResources();

            if (CleanViewModel)
            {
                ViewModel?.Cleanup();
            }
        }

        #endregion
    }

    public abstract class FragmentBase : AndroidX.Fragment.App.Fragment
    {
        #region Fields

        /// <summary>
        /// Passed to both Register and Unregister so the handler is added and removed under the
        /// same key; reset to null after unregistering.
        /// </summary>
        object _messengerToken;

        /// <summary>
        /// True between SubscribeToEvents and UnsubscribeFromEvents; every lifecycle caller checks
        /// it so handlers are never added twice or removed when absent.
        /// </summary>
        bool _hasActiveEvents;

        /// <summary>
        /// At most one dialog exists at a time, because ShowProgressDialog creates one only while
        /// this is null.
        /// </summary>
        global::Android.App.ProgressDialog _progressDialog;

        #endregion

        #region Properties

        /// <summary>
        /// True between OnResume and OnPause; ShowProgressDialog does nothing while it is false.
        /// </summary>
        public bool IsActive { get; private set; }

        /// <summary>
        /// Subclasses add bindings here; each UnsubscribeFromEvents detaches and clears them, so
        /// bindings must be recreated after every resume.
        /// </summary>
        protected List<Binding> Bindings { get; } = new List<Binding>();

        protected bool HasActiveEvents
        {
            get { return _hasActiveEvents; }
            private set
            {
                if (_hasActiveEvents != value)
                {
                    _hasActiveEvents = value;
                }
            }
        }

        #endregion

        #region Overrides

        public override void OnResume()
        {
            base.OnResume();

            IsActive = true;
            // Applies the current universe before subscribing, so the view is up to date even if
            // change messages arrived while paused.
            AdaptActivityToUniverse();

            if (!HasActiveEvents)
                SubscribeToEvents();
        }

        public override void OnPause()
        {
            base.OnPause();
            IsActive = false;

            if (HasActiveEvents)
                UnsubscribeFromEvents();
        }

        /// <summary>
        /// After a normal OnPause the flag is already false, so this only unsubscribes when pause
        /// did not.
        /// </summary>
        public override void OnStop()
        {
            if (HasActiveEvents)
                UnsubscribeFromEvents();

            base.OnStop();
        }

        public override void OnDestroy()
        {
            Cleanup();

            base.OnDestroy();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Null message and title fall back to the localized loading strings. If a dialog already
        /// exists the call does nothing, so new text passed to a second call is not shown. A dim
        /// amount of 0 leaves the screen behind undimmed.
        /// </summary>
        public void ShowProgressDialog(string message = null, string title = null, bool cancelable = false)
        {
            if (this == null || !IsActive)
            {
                return;
            }

            if (message == null)
            {
                message = Strings.LoadingInProgressKey;
            }

            if (title == null)
            {
                title = Strings.PleaseWayKey;
            }

            if (_progressDialog == null)
            {
                _progressDialog = new ProgressDialog(Context, AlertDialog.ThemeDeviceDefaultLight);
                _progressDialog.SetCanceledOnTouchOutside(cancelable);
                _progressDialog.SetCancelable(cancelable);

                _progressDialog.SetTitle(title);
                _progressDialog.SetMessage(message);

                _progressDialog.Window?.SetDimAmount(0);

                _progressDialog.Show();
            }
        }

        /// <summary>
        /// Acts only on a showing dialog; the finally block disposes and clears it even if Dismiss
        /// throws, so the next ShowProgressDialog builds a fresh one.
        /// </summary>
        public void HideProgressDialog()
        {
            if (this == null)
            {
                _progressDialog?.Dispose();
                _progressDialog = null;
                return;
            }

            if (_progressDialog != null && _progressDialog.IsShowing)
            {
                try
                {
                    _progressDialog.Dismiss();
                }
                finally
                {
                    _progressDialog?.Dispose();
                    _progressDialog = null;
                }
            }
        }

        /// <summary>
        /// Unlike HideProgressDialog, this dismisses and disposes without checking IsShowing;
        /// overrides should call the base so the dialog is released.
        /// </summary>
        protected virtual void ReleaseResources()
        {
            _progressDialog?.Dismiss();
            _progressDialog?.Dispose();
            _progressDialog = null;
        }

        #endregion

        #region Protected methods

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only managed disposal runs Cleanup; Cleanup checks HasActiveEvents, so it is
                // safe to follow OnDestroy.
                Cleanup();
            }

            base.Dispose(disposing);
        }

        protected virtual void SubscribeToEvents()
        {
            // The false argument is MvvmLight's receiveDerivedMessagesToo, so only exact
            // GenericMessage<UniverseType> messages reach the handler.
            Messenger.Default.Register<GenericMessage<UniverseType>>(
                this,
                _messengerToken,
                false,
                OnUniverseChangeMessageReceived);

            HasActiveEvents = true;
        }

        protected virtual void UnsubscribeFromEvents()
        {
            Messenger.Default.Unregister<GenericMessage<UniverseType>>(
                this,
                _messengerToken);
            _messengerToken = null;

            Bindings.ForEach(b => { b.Detach(); });
            Bindings.Clear();

            HasActiveEvents = false;
        }

        /// <summary>
        /// Needs Activity and View to be non-null, so call it only while attached with a created
        /// view.
        /// </summary>
        protected void CloseKeyboard()
        {
            var imm = Activity.GetSystemService(global::Android.Content.Context.InputMethodService) as InputMethodManager;
            imm?.HideSoftInputFromWindow(View.WindowToken, HideSoftInputFlags.None);
        }

        /// <summary>
        /// Hook run on every resume and on each universe-change message; empty by default.
        /// </summary>
        protected virtual void AdaptActivityToUniverse()
        {
        }

        #endregion

        #region Events

        void Cleanup()
        {
            if (HasActiveEvents)
            {
                UnsubscribeFromEvents();
            }

            ReleaseResources();
        }

        void OnUniverseChangeMessageReceived(GenericMessage<UniverseType> m)
        {
            AdaptActivityToUniverse();
        }

        #endregion

    }

    /// <summary>
    /// Base for a shop panel that subclasses supply through ShopFragmentLayoutId, FindControls and
    /// SetupControls.
    /// </summary>
    public abstract class ShopFragment : FragmentBase
    {
        #region Fields

        bool _isShopEnabled;

        #endregion

        #region Events

        public event EventHandler<int> ItemClick;

        #endregion

        #region Properties

        public bool IsShopEnabled
        {
            get { return _isShopEnabled; }
            // Applies visibility at once if the view exists; OnResume applies it again for values
            // set before the view was created.
            set
            {
                _isShopEnabled = value;
                MakeVisible(_isShopEnabled);
            }
        }

        protected abstract int ShopFragmentLayoutId { get; }

        #endregion

        #region Overrides

        public override global::Android.Views.View OnCreateView(global::Android.Views.LayoutInflater inflater, global::Android.Views.ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            var view = inflater.Inflate(ShopFragmentLayoutId, container, false);
            FindControls(view);
            return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            SetupControls();
            MakeVisible(IsShopEnabled);
        }

        #endregion

        protected abstract void SetupControls();
        protected abstract void FindControls(global::Android.Views.View view);

        /// <summary>
        /// Subclasses attach this to their controls; it raises ItemClick with index 0 whatever was
        /// clicked.
        /// </summary>
        protected void OnClick(object sender, System.EventArgs e)
        {
            ItemClick?.Invoke(this, 0);
        }

        void MakeVisible(bool isVisible)
        {
            if (View != null)
            {
                // Uses Gone rather than Invisible, so a disabled shop takes no layout space.
                View.Visibility = isVisible ? global::Android.Views.ViewStates.Visible : global::Android.Views.ViewStates.Gone;
            }
        }
    }
}
