/*
 * Read-only address record. Each property carries JsonProperty, so Json.NET can fill the private
 * setters and later code cannot change them.
 */
using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Models.DTO.User
{
    public sealed class HomeAddressDto
    {
        [JsonProperty]
        public string Address { get; private set; }

        [JsonProperty]
        public string City { get; private set; }

        /// <summary>
        /// Properties tagged without a name use their own name as the key; snake_case keys such as
        /// "city_name" need the name given explicitly.
        /// </summary>
        [JsonProperty("city_name")]
        public string CityName { get; private set; }

        [JsonProperty]
        public string Country { get; private set; }

        [JsonProperty]
        public string County { get; private set; }

        /// <summary>
        /// Latitude and Longitude are nullable, so a missing coordinate stays null instead of 0.
        /// </summary>
        [JsonProperty]
        public double? Latitude { get; private set; }

        [JsonProperty]
        public double? Longitude { get; private set; }

        [JsonProperty("phone_number")]
        public string PhoneNumber { get; private set; }

        [JsonProperty("street_name")]
        public string StreetName { get; private set; }

        [JsonProperty("street_number")]
        public string StreetNumber { get; private set; }

        [JsonProperty("zip_code")]
        public string ZipCode { get; private set; }
    }
}
