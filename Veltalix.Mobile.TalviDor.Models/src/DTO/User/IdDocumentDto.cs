/*
 * Read-only identity document data filled from JSON. Every field, the expiration date included,
 * stays a raw string, so callers must parse dates themselves.
 */
using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Models.DTO.User
{
    public sealed class IdDocumentDto
    {
        [JsonProperty("additional_birth_place")]
        public string AdditionalBirthPlace { get; private set; }

        [JsonProperty("additional_id")]
        public string AdditionalId { get; private set; }

        /// <summary>
        /// Address has no explicit key, so it maps to the JSON key "Address".
        /// </summary>
        [JsonProperty]
        public string Address { get; private set; }

        [JsonProperty("birth_place")]
        public string BirthPlace { get; private set; }

        [JsonProperty("expiration_date")]
        public string ExpirationDate { get; private set; }

        [JsonProperty("id_series")]
        public string IdSeries { get; private set; }

        [JsonProperty("national_id_number")]
        public string NationalIdNumber { get; private set; }
    }
}
