/*
 * Reads outlet categories from a top-level JSON array using the shared Converter settings. Each
 * category holds nested sub-categories.
 */
using System;
using Newtonsoft.Json;
using Veltalix.Mobile.TalviDor.Models.Converters;

namespace Veltalix.Mobile.TalviDor.Models.DTO.Outlet
{
    public partial class OutletCategories
    {
        [JsonProperty("ref")]
        public string Ref { get; set; }

        [JsonProperty("label")]
        public string Label { get; set; }

        [JsonProperty("product_group_label")]
        public string ProductGroupLabel { get; set; }

        [JsonProperty("sub_categories")]
        public OutletSubCategory[] SubCategories { get; set; }

        /// <summary>
        /// Returns an array with one entry per JSON array element. An object at the top level,
        /// rather than an array, fails to deserialize.
        /// </summary>
        public static OutletCategories[] FromJson(string json)
            => JsonConvert.DeserializeObject<OutletCategories[]>(json, Models.Converters.Converter.Settings);
    }

    public partial class OutletSubCategory
    {
        [JsonProperty("ref")]
        public string Ref { get; set; }

        /// <summary>
        /// This property reads only the key spelled lablel.
        /// </summary>
        [JsonProperty("lablel")]
        public string Lablel { get; set; }

        [JsonProperty("product_group_label")]
        public string ProductGroupLabel { get; set; }
    }
}
