/*
 * Read-only pair from JSON; Identifier is read from the key "reference".
 */
using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Models.DTO.User
{
    public sealed class RefDto
    {
        [JsonProperty]
        public string Authority { get; private set; }

        [JsonProperty("reference")]
        public string Identifier { get; private set; }
    }
}
