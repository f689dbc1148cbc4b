/*
 * Shapes of the outlet data in the back end's JSON, which Newtonsoft maps onto these properties
 * through the snake_case names in each JsonProperty attribute. OutletBE nests one OutletAddress
 * plus lists of opening hours and supported products, while Outlet carries just the reference and
 * title of an operation's outlet.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Models.DTO.Outlet
{
    /// <summary>
    /// An outlet of the outlets search. Distance is in kilometres, negative when unknown.
    /// </summary>
    public class OutletBE
    {
        [JsonProperty("outlet_ref")]
        public string OutletRef { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        /// Not nullable: if the key is absent, Newtonsoft leaves the default 0.
        /// </summary>
        [JsonProperty("distance")]
        public double Distance { get; set; }

        [JsonProperty("address")]
        public OutletAddress Address { get; set; }

        [JsonProperty("phone_number")]
        public string PhoneNumber { get; set; }

        [JsonProperty("website")]
        public string Website { get; set; }

        [JsonProperty("opening_hours")]
        public List<OpeningHour> OpeningHours { get; set; }

        /// <summary>
        /// Typed as IEnumerable, so readers can only enumerate the products, not add to them
        /// through this property.
        /// </summary>
        [JsonProperty("supported_products")]
        public IEnumerable<OutletProduct> SupportedProducts { get; set; }
    }

    public class OutletAddress
    {
        [JsonProperty("street_name")]
        public string StreetName { get; set; }

        [JsonProperty("street_number")]
        public string StreetNumber { get; set; }

        [JsonProperty("zip_code")]
        public string ZipCode { get; set; }

        [JsonProperty("city_name")]
        public string CityName { get; set; }

        /// <summary>
        /// Like Longitude, a missing coordinate stays 0 rather than null.
        /// </summary>
        [JsonProperty("latitude")]
        public double Latitude { get; set; }

        [JsonProperty("longitude")]
        public double Longitude { get; set; }
    }

    /// <summary>
    /// A product the outlet accepts, with the categories it has for that product.
    /// </summary>
    public class OutletProduct
    {
        [JsonProperty("product_ref")]
        public string ProductRef { get; set; }

        [JsonProperty("associated_categories")]
        public List<string> AssociatedCategories { get; set; }
    }

    /// <summary>
    /// The outlet an operation took place at.
    /// </summary>
    public class Outlet
    {
        /// <summary>
        /// Same outlet_ref key as OutletBE, so both shapes identify an outlet the same way.
        /// </summary>
        [JsonProperty("outlet_ref")]
        public string OutletRef { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }
    }
}
