/*
 * Maps one card transaction from snake_case JSON, with nested reason and source objects held in
 * ReasonDto and SourceDto.
 */
using System;
using System.ComponentModel;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Models.DTO.Card
{
    public class CardTransactionDto
    {
        [JsonProperty("original_ecredit_reference")]
        public string OriginalEcreditRef { get; set; }

        [JsonProperty("operation_ref")]
        public string OperationRef { get; set; }

        [JsonProperty("product_code")]
        public string ProductCode { get; set; }

        /// <summary>
        /// Type, Status and Currency are enums. Json.NET reads them from a member name or a number
        /// unless the enum types carry their own converter.
        /// </summary>
        [JsonProperty("type")]
        public TypeEnum Type { get; set; }

        [JsonProperty("status")]
        public Status Status { get; set; }

        /// <summary>
        /// Amount is held as a whole number (long), with no scale applied in this class.
        /// </summary>
        [JsonProperty("amount")]
        public long Amount { get; set; }

        [JsonProperty("currency")]
        public Currency Currency { get; set; }

        /// <summary>
        /// Date is a DateTimeOffset, so the offset given in the JSON is kept with the time.
        /// </summary>
        [JsonProperty("date")]
        public DateTimeOffset Date { get; set; }

        [JsonProperty("outlet_name")]
        public string OutletName { get; set; }

        [JsonProperty("outlet_ref")]
        public string OutletRef { get; set; }

        [JsonProperty("reason")]
        public ReasonDto Reason { get; set; }

        [JsonProperty("source")]
        public SourceDto Source { get; set; }

        /// <summary>
        /// A missing can_be_extended key leaves this false.
        /// </summary>
        [JsonProperty("can_be_extended")]
        public bool CanBeExtended { get; set; }
    }
    public class ReasonDto
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }
    }

    public class SourceDto
    {
        [JsonProperty("amount")]
        public long Amount { get; set; }

        [JsonProperty("date")]
        public DateTimeOffset Date { get; set; }
    }
}
