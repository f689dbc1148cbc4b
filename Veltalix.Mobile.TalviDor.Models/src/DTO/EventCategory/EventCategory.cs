/*
 * An immutable event category, read from JSON through private setters. With copies it, replacing
 * only the fields given.
 */
using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Models.DTO.EventCategory
{
    public sealed class EventCategory
    {
        [JsonProperty("image_url")]
        public string ImageUrl { get; private set; }

        [JsonProperty("name")]
        public string Name { get; private set; }

        [JsonProperty("ref")]
        public string Reference { get; private set; }

        /// <summary>
        /// Each null argument keeps the current value, so With cannot clear a field. For example,
        /// With(name: "Run") keeps the image and the reference.
        /// </summary>
        public EventCategory With(
            string reference = null,
            string imageUrl = null,
            string name = null
        )
        {
            return new EventCategory
            {
                ImageUrl = imageUrl ?? this.ImageUrl,
                Name = name ?? this.Name,
                Reference = reference ?? this.Reference,
            };
        }
    }
}
