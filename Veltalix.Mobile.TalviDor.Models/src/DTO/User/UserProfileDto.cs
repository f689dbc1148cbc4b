/*
 * The user's profile as exchanged in JSON: contact data, birth date, civility, language and a home
 * address nested as its own object.
 */
using System;
using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Models.DTO.User
{
    public class UserProfileDto
    {
        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("first_name")]
        public string FirstName { get; set; }

        [JsonProperty("last_name")]
        public string LastName { get; set; }

        /// <summary>
        /// Nullable, so a null or absent birth_date leaves it unset.
        /// </summary>
        [JsonProperty("birth_date")]
        public DateTime? BirthDate { get; set; }

        [JsonProperty("civility")]
        public string Civility { get; set; }

        [JsonProperty("phone_number")]
        public string PhoneNumber { get; set; }

        [JsonProperty("language")]
        public string Language { get; set; }

        [JsonProperty("home_address")]
        public UserProfileAddressDto HomeAddress { get; set; }
    }

    /// <summary>
    /// The home address parts, each held as text, including street number, box and zip code.
    /// </summary>
    public class UserProfileAddressDto
    {
        [JsonProperty("street_name")]
        public string StreetName { get; set; }

        [JsonProperty("street_number")]
        public string StreetNumber { get; set; }

        [JsonProperty("box")]
        public string Box { get; set; }

        [JsonProperty("zip_code")]
        public string ZipCode { get; set; }
    }
}
