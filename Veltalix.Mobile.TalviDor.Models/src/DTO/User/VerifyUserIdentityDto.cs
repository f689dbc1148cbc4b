using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Models.DTO.User
{
    /// <summary>
    /// Asks for a one-time code on a channel ("text-message" or "email") for a context.
    /// </summary>
    public class RequestVerifyUserIdentityDto
    {
        [JsonProperty("channel")]
        public string Channel { get; set; }

        [JsonProperty("context")]
        public string Context { get; set; }
    }

    /// <summary>
    /// Hands back the one-time code received for a context.
    /// </summary>
    public class VerifyUserIdentityDto
    {
        [JsonProperty("verification_code")]
        public string VerificationCode { get; set; }

        [JsonProperty("context")]
        public string Context { get; set; }
    }
}
