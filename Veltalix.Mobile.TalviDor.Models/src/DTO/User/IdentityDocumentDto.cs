/*
 * Settable holder for a single field, sharing the "national_id_number" key with IdDocumentDto.
 */
using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Models.DTO.User
{
    public class IdentityDocumentDto
    {
        [JsonProperty("national_id_number")]
        public string NationalIdNumber { get; set; }
    }
}
