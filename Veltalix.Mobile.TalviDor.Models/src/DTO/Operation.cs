/*
 * Models one account operation read from snake_case JSON, with an integer Amount and a nested
 * Outlet. Create builds a new Operation that copies every field of the given one except Amount,
 * which it replaces with the argument, and leaves the source untouched. The copy is shallow: both
 * operations refer to the same Outlet object. A null source operation makes Create throw when it
 * reads the first field.
 */
using System;

using Veltalix.Mobile.TalviDor.Models.Helpers;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Veltalix.Mobile.TalviDor.Models.DTO
{
    public sealed class Operation
    {
        [JsonProperty("operation_ref")]
        public string OperationRef { get; set; }

        /// <summary>
        /// The property name differs from its key: Product holds the value of "product_ref".
        /// </summary>
        [JsonProperty("product_ref")]
        public string Product { get; set; }

        /// <summary>
        /// Solution holds the value of "solution_code".
        /// </summary>
        [JsonProperty("solution_code")]
        public string Solution { get; set; }

        /// <summary>
        /// Amount is an int and so carries no fractional part; Create is how to get a copy with
        /// another amount, for example 150 in place of 200.
        /// </summary>
        [JsonProperty("amount")]
        public int Amount { get; set; }

        /// <summary>
        /// Date is a non-nullable DateTime, so an absent key leaves DateTime.MinValue.
        /// </summary>
        [JsonProperty("date")]
        public DateTime Date { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("cleared_status")]
        public string ClearedStatus { get; set; }

        [JsonProperty("movement")]
        public string Movement { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("label")]
        public string Label { get; set; }

        [JsonProperty("currency")]
        public string Currency { get; set; }

        [JsonProperty("status_details")]
        public string StatusDetails { get; set; }

        /// <summary>
        /// Create shares this object with the copy instead of duplicating it.
        /// </summary>
        [JsonProperty("outlet")]
        public Outlet.Outlet Outlet { get; set; }

        [JsonProperty("reason")]
        public string Reason { get; set; }
        
        #region Methods
        /// <summary>
        /// Creates operation with amount modified (used by Fees)
        /// </summary>
        public static Operation Create(Operation operation, int amount) =>
            new Operation
            {
                ClearedStatus = operation.ClearedStatus,
                Currency = operation.Currency,
                OperationRef = operation.OperationRef,
                Label = operation.Label,
                Outlet = operation.Outlet,
                Product = operation.Product,
                Reason = operation.Reason,
                Solution = operation.Solution,
                Status = operation.Status,
                StatusDetails = operation.StatusDetails,
                Type = operation.Type,
                Movement = operation.Movement,
                Date = operation.Date,
                Amount = amount
            };
        #endregion
    }
}
