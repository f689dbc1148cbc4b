/*
 * Describes a webshop whose name, picture, websites and descriptions each come as a Descriptions
 * pair of fr and nl strings.
 */
using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Models.DTO
{
    public class Webshop
    {
        [JsonProperty("name")]
        public Descriptions Name { get; set; }

        [JsonProperty("picture")]
        public Descriptions Picture { get; set; }

        [JsonProperty("websites")]
        public Descriptions Websites { get; set; }

        [JsonProperty("descriptions")]
        public Descriptions Descriptions { get; set; }

        /// <summary>
        /// Products is a plain string array, null when the key is absent.
        /// </summary>
        [JsonProperty("products")]
        public string[] Products { get; set; }

    }
}
