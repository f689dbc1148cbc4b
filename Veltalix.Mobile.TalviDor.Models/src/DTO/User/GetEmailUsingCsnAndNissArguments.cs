/*
 * Carries the Csn and Niss strings as a JSON body with lowercase keys.
 */
using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Models.DTO.User
{
    public class GetEmailUsingCsnAndNissArguments
    {
        [JsonProperty("csn")]
        public string Csn { get; set; }

        [JsonProperty("niss")]
        public string Niss { get; set; }
    }
}
