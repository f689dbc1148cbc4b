using Newtonsoft.Json;
using Veltalix.Mobile.TalviDor.Models.DTO.HttpResponseMessage;

namespace Veltalix.Mobile.TalviDor.Models.DTO.Response
{
    /// <summary>
    /// The back end's reply envelope: its meta (status and messages) without data.
    /// </summary>
    public class JalbebexData
    {
        [JsonProperty("meta")]
        public Meta Meta { get; set; }
    }

    /// <summary>
    /// The back end's reply envelope with its data.
    /// </summary>
    public class TypedJalbebexData<T> : JalbebexData
    {
        [JsonProperty("data")]
        public T Data { get; set; }
    }
}
