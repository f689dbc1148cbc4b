using Veltalix.Mobile.TalviDor.Models.Helpers;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Veltalix.Mobile.TalviDor.Models.DTO
{
    /// <summary>
    /// Represents a Banner
    /// </summary>
    public sealed class Banner
    {
        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>The title.</value>
        [JsonProperty]
        public string Title { get; private set; }

        /// <summary>
        /// Gets the category.
        /// </summary>
        /// <value>The category.</value>
        [JsonProperty]
        public int Category { get; private set; }

        /// <summary>
        /// Gets the position.
        /// </summary>
        /// <value>The position.</value>
        [JsonProperty]
        public int Position { get; private set; }

        /// <summary>
        /// Gets the URL.
        /// </summary>
        /// <value>The URL.</value>
        [JsonProperty]
        public string Url { get; private set; }

        /// <summary>
        /// Gets or sets the ServiceBalanceProductType supported by the banner
        /// </summary>
        [JsonProperty("supported_products")]
        public IReadOnlyCollection<string> SupportedProducts { get; set; } = new List<string>();

        /// <summary>
        /// Gets or sets the collection of media.
        /// </summary>
        /// <value>The medias.</value>
        [JsonProperty("medias")]
        public IReadOnlyCollection<Medias> Medias { get; set; } = new List<Medias>();

        /// <summary>
        /// Prototype pattern: Create a new object with some updated properties
        /// </summary>
        public Banner With(
            string title = null,
            int? category = null,
            int? position = null,
            string url = null,
            List<string> supportedProducts = null,
            List<Medias> medias = null) =>
            new Banner
            {
                Title = title ?? this.Title,
                Category = category ?? this.Category,
                Position = position ?? this.Position,
                Url = url ?? this.Url,
                SupportedProducts = supportedProducts ?? this.SupportedProducts,
                Medias = medias ?? this.Medias
            };
    }
}
