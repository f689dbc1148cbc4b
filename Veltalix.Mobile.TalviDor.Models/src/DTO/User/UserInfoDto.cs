/*
 * The user's account info: username and tenant, read from JSON fields of the same names.
 */
using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Models.DTO.User
{
    public class UserInfoDto
    {
        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("tenant")]
        public string Tenant { get; set; }
    }
}
