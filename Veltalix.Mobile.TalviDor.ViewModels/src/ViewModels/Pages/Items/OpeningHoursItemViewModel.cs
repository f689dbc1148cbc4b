using Veltalix.Mobile.TalviDor.Models.DTO;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Items
{
    /// <summary>
    /// The opening hours of a partner for one day.
    /// </summary>
    public class OpeningHoursItemViewModel
    {
        public OpeningHoursItemViewModel(OpeningHour openingHour)
        {
            Day = openingHour.Day;
            Hours = openingHour.OpenAllDay == true ? string.Empty : $"{openingHour.Start} - {openingHour.End}";
        }

        public string Day { get; }

        public string Hours { get; }
    }
}
