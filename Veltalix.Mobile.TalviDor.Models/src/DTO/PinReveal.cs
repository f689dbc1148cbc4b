/*
 * Holds the URI read from the JSON key "uri", settable only through deserialization.
 */
using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Models.DTO
{
    public sealed class PinReveal
    {
        [JsonProperty("uri")]
        public string PinRevealUri { get; private set; }
    }
}
