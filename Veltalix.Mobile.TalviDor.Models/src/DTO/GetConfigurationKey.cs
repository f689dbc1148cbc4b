/*
 * One key/value string pair read from the JSON fields "key" and "value".
 */
using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Models.DTO
{
    public class GetConfigurationKey
    {
        [JsonProperty("key")]
        public string Key { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }
    }
}
