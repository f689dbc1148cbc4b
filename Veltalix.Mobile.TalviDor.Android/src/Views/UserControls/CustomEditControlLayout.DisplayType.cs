using Android.Text;
using Android.Util;
using Android.Views;
using Veltalix.Mobile.TalviDor.Models.Enums;
using System;

namespace Veltalix.Mobile.TalviDor.Android.Views.UserControls
{
    public partial class CustomEditControlLayout
    {
        /// <summary>
        /// Reads the displayType attribute of the layout element (DisplayType.None when absent) and
        /// gives the control that type's icons and keyboard. An icon id of 0 hides its view.
        /// </summary>
        void ApplyDisplayType(IAttributeSet attrs)
        {
            var styles = Context.ObtainStyledAttributes(attrs, Resource.Styleable.CustomEditControlLayout);
            DisplayType = (DisplayType)styles.GetInt(Resource.Styleable.CustomEditControlLayout_displayType, (int)DisplayType.None);
            styles.Recycle();

            var (leftIconId, rightIconId, inputType) = _setResources(DisplayType);

            if (_leftIcon != null)
            {
                _leftIcon.SetImageResource(leftIconId);
                _leftIcon.Visibility = leftIconId == 0 ? ViewStates.Gone : ViewStates.Visible;
            }

            if (_rightButton != null)
            {
                _rightButton.SetImageResource(rightIconId);
                _rightButton.Visibility = rightIconId == 0 ? ViewStates.Gone : ViewStates.Visible;
            }

            if (_customEditText != null)
            {
                _customEditText.InputType = inputType;
            }
        }

        /// <summary>
        /// The right button's action, subscribed only for Password and VoidableCalendar: a password
        /// field shows or hides its characters, a voidable date is cleared.
        /// </summary>
        void ActionClick(object sender, EventArgs e)
        {
            if (_customEditText == null)
                return;

            if (DisplayType == DisplayType.Password)
            {
                _customEditText.InputType = _customEditText.InputType == InputTypes.TextVariationPassword
                    ? InputTypes.ClassText
                    : InputTypes.TextVariationPassword;
                return;
            }

            SetText(string.Empty);
        }
    }
}
