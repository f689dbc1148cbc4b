/*
 * A mutable counterpart of OnBoardingMessage's fields: the screen list, both preference values,
 * the wallet CSN and the two show flags, all settable and unset until assigned.
 */
namespace Veltalix.Mobile.TalviDor.ViewModels.Parameters
{
    using System.Collections.Generic;
    using Veltalix.Mobile.TalviDor.Models.Enums;

    public class OnBoardingParameter
    {
        public List<ScreenName> OnBoardings { get; set; }

        public string GeneralPreferenceValue { get; set; }

        public string InAppPreferenceValue { get; set; }

        public string InAppCsnToAddToWallet { get; set; }

        public bool ShowGeneral { get; set; }

        public bool ShowInApp { get; set; }
    }
}
