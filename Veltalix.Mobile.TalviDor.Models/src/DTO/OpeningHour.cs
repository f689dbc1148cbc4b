/*
 * One day's opening slot, with every value kept as a string straight from JSON. OpenAllDay is
 * nullable, so an absent value stays distinct from false.
 */
using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Models.DTO
{
    public class OpeningHour
    {
        [JsonProperty("day")]
        public string Day { get; set; }

        [JsonProperty("start")]
        public string Start { get; set; }

        [JsonProperty("end")]
        public string End { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("open_all_day")]
        public bool? OpenAllDay { get; set; }
    }
}
