// Stand-in for the Android platform: dialogs (Dialog, AlertDialog and its Builder, ProgressDialog). A dialog has its own
// window: an alert dialog's holds its title, message, custom view and buttons (Button views, ids as android.R.id.button1-3).
// A button runs its handler and then dismisses the dialog; the back key cancels a cancelable dialog. The dialogs on
// screen are listed, newest last, for the device host (Android.Host.Screen).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        private static readonly List<Dialog> _showing = new List<Dialog>();
        private bool _created;

        public Dialog(Context context) : this(context, 0)
        {
        }

        /// <summary>
        /// themeResId is ignored, so every dialog looks the same, while Android styles the dialog's
        /// window with that theme.
        /// </summary>
        public Dialog(Context context, int themeResId)
        {
            Context = context ?? throw new ArgumentNullException(nameof(context));
            Window = new Window(context);
        }

        public Context Context { get; }

        public Window Window { get; }

        public bool IsShowing { get; private set; }

        internal string Title { get; private set; }

        internal bool Cancelable { get; private set; } = true;

        internal static IReadOnlyList<Dialog> Showing
        {
            get { lock (_showing) { return _showing.ToList(); } }
        }

        /// <summary>The dialogs on screen: those of the top activity (an activity started above covers the others').</summary>
        internal static IReadOnlyList<Dialog> OnScreen
        {
            get
            {
                var top = Android.Host.Phone.TopActivity;
                return Showing.Where(d => d.Context == top || !(d.Context is Activity)).ToList();
            }
        }

        /// <summary>
        /// Only records the title: an AlertDialog turns it into a view on its first Show, so a
        /// title set after that never appears, while Android's AlertDialog updates the shown title.
        /// </summary>
        public void SetTitle(string title) => Title = title;

        public void SetCancelable(bool flag) => Cancelable = flag;

        /// <summary>
        /// Has no effect in this stub; on Android, setting this to true makes a touch outside a
        /// cancelable dialog cancel it.
        /// </summary>
        public void SetCanceledOnTouchOutside(bool cancel)
        {
        }

        public void SetContentView(View view) => Window.SetContentView(view);

        /// <summary>Shows the dialog over its activity (whose window must still be there, as on Android).</summary>
        public virtual void Show()
        {
            if (IsShowing)
            {
                return;
            }
            if (Context is Activity activity && activity.IsDestroyed)
            {
                throw new WindowManagerBadTokenException("Unable to add window -- token is not valid; is your activity running?");
            }
            if (!_created)
            {
                _created = true;
                OnCreate();
            }
            IsShowing = true;
            lock (_showing) { _showing.Add(this); }
            Window.Attach();
        }

        public void Dismiss()
        {
            if (!IsShowing)
            {
                return;
            }
            IsShowing = false;
            lock (_showing) { _showing.Remove(this); }
            Window.Detach();
        }

        /// <summary>
        /// Cancel here only dismisses; Android's first sends the cancel event to a listener set
        /// with SetOnCancelListener, then dismisses.
        /// </summary>
        public void Cancel() => Dismiss();

        /// <summary>Builds the dialog's views the first time it is shown.</summary>
        private protected virtual void OnCreate()
        {
        }

        /// <summary>The back key while dialogs are shown: the newest is cancelled if it allows it. False when none is shown.</summary>
        internal static bool HandleBack()
        {
            var top = OnScreen.LastOrDefault();
            if (top == null)
            {
                return false;
            }
            if (top.Cancelable)
            {
                top.Cancel();
            }
            return true;
        }

        /// <summary>The dialogs of a destroyed activity leave the screen with it.</summary>
        internal static void DismissAllOf(Activity activity)
        {
            foreach (var dialog in Showing.Where(d => d.Context == activity))
            {
                dialog.Dismiss();
            }
        }
    }

    public class AlertDialog : Dialog
    {
        public const int ThemeDeviceDefaultLight = 5;

        private readonly Dictionary<DialogButtonType, (string Text, EventHandler<DialogClickEventArgs> Handler)> _buttons
            = new Dictionary<DialogButtonType, (string, EventHandler<DialogClickEventArgs>)>();

        private TextView _message;

        protected AlertDialog(Context context) : this(context, 0)
        {
        }

        protected AlertDialog(Context context, int themeResId) : base(context, themeResId)
        {
        }

        internal string Message { get; private set; }

        internal View CustomView { get; private set; }

        public void SetMessage(string message)
        {
            Message = message;
            if (_message != null)
            {
                _message.Text = message;
            }
        }

        public void SetView(View view) => CustomView = view;

        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler)
            => _buttons[(DialogButtonType)whichButton] = (text, handler);

        /// <summary>The dialog's button (DialogButtonType.Positive, Negative or Neutral), once shown; null when it has none.</summary>
        public Button GetButton(int whichButton)
            => Window.DecorView.FindViewById<Button>(ButtonId((DialogButtonType)whichButton));

        internal static int ButtonId(DialogButtonType type)
            => type == DialogButtonType.Positive ? 0x01020019 : type == DialogButtonType.Negative ? 0x0102001a : 0x0102001b;

        private protected override void OnCreate()
        {
            var panel = new LinearLayout(Context) { Orientation = Orientation.Vertical };
            if (Title != null)
            {
                panel.AddView(new TextView(Context) { Id = 0x01020016, Text = Title });
            }
            _message = new TextView(Context) { Id = 0x0102000b, Text = Message ?? string.Empty, Visibility = Message == null ? ViewStates.Gone : ViewStates.Visible };
            panel.AddView(_message);
            if (CustomView != null)
            {
                panel.AddView(CustomView);
            }
            foreach (var type in new[] { DialogButtonType.Neutral, DialogButtonType.Negative, DialogButtonType.Positive })
            {
                if (_buttons.TryGetValue(type, out var button))
                {
                    var view = new Button(Context) { Id = ButtonId(type), Text = button.Text };
                    view.Click += (sender, e) =>
                    {
                        button.Handler?.Invoke(this, new DialogClickEventArgs((int)type));
                        Dismiss();
                    };
                    panel.AddView(view);
                }
            }
            SetContentView(panel);
        }

        public class Builder : Java.Lang.Object
        {
            private readonly Context _context;
            private readonly int _theme;
            private readonly List<(DialogButtonType Type, string Text, EventHandler<DialogClickEventArgs> Handler)> _buttons
                = new List<(DialogButtonType, string, EventHandler<DialogClickEventArgs>)>();
            private string _title;
            private string _message;
            private View _view;
            private bool _cancelable = true;

            public Builder(Context context) : this(context, 0)
            {
            }

            public Builder(Context context, int themeResId)
            {
                _context = context;
                _theme = themeResId;
            }

            public Builder SetTitle(string title)
            {
                _title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                _message = message;
                return this;
            }

            public Builder SetView(View view)
            {
                _view = view;
                return this;
            }

            public Builder SetCancelable(bool cancelable)
            {
                _cancelable = cancelable;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Positive, text, handler);

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Negative, text, handler);

            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Neutral, text, handler);

            private Builder Button(DialogButtonType type, string text, EventHandler<DialogClickEventArgs> handler)
            {
                _buttons.Add((type, text, handler));
                return this;
            }

            public AlertDialog Create()
            {
                var dialog = new AlertDialog(_context, _theme);
                if (_title != null)
                {
                    dialog.SetTitle(_title);
                }
                if (_message != null)
                {
                    dialog.SetMessage(_message);
                }
                if (_view != null)
                {
                    dialog.SetView(_view);
                }
                dialog.SetCancelable(_cancelable);
                foreach (var (type, text, handler) in _buttons)
                {
                    dialog.SetButton((int)type, text, handler);
                }
                return dialog;
            }

            public AlertDialog Show()
            {
                var dialog = Create();
                dialog.Show();
                return dialog;
            }
        }
    }

    /// <summary>A dialog with a spinning wheel and a message.</summary>
    public class ProgressDialog : AlertDialog
    {
        /// <summary>
        /// Unlike Android's ProgressDialog, this one draws no spinning wheel or progress bar: it
        /// shows just what AlertDialog does, a title, a message and any buttons.
        /// </summary>
        public ProgressDialog(Context context) : base(context)
        {
        }

        public ProgressDialog(Context context, int theme) : base(context, theme)
        {
        }
    }

}

namespace Android.Views
{
    public class WindowManagerBadTokenException : Android.Util.AndroidRuntimeException
    {
        public WindowManagerBadTokenException(string message) : base(message)
        {
        }
    }
}

namespace Android.Content
{
    public interface IDialogInterface : Android.Runtime.IJavaObject
    {
        void Cancel();

        void Dismiss();
    }

    public interface IDialogInterfaceOnCancelListener : Android.Runtime.IJavaObject
    {
        void OnCancel(IDialogInterface dialog);
    }

    public enum DialogButtonType
    {
        Positive = -1,
        Negative = -2,
        Neutral = -3
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }
}
