// Stand-in for the Android platform: text views and their kin (TextView, EditText, Button, CompoundButton, CheckBox,
// AppCompatTextView). A text view holds its text, hint, colour, typeface and input settings; a change of text raises
// TextChanged then AfterTextChanged as a TextWatcher sees it. An edit text keeps a cursor: code that sets the text puts
// it at 0, typing puts it after the typed character.
using System;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    public class TextView : View
    {
        private string _text = string.Empty;
        private IInputFilter[] _filters = Array.Empty<IInputFilter>();

        public TextView(Context context) : this(context, null)
        {
        }

        public TextView(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0)
        {
        }

        public TextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public string Text
        {
            get => _text;
            set => ReplaceText(0, _text.Length, value ?? string.Empty, typed: false);
        }

        public Java.Lang.ICharSequence TextFormatted
        {
            get => new PlainText(_text);
            set => Text = value?.ToString();
        }

        public string Hint { get; set; }

        public Color CurrentTextColor { get; private set; } = Color.Black;

        public GravityFlags Gravity { get; set; } = GravityFlags.Top | GravityFlags.Start;

        public PaintFlags PaintFlags { get; set; } = PaintFlags.AntiAlias;

        public ImeAction ImeOptions { get; set; } = ImeAction.Unspecified;

        public InputTypes InputType { get; set; }

        public Typeface Typeface { get; private set; } = Typeface.Default;

        public int MaxLines { get; private set; } = int.MaxValue;

        public bool CursorVisible { get; private set; } = true;

        /// <summary>The cursor's position; -1 for text that can't be edited.</summary>
        public virtual int SelectionStart => -1;

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;

        public event EventHandler<EditorActionEventArgs> EditorAction;

        public void SetText(string text) => Text = text;

        public void SetText(string text, BufferType type) => Text = text;

        public void SetText(Java.Lang.ICharSequence text, BufferType type) => Text = text?.ToString();

        public int Length() => _text.Length;

        public void SetTextColor(Color color) => CurrentTextColor = color;

        /// <summary>
        /// The style is ignored here. On Android a nonzero style gives the bold or italic form of
        /// the typeface, and a null typeface gives the default one in that style.
        /// </summary>
        public void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = tf ?? Typeface.Default;

        public void SetMaxLines(int maxLines) => MaxLines = maxLines;

        public void SetCursorVisible(bool visible) => CursorVisible = visible;

        public void SetFilters(IInputFilter[] filters) => _filters = filters ?? Array.Empty<IInputFilter>();

        /// <summary>The keyboard's action key (Done, Next...): the EditorAction handlers run; false when none handled it.</summary>
        public bool OnEditorAction(ImeAction actionCode)
        {
            var handler = EditorAction;
            // When no handler is attached, or none handles the action, nothing more happens here.
            // On Android the text view then moves the focus on for Next and hides the keyboard for
            // Done.
            if (handler == null)
            {
                return false;
            }
            var args = new EditorActionEventArgs(true, actionCode, null);
            handler(this, args);
            return args.Handled;
        }

        /// <summary>Replaces [start, end) by the text, through the input filters, and tells the watchers.</summary>
        internal void ReplaceText(int start, int end, string text, bool typed)
        {
            foreach (var filter in _filters)
            {
                text = filter.Filter(text, _text, start, end) ?? text;
            }
            var before = end - start;
            _text = _text.Substring(0, start) + text + _text.Substring(end);
            OnTextReplaced(start, text.Length, typed);
            TextChanged?.Invoke(this, new TextChangedEventArgs(_text, start, before, text.Length));
            AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs());
        }

        /// <summary>Called once the text holds its new value, before the watchers hear of it.</summary>
        private protected virtual void OnTextReplaced(int start, int count, bool typed)
        {
        }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e)
            {
                Handled = handled;
                ActionId = actionId;
                Event = e;
            }

            public bool Handled { get; set; }

            public ImeAction ActionId { get; }

            public KeyEvent Event { get; }
        }

        public sealed class BufferType : Java.Lang.Object
        {
            private BufferType()
            {
            }

            public static BufferType Normal { get; } = new BufferType();
        }
    }

    public class EditText : TextView
    {
        private int _selection;

        public EditText(Context context) : this(context, null)
        {
        }

        public EditText(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override int SelectionStart => _selection;

        public void SetSelection(int index)
        {
            if (index < 0 || index > Length())
            {
                throw new Java.Lang.IndexOutOfBoundsException($"setSpan ({index} ... {index}) ends beyond length {Length()}");
            }
            _selection = index;
        }

        /// <summary>Typing on the keyboard: each character goes in at the cursor, which moves after it.</summary>
        internal void Type(string text)
        {
            foreach (var c in text)
            {
                var at = Math.Min(_selection, Length());
                ReplaceText(at, at, c.ToString(), typed: true);
            }
        }

        private protected override void OnTextReplaced(int start, int count, bool typed) => _selection = typed ? start + count : 0;

        /// <summary>A tap on a text field gives it the focus (the first tap) or clicks it, and shows the keyboard.</summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            var handled = base.OnTouchEvent(e);
            if (e.Action == MotionEventActions.Up && IsFocused && Enabled)
            {
                (Context?.GetSystemService(Context.InputMethodService) as InputMethodManager)?.ShowSoftInput(this, ShowFlags.Implicit);
            }
            return handled;
        }

        private protected override bool ClickableByDefault => true;

        private protected override bool FocusableByDefault => true;
    }

    public class Button : TextView
    {
        public Button(Context context) : this(context, null)
        {
        }

        public Button(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0)
        {
        }

        public Button(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        private protected override bool ClickableByDefault => true;
    }

    public abstract class CompoundButton : Button
    {
        private bool _checked;

        protected CompoundButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected CompoundButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public bool Checked
        {
            get => _checked;
            set
            {
                if (_checked != value)
                {
                    _checked = value;
                    CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                }
            }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public void Toggle() => Checked = !Checked;

        /// <summary>A click toggles the button, then runs the Click handlers.</summary>
        public override bool PerformClick()
        {
            // A disabled button neither toggles nor runs its Click handlers here. On Android
            // performClick toggles and runs the listener even when the button is disabled.
            if (!Enabled)
            {
                return false;
            }
            Toggle();
            return base.PerformClick();
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : this(context, null)
        {
        }

        public CheckBox(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public CheckBox(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected CheckBox(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}

namespace Android.Views
{
    /// <summary>A key event (the editor action of a hardware key; the phone's keyboard sends none).</summary>
    public sealed class KeyEvent : Java.Lang.Object
    {
        private KeyEvent()
        {
        }
    }
}

namespace AndroidX.AppCompat.Widget
{
    public class AppCompatTextView : Android.Widget.TextView
    {
        public AppCompatTextView(Context context) : this(context, null)
        {
        }

        public AppCompatTextView(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public AppCompatTextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected AppCompatTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
