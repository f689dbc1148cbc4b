/*
 * One custom field of a ticket: an integer id and a string value.
 */
using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Models.DTO.Zendesk
{
    public class ZendeskCustomField
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }

    }
}
