/*
 * Request body for creating a user account. Each property is settable and mapped to a snake_case
 * JSON key, so callers fill the object and a serializer produces the payload.
 */
using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Models.DTO.User
{
    public class CreateUserAccountArguments
    {
        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        /// <summary>
        /// This is a plain bool, so an unset value is sent as false.
        /// </summary>
        [JsonProperty("terms_and_conditions_accepted")]
        public bool TermsAndConditionsAccepted { get; set; }

        [JsonProperty("csn")]
        public string Csn { get; set; }

        [JsonProperty("niss")]
        public string Niss { get; set; }
        [JsonProperty("last_name")]
        public string LastName { get; set; }

        [JsonProperty("first_name")]
        public string FirstName { get; set; }

        [JsonProperty("civility")]
        public string Civility { get; set; }

        [JsonProperty("language")]
        public string Language { get; set; }
        
        [JsonProperty("product_class")]
        public string ProductClass { get; set; }
    }
}
