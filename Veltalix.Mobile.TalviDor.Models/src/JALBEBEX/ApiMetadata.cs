/*
 * Metadata from an API response, holding an operation status and a read-only list of messages;
 * Newtonsoft fills both through their private setters.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Veltalix.Mobile.TalviDor.Models.Enums;
namespace Veltalix.Mobile.TalviDor.Models.JALBEBEX
{
    public sealed class ApiMetadata
    {
        [JsonProperty]
        public OperationStatus Status { get; private set; }

        [JsonProperty]
        public IReadOnlyList<Message> Messages { get; private set; }
    }
}
