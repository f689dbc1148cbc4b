using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Veltalix.Mobile.TalviDor.Android.Enums;
using System;

namespace Veltalix.Mobile.TalviDor.Android.Views.UserControls
{
    /// <summary>
    /// A label with a check mark in front of it, checked while its rule is met. The mark only
    /// shows the state: the user cannot toggle it.
    /// </summary>
    public class CheckLabelLayout : LinearLayout
    {
        private CheckBox _checkMark;
        private CustomTextView _label;

        /// <summary>
        /// Invalid until SetState is first called.
        /// </summary>
        public CheckLabelState State { get; private set; }

        protected CheckLabelLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public CheckLabelLayout(Context context) : base(context)
        {
            Init();
        }

        public CheckLabelLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }

        public CheckLabelLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Init();
        }

        public void SetLabel(string value)
        {
            _label.Text = value;
        }

        /// <summary>
        /// Setting the current state again redraws the mark from it.
        /// </summary>
        public void SetState(CheckLabelState state)
        {
            State = state;
            _checkMark.Checked = state == CheckLabelState.Valid;
        }

        private void Init()
        {
            Orientation = Orientation.Horizontal;

            _checkMark = new CheckBox(Context) { Clickable = false };
            _label = new CustomTextView(Context);

            AddView(_checkMark);
            AddView(_label);
        }
    }
}
