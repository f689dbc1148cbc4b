using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Models.DTO.Product
{
    /// <summary>
    /// The balance of one product; amounts are in cents.
    /// </summary>
    public class ProductBalance
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("remaining_amount")]
        public decimal? RemainingAmount { get; set; }

        [JsonProperty("first_load_to_expire")]
        public FirstLoadToExpire FirstLoadToExpire { get; set; }
    }
}
