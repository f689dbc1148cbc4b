/*
 * A tappable label-and-checkbox row, inflated from a layout, that can be tied to other instances
 * so that checking one unchecks the rest of its group. Groups live in a static map keyed by an id
 * string, filled by GroupCheckboxes and cleared by RemoveGroupedCheckboxes. A tap flips IsChecked,
 * and its setter updates the inner CheckBox and, when true, clears the other group members.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Veltalix.Mobile.TalviDor.Android.Views.UserControls
{
    public class CircularCheckbox : LinearLayout
    {
        /// <summary>
        /// Shared by all instances and held until removed, so registered views stay referenced. A
        /// checkbox listed in two groups makes the SingleOrDefault lookup in
        /// UncheckOtherCheckboxesInGroupExcept throw.
        /// </summary>
        private static Dictionary<string, CircularCheckbox[]> _circularCheckboxGroups = new Dictionary<string, CircularCheckbox[]>();

        private CustomTextView _label;
        private CheckBox _radioButton;

        private bool _isChecked;

        public event EventHandler OnViewTapped;

        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                _isChecked = value;
                ToggleCheckbox(_isChecked);
            }
        }

        public string Text
        {
            get => _label?.Text ?? string.Empty;
            set => SetLabelText(value);
        }

        public CircularCheckbox(Context context) : base(context)
        {
            Init();
        }

        public CircularCheckbox(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }

        public CircularCheckbox(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Init();
        }

        /// <summary>
        /// Returning true for every event keeps touches from the inner label and CheckBox, so only
        /// this handler changes state. Toggling on Down means tapping a checked box unchecks it,
        /// and OnViewTapped fires after the new state is set.
        /// </summary>
        public override bool OnInterceptTouchEvent(MotionEvent e)
        {
            if (e != null && e.Action == MotionEventActions.Down)
            {
                IsChecked = !IsChecked;
                OnViewTapped?.Invoke(this, EventArgs.Empty);
            }

            return true;
        }

        /// <summary>
        /// Reusing a groupId replaces its old members, and the passed array itself is stored.
        /// </summary>
        public static void GroupCheckboxes(string groupId, params CircularCheckbox[] circularCheckboxList)
        {
            if (_circularCheckboxGroups.ContainsKey(groupId))
            {
                _circularCheckboxGroups[groupId] = circularCheckboxList;
                return;
            }

            _circularCheckboxGroups.Add(groupId, circularCheckboxList);
        }

        public static void RemoveGroupedCheckboxes(params string[] groupIds)
        {
            foreach(var id in groupIds)
            {
                RemoveGroupedCheckboxes(id);
            }
        }

        public static void RemoveGroupedCheckboxes(string groupId)
        {
            _circularCheckboxGroups.Remove(groupId);
        }

        public void SetLabelText(string value)
        {
            if (_label != null)
            {
                _label.Text = value;
            }
        }

        /// <summary>
        /// The looked-up children may be null, so SetLabelText, Text and ToggleCheckbox all check
        /// them first.
        /// </summary>
        private void Init()
        {
            Inflate(Context, Resource.Layout.custom_circular_checkbox, this);
            _label = FindViewById<CustomTextView>(Resource.Id.custom_circular_checkbox_text);
            _radioButton = FindViewById<CheckBox>(Resource.Id.custom_circular_checkbox_radio_btn);
        }

        private void ToggleCheckbox(bool isChecked)
        {
            if (_radioButton == null)
            {
                return;
            }

            _radioButton.Checked = isChecked;
            if(isChecked)
            {
                UncheckOtherCheckboxesInGroupExcept(this);
            }
        }

        private static void UncheckOtherCheckboxesInGroupExcept(CircularCheckbox currentCheckbox)
        {
            // A checkbox in no group yields a default pair with a null Key, which the fallback
            // replaces so that GetValueOrDefault gets a non-null key.
            var groupId = _circularCheckboxGroups.Where(kvp => kvp.Value.Contains(currentCheckbox)).SingleOrDefault().Key ?? string.Empty;
            var checkboxGroups = _circularCheckboxGroups.GetValueOrDefault(groupId)?.Except(new [] { currentCheckbox }) ?? Array.Empty<CircularCheckbox>();
            foreach (var circularCheckbox in checkboxGroups)
            {
                // Setting false only updates the inner CheckBox, so this does not recurse into
                // further unchecking.
                circularCheckbox.IsChecked = false;
            }
        }
    }
}
