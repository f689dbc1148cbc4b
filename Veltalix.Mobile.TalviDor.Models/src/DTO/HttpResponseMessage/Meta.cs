using System;

namespace Veltalix.Mobile.TalviDor.Models.DTO.HttpResponseMessage
{
    public partial class Meta
    {
        /// <summary>
        /// The back end reports success as "succeeded" or "success" (OperationStatus has both).
        /// </summary>
        public bool IsSucceeded => string.Equals(Status, "succeeded", StringComparison.OrdinalIgnoreCase)
                                   || string.Equals(Status, "success", StringComparison.OrdinalIgnoreCase);
    }
}
