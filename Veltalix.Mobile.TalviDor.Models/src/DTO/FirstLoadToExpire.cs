/*
 * Pairs an expiration date with a remaining amount; both are nullable, so a JSON null leaves them
 * null.
 */
using Newtonsoft.Json;
using System;

namespace Veltalix.Mobile.TalviDor.Models.DTO
{
    public class FirstLoadToExpire
    {
        [JsonProperty("expiration_date")]
        public DateTimeOffset? ExpirationDate { get; set; }

        [JsonProperty("remaining_amount")]
        public decimal? RemainingAmount { get; set; }
    }
}
