/*
 * Wraps a single email address under the JSON key "email".
 */
using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Models.DTO.User
{
    public class EmailRecoveryData
    {
        [JsonProperty("email")]
        public string Email { get; set; }
    }
}
