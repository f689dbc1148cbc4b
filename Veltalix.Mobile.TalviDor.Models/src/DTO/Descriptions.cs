/*
 * Carries one text in two languages, read from the JSON keys "fr" and "nl".
 */
using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Models.DTO
{
    public class Descriptions
    {
        [JsonProperty("fr")]
        public string Fr { get; set; }

        [JsonProperty("nl")]
        public string Nl { get; set; }
    }
}
