using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Models.DTO.Card
{
    /// <summary>
    /// This class defines blocking arguments
    /// </summary>
    public class BlockCardArguments
    {
        [JsonProperty("reason")]
        public string Reason { get; set; }

        [JsonProperty("block_code")]
        public string BlockCode { get; set; }
    }
}
