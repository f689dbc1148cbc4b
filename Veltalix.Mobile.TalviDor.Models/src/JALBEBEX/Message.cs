/*
 * One API message with a code and a level, plus its text from the JSON "message" key and its
 * reference from "ref"; private setters are filled during deserialization.
 */
using Newtonsoft.Json;
using Veltalix.Mobile.TalviDor.Models.Enums;
namespace Veltalix.Mobile.TalviDor.Models.JALBEBEX
{
    public sealed class Message
    {
        [JsonProperty]
        public string Code { get; private set; }

        [JsonProperty("message")]
        public string Description { get; private set; }

        [JsonProperty]
        public MessageLevel Level { get; private set; }

        [JsonProperty("ref")]
        public string Reference { get; private set; }
    }
}
