/*
 * Same shape as EmailRecoveryData: one email string under "email".
 */
using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Models.DTO.User
{
    public class EmailRecoveryDataDto
    {
        [JsonProperty("email")]
        public string Email { get; set; }
    }
}
