/*
 * Sends a card suspension code under the JSON key suspend_code.
 */
using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Models.DTO.Card
{
    public class SuspendArguments
    {
        [JsonProperty("suspend_code")]
        public string SuspendCode { get; set; }
    }
}
