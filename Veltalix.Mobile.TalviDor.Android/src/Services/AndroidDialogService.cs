/*
 * Shows native Android alert dialogs on the current activity, and the async variants let callers
 * await the user's button press. Each method first checks that the activity's root view is shown,
 * and returns without a dialog if it is not (false for the confirmation variant). The async
 * methods build a dialog, show it, and complete a TaskCompletionSource from a button click
 * handler. The dialogs are not cancelable, and the button handlers are the only code that
 * completes the returned task.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Veltalix.Mobile.TalviDor.Android.Helpers;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Java.Lang;
using CrossCurrentActivity = Plugin.CurrentActivity.CrossCurrentActivity;

namespace Veltalix.Mobile.TalviDor.Android.Services
{
	public class AndroidDialogService : IDialogService
	{
		public void Show(View view)
		{
			var activity = CrossCurrentActivity.Current.Activity;
			// The null-conditional chain yields null when any link is missing, and null != true,
			// so a missing activity or window skips the dialog just as a hidden view does.
			if (activity?.Window?.DecorView?.RootView?.IsShown != true)
				return;

			var alert = new AlertDialog.Builder(activity, Resource.Style.AppTheme_AlertDialog).SetView(view);
			var dialog = alert.Create();
			dialog.Show();
		}

		public async Task ShowAsync(string title, string message, string ok, CancellationToken ct)
		{
			var activity = CrossCurrentActivity.Current.Activity;

			if (activity?.Window?.DecorView?.RootView?.IsShown != true)
				return;

			var tcs = new TaskCompletionSource<object>();

			var looper = Application.Context.GetMainLooper();

			// The dialog is built only after the main looper is awaited, using an awaiter
			// extension that is available to this file.
			await looper;

			var builder = new AlertDialog.Builder(activity, Resource.Style.AppTheme_AlertDialogWithCustomHighFontSize);
			builder
				.SetTitle(title)
				.SetMessage(message)
				.SetCancelable(false)
				.SetNeutralButton(ok, (sender, e) => tcs.TrySetResult(false));

			var alerd = builder.Create();
			alerd.Show();
			
			await tcs.Task;
		}

		public async Task ShowErrorAsync(string message, CancellationToken ct)
		{
			var activity = CrossCurrentActivity.Current.Activity;

			if (activity?.Window?.DecorView?.RootView?.IsShown != true)
				return;

			var tcs = new TaskCompletionSource<object>();

			var looper = Application.Context.GetMainLooper();

			await looper;

			var builder = new AlertDialog.Builder(activity, Resource.Style.AppTheme_AlertDialogWithCustomHighFontSize);
			builder
				.SetTitle(Strings.DialogService_Info_ErrorMessage)
				.SetMessage(message)
				.SetCancelable(false)
				.SetNeutralButton(Strings.DialogService_ButtonError_Ok, (sender, e) => tcs.TrySetResult(false));

			var alerd = builder.Create();
			alerd.Show();

			await tcs.Task;
		}

		/// <summary>
		/// Returns true when the positive button is pressed and false when the negative button is
		/// pressed.
		/// </summary>
		public async Task<bool> ShowAsync(string title, string message, string cancel, string ok, bool isDestructive, CancellationToken ct)
		{
			var activity = CrossCurrentActivity.Current.Activity;

			if (activity?.Window?.DecorView?.RootView?.IsShown != true)
				return default;

			var tcs = new TaskCompletionSource<bool>();

			var looper = Application.Context.GetMainLooper();

			await looper;

			var builder = new AlertDialog.Builder(activity, Resource.Style.AppTheme_AlertDialogWithCustomHighFontSize);
			builder
				.SetTitle(title)
				.SetMessage(message)
				.SetCancelable(false)
				.SetNegativeButton(cancel, (sender, e) => tcs.TrySetResult(false))
				.SetPositiveButton(ok, (sender, e) => tcs.TrySetResult(true));

			var dialog = builder.Create();
			dialog.Show();

			// GetButton is called after Show, because the dialog's buttons exist only once it has
			// been shown.
			if (isDestructive)
				dialog.GetButton((int)DialogButtonType.Positive).SetTextColor(Color.Red);

			return await tcs.Task;
		}

		/// <summary>
		/// Bridges a Java cancel callback to a managed Action, and a null action makes OnCancel do
		/// nothing.
		/// </summary>
		private class AlertDialogListener : Java.Lang.Object, IDialogInterfaceOnCancelListener
		{
			private readonly Action _onCancel;

			public AlertDialogListener(Action onCancel)
			{
				_onCancel = onCancel;
			}

			public void OnCancel(IDialogInterface dialog)
			{
				_onCancel?.Invoke();
			}
		}
	}
}
