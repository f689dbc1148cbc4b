/*
 * Wraps an inflated layout of a text field, title, left icon, trailing button, underline and error
 * label into one control, and forwards most of its properties to the inner CustomEditText.
 * Construction inflates the layout and caches the child views, and event handlers are wired only
 * while the control is attached to a window. SetState recolours the underline for each InputState
 * and shows the stored error message only in the Error state. Text edits pass through
 * EditTextChanged, which raises PropertyChanged and OnTextChanged and then moves the cursor to
 * allow for spaces a listener adds. Clicks on most parts of the control focus the field and open
 * the soft keyboard.
 */
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Veltalix.Mobile.TalviDor.Android.Helpers;
using Veltalix.Mobile.TalviDor.Models.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Veltalix.Mobile.TalviDor.Android.Views.UserControls
{
    public partial class CustomEditControlLayout : RelativeLayout, INotifyPropertyChanged
    {
        /// <summary>
        /// Keeps the hint set through SetHint, because the focus handler blanks the inner field's
        /// hint and later restores it from here.
        /// </summary>
        string _hint = string.Empty;
        Context _context;
        CustomEditText _customEditText;
        ImageView _leftIcon;
        ImageButton _rightButton;
        View _line;
        TextView _errorMessageTextView;
        string _errorMessage = string.Empty;
        CustomTextView _title;
        Color _color;
        int _maxLength;
        /// <summary>
        /// Built once when the type loads. A DisplayType missing from the table maps to (0, 0,
        /// ClassText).
        /// </summary>
        static readonly Func<DisplayType, (int LeftIconId, int RightIconId, InputTypes InputType)> _setResources = GetResourcesCore();

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<TextChangedEventArgs> OnTextChanged;
        public event EventHandler<TextView.EditorActionEventArgs> OnEditorAction;
        public InputState State { get; private set; }
        public DisplayType DisplayType { get; set; }
        /// <summary>
        /// When true, text edits raise no PropertyChanged, and the caller must call
        /// RaisePropertyChanged itself.
        /// </summary>
        public bool ManualyRaisePropertyChanged { get; set; }
        public CustomEditText CustomEditText => _customEditText;
        public string Hint
        {
            // Reads the inner field's live hint, which is empty while the field is focused and
            // blank, so it can differ from _hint.
            get => _customEditText?.Hint ?? string.Empty;
            set => SetHint(value);
        }
        public string ErrorMessage { get => _errorMessage; set => _errorMessage = value; }
        public string Title
        {
            get => _title?.Text ?? string.Empty;
            set => SetTitle(value);
        }
        public string Text
        {
            get => _customEditText?.Text ?? string.Empty;
            set => SetText(value);
        }

        public ImeAction ImeOptions
        {
            get => _customEditText?.ImeOptions ?? ImeAction.None;
            set => SetImeOptions(value);
        }
        /// <summary>
        /// Recolours every child view. A later SetState call overrides the underline, and in the
        /// Disable state it also overrides the title and text colours.
        /// </summary>
        public Color Color
        {
            get => _color;
            set
            {
                _color = value;
                _line?.SetBackgroundColor(_color);
                _title?.SetTextColor(_color);
                _customEditText?.SetTextColor(_color);
                _leftIcon?.SetColorFilter(_color);
                _rightButton?.SetColorFilter(_color);
            }
        }
        public int MaxLength
        {
            get => _maxLength;
            set
            {
                _maxLength = value;
                // Replaces all existing input filters on the field with this single length filter.
                _customEditText?.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(_maxLength) });
            }
        }
        public int PositionCursor
        {
            get => _customEditText?.SelectionStart ?? -1;
            set
            {
                SetSelection(value);
            }
        }


        public CustomEditControlLayout(Context context) : base(context)
        {
            Init(context);
        }

        public CustomEditControlLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(context);
            ApplyDisplayType(attrs);
        }

        public CustomEditControlLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Init(context);
            ApplyDisplayType(attrs);
        }

        public override void ClearFocus()
        {
            _customEditText?.ClearFocus();
            // Runs the focus handler directly, so the hint is restored and the cursor hidden
            // without waiting for a FocusChange event from the inner field.
            EditTextFocusChange(this, new View.FocusChangeEventArgs(_customEditText?.HasFocus ?? false));
            base.ClearFocus();
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            // Handlers are attached here and removed on detach, so text and click events reach
            // this control only while it is on screen.
            SubscribeEvents();
        }

        protected override void OnDetachedFromWindow()
        {
            UnsubscribeEvents();
            base.OnDetachedFromWindow();
        }

        public bool RequestFocus() => _customEditText?.RequestFocus() ?? false;

        public void SetSelection(int index)
        {
            var textLength = _customEditText?.Length() ?? 0;
            // Clamps only the upper bound. For example, with text "abc" and index 7, the selection
            // goes to 3.
            var value = index > textLength ? textLength : index;
            _customEditText?.SetSelection(value);
        }

        /// <summary>
        /// Does nothing until the layout has provided the inner field. Call SetErrorMessage before
        /// SetState(Error), because the message is copied into the label only here.
        /// </summary>
        public void SetState(InputState state)
        {
            if (_customEditText == null)
                return;

            State = state;
            var stateColor = state switch
            {
                InputState.Disable => Context?.GetColorFromResources(Resource.Color.veltalix_gray) ?? Color.Gray,
                InputState.Error => Context?.GetColorFromResources(Resource.Color.veltalix_orange) ?? Color.Gray,
                InputState.Termiate => Context?.GetColorFromResources(Resource.Color.audaz_ruby) ?? Color.Gray,
                _ => Context?.GetColorFromResources(Resource.Color.veltalix_dark_gray) ?? Color.Gray,
            };

            // Only Disable recolours the title and text. Other states keep Color there, while the
            // underline always takes the state colour.
            _title?.SetTextColor(state == InputState.Disable ? stateColor : Color);
            _customEditText.SetTextColor(state == InputState.Disable ? stateColor : Color);
            _customEditText.Enabled = state != InputState.Disable;
            _line?.SetBackgroundColor(stateColor);

            // Calendar types stay non-focusable, so typing cannot change the date text.
            if (DisplayType == DisplayType.Calendar || DisplayType == DisplayType.VoidableCalendar)
            {
                _customEditText.Focusable = false;
            }

            // Every state except Error clears the error label.
            _errorMessageTextView?.SetText(state == InputState.Error ? _errorMessage : string.Empty, null);
        }

        public void SetHint(string value)
        {
            _hint = value;
            // _hint is stored even without an inner field, so the focus handler can still restore
            // it later.
            if(_customEditText != null)
            {
                _customEditText.Hint = value;
            }
        }

        public void SetErrorMessage(string value)
        {
            ErrorMessage = value;
        }

        public void SetTitle(string value)
        {
            if (_title != null)
            {
                _title.Text = value;
            }
        }

        public void SetText(string value)
        {
            if (_customEditText != null)
            {
                _customEditText.Text = value;
            }
        }

        public void SetImeOptions(ImeAction value)
        {
            if (_customEditText != null)
            {
                _customEditText.ImeOptions = value;
            }
        }

        public void SetMaxLength(int value)
        {
            MaxLength = value;
        }

        /// <summary>
        /// CallerMemberName fills propName with the calling member's name when no name is given.
        /// </summary>
        public void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propName = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));

        void SubscribeEvents()
        {
            // Wires nothing unless all five child views were found.
            if (_customEditText == null || _title == null || _leftIcon == null || _line == null || _rightButton == null)
                return;

            _customEditText.AfterTextChanged += AfterEditTextChanged;
            _customEditText.TextChanged += EditTextChanged;
            _customEditText.EditorAction += HandleEditorAction;
            _customEditText.FocusChange += EditTextFocusChange;
            _customEditText.Click += ControlClick;
            Click += ControlClick;
            _title.Click += ControlClick;
            _leftIcon.Click += ControlClick;
            _line.Click += ControlClick;

            // The trailing button's handler depends on DisplayType when the control is attached.
            // DisplayType must not change before detach, or the matching removal in
            // UnsubscribeEvents targets the other handler.
            if (DisplayType == DisplayType.Password || DisplayType == DisplayType.VoidableCalendar)
            {
                _rightButton.Click += ActionClick;
            }
            else
            {
                _rightButton.Click += ControlClick;
            }
        }

        void UnsubscribeEvents()
        {
            if (_customEditText == null || _title == null || _leftIcon == null || _line == null || _rightButton == null)
                return;

            _customEditText.AfterTextChanged -= AfterEditTextChanged;
            _customEditText.TextChanged -= EditTextChanged;
            _customEditText.FocusChange -= EditTextFocusChange;
            _customEditText.EditorAction -= HandleEditorAction;
            _customEditText.Click -= ControlClick;
            Click -= ControlClick;
            _title.Click -= ControlClick;
            _leftIcon.Click -= ControlClick;
            _line.Click -= ControlClick;

            if (DisplayType == DisplayType.Password || DisplayType == DisplayType.VoidableCalendar)
            {
                _rightButton.Click -= ActionClick;
            }
            else
            {
                _rightButton.Click -= ControlClick;
            }
        }

        static Func<DisplayType, (int LeftIconId, int RightIconId, InputTypes InputType)> GetResourcesCore()
        {
            var defaultValue = (0, 0, InputTypes.ClassText);

            var resources = new Dictionary<DisplayType, (int LeftIconId, int RightIconId, InputTypes InputType)>
            {
                { DisplayType.Password, (Resource.Drawable.icon_password, Resource.Drawable.icon_unview_password, InputTypes.TextVariationPassword)},
                { DisplayType.Calendar, (Resource.Drawable.icon_calendar, 0, InputTypes.ClassDatetime)},
                { DisplayType.Phone, (Resource.Drawable.icon_phone, 0, InputTypes.ClassPhone)},
                { DisplayType.Text, (0, 0, InputTypes.ClassText)},
                { DisplayType.Number, (Resource.Drawable.icon_number, 0, InputTypes.ClassNumber)},
                { DisplayType.Email, (Resource.Drawable.icon_email, 0, InputTypes.TextVariationEmailAddress)},
                { DisplayType.User, (Resource.Drawable.icon_name, 0, InputTypes.TextVariationEmailAddress)},
                { DisplayType.DocumentNumber, (Resource.Drawable.icon_document, 0, InputTypes.ClassNumber)},
                { DisplayType.DropDown, (Resource.Drawable.icon_dropdown, 0, InputTypes.ClassText)},
                { DisplayType.MonetaryValueKeypad, (Resource.Drawable.icon_money, 0, InputTypes.ClassNumber)},
                { DisplayType.VoidableCalendar, (Resource.Drawable.icon_calendar, Resource.Drawable.icon_calendar_right, InputTypes.ClassDatetime)}
            };

            // The returned lambda closes over the dictionary, so lookups reuse one table instead
            // of building a new one each time.
            return type => resources.TryGetValue(type, out var value) ? value : defaultValue;
        }

        void Init(Context context)
        {
            _context = context;
            // Inflates the layout into this view. FindViewById returns null for any id the layout
            // lacks, which is why later members null-check these fields.
            View.Inflate(Context, Resource.Layout.control_custom_edit_line, this);
            _customEditText = FindViewById<CustomEditText>(Resource.Id.customEditText);
            _title = FindViewById<CustomTextView>(Resource.Id.text_view_title);
            _leftIcon = FindViewById<ImageView>(Resource.Id.imageView_icon);
            _rightButton = FindViewById<ImageButton>(Resource.Id.button_trailing);
            _line = FindViewById<View>(Resource.Id.view_line);
            _errorMessageTextView = FindViewById<TextView>(Resource.Id.textView_descricao);
        }

        void EditTextFocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // Clears the visible hint on every focus change while the field is blank.
            if (string.IsNullOrWhiteSpace(CustomEditText?.Text) && _customEditText != null)
            {
                _customEditText.Hint = string.Empty;
            }

            _customEditText?.SetCursorVisible(e.HasFocus);

            // Restores the saved hint once the field loses focus and is still blank, so the hint
            // stays hidden only while the field is focused and empty.
            if (string.IsNullOrWhiteSpace(CustomEditText?.Text) && e.HasFocus == false)
            {
                Hint = _hint;
            }
        }

        void EditTextChanged(object sender, TextChangedEventArgs e)
        {
            // With the cursor at 0, no PropertyChanged or OnTextChanged is raised for this edit.
            if (_customEditText?.Text == null || PositionCursor == 0)
            {
                return;
            }

            var cursorPosition = PositionCursor;
            // Counts the spaces before the cursor before listeners run. If the text is shorter
            // than the cursor position, the count is 0.
            var textPositionCount = _customEditText?.Text?.Length < cursorPosition ? 0 : _customEditText?.Text?.Substring(0, cursorPosition)?.Count(x => x == ' ') ?? 0;

            // When the flag is false, a single edit raises PropertyChanged(Text) twice, here and
            // again in AfterEditTextChanged.
            if (!ManualyRaisePropertyChanged)
                RaisePropertyChanged(nameof(Text));

            OnTextChanged?.Invoke(this, e);

            // Counts the spaces again after listeners, which may have reformatted the text.
            var newTextPositionCount = _customEditText?.Text?.Length < cursorPosition ? 0 : _customEditText?.Text?.Substring(0, cursorPosition)?.Count(x => x == ' ') ?? 0;

            // Clamps the cursor to the new text length, then shifts it by the change in the space
            // count. For example, "1234" with the cursor at 4, reformatted to "12 34", gives
            // counts 0 and 1, so the cursor moves to 5.
            PositionCursor = cursorPosition > _customEditText?.Text?.Length ? _customEditText?.Text?.Length ?? 0 : cursorPosition;

            // No shift is applied when the new count is 0.
            if (newTextPositionCount > 0)
            {
                PositionCursor = PositionCursor + (newTextPositionCount - textPositionCount);
            }
        }

        void ControlClick(object sender, EventArgs e)
        {
            _customEditText?.SetCursorVisible(true);
            _customEditText?.RequestFocus();
            // Opens the soft keyboard for the field after focusing it, so a tap on the title,
            // icon, line or trailing button acts like a tap on the field.
            var keyboardService = Context?.GetSystemService(Context.InputMethodService) as InputMethodManager;
            keyboardService?.ShowSoftInput(_customEditText, 0);
        }

        void HandleEditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            // Hides the cursor before forwarding the action to subscribers of OnEditorAction.
            _customEditText?.SetCursorVisible(false);
            OnEditorAction?.Invoke(this, e);
        }

        void AfterEditTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            // Raises PropertyChanged(Text) even when EditTextChanged returned early because the
            // cursor was at 0.
            if (!ManualyRaisePropertyChanged)
                RaisePropertyChanged(nameof(Text));
        }
    }
}
