/*
 * Base activity for the app's screens. OnCreate opens shared preferences, sets the layout from
 * ActivityLayoutId, lets subclasses find views in GetComponents and marks the window secure.
 * Between OnResume and OnPause the activity is flagged active and listens on the MvvmLight
 * messenger for universe changes, rerunning AdaptActivityToUniverse when one arrives. It also owns
 * a single progress dialog, forwards permission results to Xamarin.Essentials, adds fragments
 * tagged by class name, and bridges OnActivityResult to a TaskCompletionSource so callers can
 * await another activity's result. OnPause and OnStop unsubscribe; OnDestroy, and Dispose when
 * disposing, run Cleanup, which also releases the dialog.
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
using Veltalix.Mobile.TalviDor.Android.Enums;
using Veltalix.Mobile.TalviDor.Android.Helpers;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Base;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using System.Linq;
using System.Threading.Tasks;
using Veltalix.Mobile.TalviDor.Android.Services.GPay;
using Veltalix.Mobile.TalviDor.Android.Interfaces;

namespace Veltalix.Mobile.TalviDor.Android.Views.Activities.Base
{
    public abstract class ActivityBase : AppCompatActivity
    {
        #region Fields

        /// <summary>
        /// The one progress dialog this activity shows, or null when none exists.
        /// ShowProgressDialog creates it only when null, and HideProgressDialog and
        /// ReleaseResources set it back to null.
        /// </summary>
        private ProgressDialog _progressDialog;
        private object _messengerToken;
        /// <summary>
        /// Request code whose OnActivityResult completes _activityResultTaskCompletion. It starts
        /// at 0, so until SetActivityResultTaskCompletion is called, a result with request code 0
        /// completes the initial source below.
        /// </summary>
        int _activityRequestCode = 0;
        TaskCompletionSource<ActivityResultValue> _activityResultTaskCompletion = new TaskCompletionSource<ActivityResultValue>();

        #endregion Fields

        #region Properties

        /// <summary>
        /// True from OnResume until OnPause; ShowProgressDialog shows nothing while it is false.
        /// </summary>
        public bool IsActive { get; private set; }

        /// <summary>
        /// Returning -1 skips SetContentView in OnCreate.
        /// </summary>
        protected abstract int ActivityLayoutId { get; }

        protected IErrorHandler ErrorHandler => SimpleIoc.Default.GetInstance<IErrorHandler>();

        protected IUniverseManager UniverseManager => SimpleIoc.Default.GetInstance<IUniverseManager>();

        /// <summary>
        /// Whether the app has been dismissed from Android's ask for permissions
        /// </summary>
        protected bool PermissionWasRequested { get; set; }

        /// <summary>
        /// Private preferences opened in OnCreate; stays null if BaseContext was null, and
        /// SupressFirstRun then writes nothing.
        /// </summary>
        protected ISharedPreferences SharedPreferences { get; private set; }

        #endregion Properties
        /// <summary>
        /// Sets PermissionWasRequested first, then hands the result to Xamarin.Essentials so
        /// permission requests it started can complete, and finally to the base activity.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            PermissionWasRequested = true;
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        #region Activity Methods

        public override void OnBackPressed()
        {

            if (SupportFragmentManager.Fragments.Count > 0)
            {
                // Only the last fragment implementing IBackButtonListener is notified; if none
                // implements it, no fragment is notified. The activity back handling still runs after
                // the fragment's.
                var fragment = SupportFragmentManager.Fragments.LastOrDefault(f => f is IBackButtonListener);
                var bf = (IBackButtonListener)fragment;
                bf?.OnBackPressed();
            }

            base.OnBackPressed();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Loaded before GetComponents runs, so subclass code there can read the preferences.
            SharedPreferences = BaseContext?.GetSharedPreferences("SharedPreferencesName", FileCreationMode.Private);
            base.OnCreate(savedInstanceState);

            if (ActivityLayoutId != -1)
            {
                SetContentView(ActivityLayoutId);
            }
            // Runs after SetContentView so layout views can be looked up; in the generic subclass
            // it runs before ViewModel is assigned.
            GetComponents();
            // FLAG_SECURE makes Android treat the window content as secure, keeping it out of
            // screenshots and non-secure displays.
            Window?.AddFlags(WindowManagerFlags.Secure);
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Set before subclass OnResume code, which calls base first, so ShowProgressDialog
            // works from there.
            IsActive = true;

            UIHelper.ChangeStatusBarColor(this, Color.White, StatusBarStyle.Light);
            // Refreshed on every resume because universe-change messages are not received while
            // paused.
            AdaptActivityToUniverse();
            SubscribeToEvents();
        }

        protected override void OnPause()
        {
            // Cleared before unsubscribing, so a ShowProgressDialog call from this point on does
            // nothing.
            IsActive = false;
            UnsubscribeFromEvents();
            base.OnPause();
        }

        protected override void OnStop()
        {
            // Unsubscribe runs from OnPause, OnStop and Cleanup, so overrides must tolerate
            // repeated calls.
            UnsubscribeFromEvents();
            base.OnStop();
        }

        protected override void OnDestroy()
        {
            Cleanup();
            base.OnDestroy();
        }

        /// <summary>
        /// Combined with OnDestroy, Cleanup can run twice. ReleaseResources nulls the dialog, so a
        /// second call has nothing left to release.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Cleanup();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Subclass overrides call base.Cleanup to keep the messenger unregistration and the dialog
        /// release.
        /// </summary>
        protected virtual void Cleanup()
        {
            UnsubscribeFromEvents();
            ReleaseResources();
        }

        protected virtual void ReleaseResources()
        {
            _progressDialog?.Dismiss();
            _progressDialog?.Dispose();
            _progressDialog = null;
        }

        #endregion Activity Methods

        #region Other Methods

        protected virtual void SubscribeToEvents()
        {
            // Any GenericMessage<UniverseType>, whatever universe it carries, triggers
            // AdaptActivityToUniverse.
            Messenger.Default.Register<GenericMessage<UniverseType>>(this, _messengerToken, OnUniverseChangeMessageReceived);
        }

        protected virtual void UnsubscribeFromEvents()
        {
            Messenger.Default.Unregister<GenericMessage<UniverseType>>(this, _messengerToken);
            _messengerToken = null;
        }

        protected virtual void AdaptActivityToUniverse()
        { }

        protected virtual void GetComponents() { }
        #endregion Other Methods

        #region privateMethods

        void OnUniverseChangeMessageReceived(GenericMessage<UniverseType> m)
        {
            AdaptActivityToUniverse();
        }

        #endregion

        /// <summary>
        /// Stores IsFirstRun as false; Apply writes to disk asynchronously.
        /// </summary>
        public void SupressFirstRun()
        {
            ISharedPreferencesEditor editor = SharedPreferences?.Edit();
            editor?.PutBoolean("IsFirstRun", false);
            editor?.Apply();
        }

        #region UserDialogs
        public void ShowProgressDialog(string message = null, string title = null, bool cancelable = false)
        {
            if (this == null)
            {
                return;
            }

            // Showing a dialog on a paused, destroyed or finishing activity can fail with a
            // window-token exception, so such calls return early.
            if (!IsActive || IsDestroyed || IsFinishing)
                return;

            message = message ?? Strings.LoadingInProgressKey;
            title = title ?? Strings.PleaseWayKey;

            // When a dialog already exists the call does nothing, so a new message or title does
            // not replace the one on screen.
            if (_progressDialog == null)
            {
                _progressDialog = new ProgressDialog(this, Resource.Style.ProgressDialogCustom);
                _progressDialog.SetCanceledOnTouchOutside(cancelable);
                _progressDialog.SetCancelable(cancelable);
                _progressDialog.SetTitle(title);
                _progressDialog.SetMessage(message);
                _progressDialog.Window?.SetDimAmount(0);
                _progressDialog.Show();
            }
        }

        public void HideProgressDialog()
        {
            // On a destroyed or finishing activity the dialog is disposed without Dismiss and the
            // field is cleared.
            if (this == null || IsDestroyed || IsFinishing)
            {
                _progressDialog?.Dispose();
                _progressDialog = null;
                return;
            }

            // Only a dialog that is currently showing is dismissed and released. The finally block
            // clears the field even if Dismiss throws.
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
        /// Completes the wait that SetActivityResultTaskCompletion registered for this request code.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Results with any other request code are ignored. TrySetResult does nothing on a
            // source that is already completed or cancelled, so a second result with the same code
            // is dropped.
            if (requestCode == _activityRequestCode)
            {
                _activityResultTaskCompletion?.TrySetResult(new ActivityResultValue(resultCode, data));
            }
        }

        internal void SetActivityResultTaskCompletion(int requestCode, TaskCompletionSource<ActivityResultValue> taskCompletionSource)
        {
            // Only one wait is tracked at a time, and registering a different source cancels the
            // previous one. Example: A waits on code 10, then B registers code 20; A's awaiter
            // sees cancellation, and only a result for 20 completes B.
            if (_activityResultTaskCompletion != taskCompletionSource)
                _activityResultTaskCompletion?.TrySetCanceled(); // Cancel any ongoing operation

            _activityRequestCode = requestCode;
            _activityResultTaskCompletion = taskCompletionSource;            
        }

        #endregion

        #region Fragments

        public void AddFragment(int resourceLayoutId, FragmentBase fragment)
        {
            // The fragment's Java class name is its tag, so this method adds at most one fragment
            // per class. A second call with the same class does nothing.
            string fragmentName = fragment.Class.Name;
            var currentFragment = SupportFragmentManager.FindFragmentByTag(fragmentName) as FragmentBase;

            if (currentFragment == null)
            {
                using (var transaction = SupportFragmentManager.BeginTransaction())
                {
                    // Put on the back stack so Back removes it. CommitAllowingStateLoss lets the
                    // commit proceed after state was saved, though that change may then not be
                    // restored.
                    transaction.Add(resourceLayoutId, fragment, fragmentName)
                            .AddToBackStack(null)
                            .CommitAllowingStateLoss();
                }
            }
        }
        public void RemoveFragment(FragmentBase fragment)
        {
            if (fragment == null)
            {
                return;
            }

            using (var transaction = SupportFragmentManager.BeginTransaction())
            {
                transaction.Remove(fragment)
                        .CommitAllowingStateLoss();
            }
        }

        #endregion Fragments

        #region Methods

        protected void DisplayKeyboard(View view)
        {
            var imm = GetSystemService(Context.InputMethodService) as InputMethodManager;
            imm?.ShowSoftInput(view, ShowFlags.Implicit);

        }

        protected void CloseKeyboard()
        {
            var imm = GetSystemService(Context.InputMethodService) as InputMethodManager;
            // The decor view's window token lets the keyboard be hidden whichever view in the
            // window holds it.
            imm?.HideSoftInputFromWindow(Window?.DecorView.WindowToken, HideSoftInputFlags.None);           
        }

        #endregion Methods
    }
}
