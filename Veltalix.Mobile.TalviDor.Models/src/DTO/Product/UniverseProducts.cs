using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Models.DTO.Product
{
    /// <summary>
    /// A product shown on a category page, read from the products asset.
    /// </summary>
    public class UniverseProducts
    {
        [JsonProperty("category")]
        public string Category { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("icon")]
        public string Icon { get; set; }

        public static UniverseProducts[] FromJson(string json)
            => JsonConvert.DeserializeObject<UniverseProducts[]>(json, Converters.Converter.Settings);
    }
}
