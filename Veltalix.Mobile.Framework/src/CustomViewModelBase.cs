/*
 * Base view model that runs loading work with busy tracking, loading and loaded events, and error
 * routing through an injected handler. LoadAsync and SafeExecute both set IsLoading while the work
 * runs and clear it, along with the reload flag, in finally. Failures go to
 * RaiseLoadingErrorEvent, which passes them to ErrorHandler and then raises ErrorRaised. A single
 * cancellation source is shared: GetCancellationToken cancels the previous source and issues a
 * fresh token, while CancelToken cancels it and drops it.
 */
using Veltalix.Mobile.Framework.Error;
using System;
using System.Threading;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;

namespace Veltalix.Mobile.Framework
{
    public abstract class CustomViewModelBase : ViewModelBase
    {
        private CancellationTokenSource _cts;

        private bool _isLoading;
        public bool IsLoading
        {
            get => _isLoading;
            protected set => Set(ref _isLoading, value);
        }

        private bool _shouldReload;
        public bool ShouldReload
        {
            set => _shouldReload = value;
        }

        public IErrorHandler ErrorHandler { get; }

        protected CustomViewModelBase(IErrorHandler errorHandler)
        {
            ErrorHandler = errorHandler;
        }

        public event EventHandler Loading;
        public event EventHandler Loaded;
        public event EventHandler<ErrorRaisedEventArgs> ErrorRaised;

        /// <summary>
        /// Unlike SafeExecute, this does not check IsLoading, so calls can overlap. When
        /// shouldCatchException is false the exception is rethrown after finally has cleared the
        /// flags. When shouldRaiseLoadingEvents is false, IsLoading is still toggled.
        /// </summary>
        public async Task LoadAsync(bool shouldRaiseLoadingEvents = true, bool shouldCatchException = true)
        {
            try
            {
                if (shouldRaiseLoadingEvents)
                    RaiseLoadingEvent();
                // Loading is raised before IsLoading becomes true, which is the reverse of the
                // order in SafeExecute.
                IsLoading = true;
                await LoadDataAsync();
                if (shouldRaiseLoadingEvents)
                    RaiseLoadedEvent();
            }
            catch (Exception ex)
            {
                if (shouldCatchException)
                {
                    RaiseLoadingErrorEvent(this, ex);
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                IsLoading = false;
                ShouldReload = false;
            }
        }

        /// <summary>
        /// Each call cancels the token handed out before, so only the latest caller's work stays
        /// uncancelled. An ObjectDisposedException from Cancel is ignored.
        /// </summary>
        public CancellationToken GetCancellationToken()
        {
            try
            {
                _cts?.Cancel();
            }
            catch (ObjectDisposedException)
            {
            }
            finally
            {
                _cts = new CancellationTokenSource();
            }
            return _cts.Token;
        }

        public void CancelToken()
        {
            try
            {
                _cts?.Cancel();
            }
            catch (ObjectDisposedException)
            {
            }
            finally
            {
                _cts = null;
            }
        }

        protected async Task SafeExecute(Func<Task> asynchronousAction, bool raiseLoadEvents = true)
        {
            // A call made while any load is in progress returns at once without running the
            // action.
            if (IsLoading)
                return;
            try
            {
                IsLoading = true;
                if (raiseLoadEvents)
                    RaiseLoadingEvent();
                await asynchronousAction();
                if (raiseLoadEvents)
                    RaiseLoadedEvent();
            }
            catch (Exception e)
            {
                // Every exception is routed to the handler here; SafeExecute never rethrows.
                RaiseLoadingErrorEvent(this, e);
            }
            finally
            {
                IsLoading = false;
                ShouldReload = false;
            }
        }

        protected virtual Task LoadDataAsync()
        {
            return Task.FromResult(0);
        }

        protected void RaiseLoadingEvent()
        {
            Loading?.Invoke(this, new EventArgs());
        }

        protected void RaiseLoadedEvent()
        {
            Loaded?.Invoke(this, new EventArgs());
        }

        protected virtual void RaiseLoadingErrorEvent(object sender, Exception ex)
        {
            // Handle runs before subscribers are notified, so if it throws, ErrorRaised is not
            // raised.
            ErrorHandler.Handle(ex);
            ErrorRaised?.Invoke(
                sender,
                new ErrorRaisedEventArgs(ex));
        }
    }
}
