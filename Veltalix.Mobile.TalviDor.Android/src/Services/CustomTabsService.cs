/*
 * Connects to the Chrome Custom Tabs service and opens URLs in a tab tied to a session. The order
 * of calls is Initialize, which requests the binding, then OnCustomTabsServiceConnected, which
 * warms up the client, stores the session and raises SessionStarted. Start is meant to follow that
 * event so the intent uses the live session. Navigation callbacks from the session are only
 * written to the console.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Net;
using AndroidX.Browser.CustomTabs;

namespace Veltalix.Mobile.TalviDor.Android.Services
{
	public class CustomTabsService : CustomTabsServiceConnection
	{
		public static class NavigationEvents
		{
			public const int NAVIGATION_STARTED = CustomTabsCallback.NavigationStarted;
			public const int NAVIGATION_FINISHED = CustomTabsCallback.NavigationFinished;
			public const int NAVIGATION_FAILED = CustomTabsCallback.NavigationFailed;
			public const int NAVIGATION_ABORTED = CustomTabsCallback.NavigationAborted;
			public const int TAB_SHOWN = CustomTabsCallback.TabShown;
			public const int TAB_HIDDEN = CustomTabsCallback.TabHidden;
		}

#pragma warning disable CA2211 // Les champs non constants ne doivent pas être visibles
		/// <summary>
		/// Chrome's package name: both the support check and the binding target it, so no other
		/// browser's Custom Tabs service is used.
		/// </summary>
		private const string ComponentName = "com.android.chrome";
		private CustomTabsSession _session;
		private Context _context;
#pragma warning restore CA2211 // Les champs non constants ne doivent pas être visibles

		public event EventHandler SessionStarted;
		public bool IsInitialized { get; private set; }

		public CustomTabsService(Context context)
		{
			_context = context ?? throw new ArgumentNullException(nameof(context), $"Context is null in {nameof(CustomTabsService)} constructor");
		}

		/// <summary>
		/// These are constructors for the Java interop runtime, and with either of them _context
		/// stays null.
		/// </summary>
		protected CustomTabsService(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public CustomTabsService() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer) { } 

		public static bool IsChromeCustomTabsSupported(Context context)
		{
			if (context == null)
				return false;

			// Asks the package manager whether Chrome exposes the Custom Tabs service action; a
			// null or empty result means the service is not supported.
			var intent = new Intent("android.support.customtabs.action.CustomTabsService");
			intent.SetPackage(ComponentName);

			var resolveInfos = context.PackageManager.QueryIntentServices(intent, 0);

			return resolveInfos != null && resolveInfos.Count > 0;
		}

		public void Initialize()
		{
			CustomTabsClient.BindCustomTabsService(_context, ComponentName, this);

			// This is set right after the bind request, before the connection callback arrives, so
			// a true value does not mean a session exists yet.
			IsInitialized = true;
		}

		public override void OnCustomTabsServiceConnected(ComponentName name, CustomTabsClient client)
		{
			_session = CreateSession(client);
			SessionStarted?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// On disconnect the binding is released and the session is dropped, so a later Start
		/// builds its intent with a null session.
		/// </summary>
		public override void OnServiceDisconnected(ComponentName name)
		{
			_context?.UnbindService(this);
			_session = null;
		}

		public void Start(string uri)
		{
			// Launches with whatever session exists at this moment, which is null before the
			// connection callback.
			CreateIntent(_session)?.LaunchUrl(_context, global::Android.Net.Uri.Parse(uri));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_context = null;
				_session = null;
			}

			base.Dispose(disposing);
		}

		private void OnNavigated(int navigationEvent, Bundle extras)
		{
			switch (navigationEvent)
			{
				case NavigationEvents.NAVIGATION_STARTED:
					System.Console.WriteLine("NavigationEvents: NAVIGATION_STARTED");
					break;
				case NavigationEvents.NAVIGATION_FINISHED:
					System.Console.WriteLine("NavigationEvents: NAVIGATION_FINISHED");
					break;
				case NavigationEvents.NAVIGATION_FAILED:
					System.Console.WriteLine("NavigationEvents: NAVIGATION_FAILED");
					break;
				case NavigationEvents.NAVIGATION_ABORTED:
					System.Console.WriteLine("NavigationEvents: NAVIGATION_ABORTED");
					break;
				case NavigationEvents.TAB_SHOWN:
					System.Console.WriteLine("NavigationEvents: TAB_SHOWN");
					break;
				case NavigationEvents.TAB_HIDDEN:
					System.Console.WriteLine("NavigationEvents: TAB_HIDDEN");
					break;
			}
		}

		private CustomTabsSession CreateSession(CustomTabsClient client)
		{
			// Asks the browser to pre-initialize before the first launch, passing 0 as the flags,
			// and the session then reports navigation to OnNavigated.
			client.Warmup(0);
			return client.NewSession(OnNavigated);
		}

		private CustomTabsIntent CreateIntent(CustomTabsSession session)
		{
			var customTabsBuilder = new CustomTabsIntent.Builder(session);

			var customTabsIntent = customTabsBuilder.Build();

			return customTabsIntent;
		}
	}
}
