/*
 * Holds named image links for event categories. EventCategoryImages has no JSON attribute, so its
 * list binds to an Items key.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Models.DTO.EventCategory
{
    public sealed class EventCategoryImage
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }
    }

    public sealed class EventCategoryImages
    {
        public List<EventCategoryImage> Items { get; set; }
    }
}
