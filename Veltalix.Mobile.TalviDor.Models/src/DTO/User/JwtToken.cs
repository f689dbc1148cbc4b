/*
 * Holds a username and the "exp" value as a long, as read from JSON.
 */
using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Models.DTO.User
{
    public class JwtToken
    {
        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("exp")]
        public long ExpiresAt { get; set; }
    }
}
