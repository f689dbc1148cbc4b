/*
 * Card data as received in JSON, with the status as a raw string and a list of digitalization
 * entries.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Models.DTO
{
    public class UserCardDto
    {
        [JsonProperty("csn")]
        public string Csn { get; set; }

        /// <summary>
        /// The dates are non-nullable, so an absent key leaves the default DateTimeOffset value.
        /// </summary>
        [JsonProperty("activation_date")]
        public DateTimeOffset ActivationDate { get; set; }

        [JsonProperty("expiration_date")]
        public DateTimeOffset ExpirationDate { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("masked_pan")]
        public string MaskedPan { get; set; }

        [JsonProperty("account_ref")]
        public string AccountReference { get; set; }

        /// <summary>
        /// The list has no initializer, so it is null when the key is missing.
        /// </summary>
        [JsonProperty("digitalization_details")]
        public List<DigitalizationDetailDto> DigitalizationDetails { get; set; } 
    }
}
