/*
 * An onboarding element wraps a tuple of control type, string and element type, fixed at
 * construction, plus freely settable untyped Data.
 */
using Veltalix.Mobile.TalviDor.Models.Enums;

namespace Veltalix.Mobile.TalviDor.Models.DTO.OnBoarding
{
    public class OnBoardingElementModel
    {
        public OnBoardingElementModel((ControlType, string, OnBoardingElementType) element)
        {
            Element = element;
        }

        public (ControlType, string, OnBoardingElementType) Element { get; private set; }

        public object Data { get; set; }
    }
}
