/*
 * The ticket content sent inside ZendeskTicket: subject, requester, form id, comment, custom
 * fields and tags.
 */
using Veltalix.Mobile.TalviDor.Models.DTO.Zendesk;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Models.DTO.Zendesk
{
    public class ZendeskTicketBody
    {
        [JsonProperty("subject")]
        public string Subject { get; set; }

        [JsonProperty("requester")]
        public ZendeskRequester Requester { get; set; }

        [JsonProperty("ticket_form_id")]
        public string TicketFormId { get; set; }

        [JsonProperty("comment")]
        public ZendeskTicketComment Comment { get; set; }

        [JsonProperty("custom_fields")]
        public List<ZendeskCustomField> CustomFields { get; set; }

        [JsonProperty("tags")]
        public List<string> Tags { get; set; }

        /// <summary>
        /// Comment and Requester print through their own ToString methods. CustomFields and Tags
        /// use List's default ToString, which gives the type name rather than the items.
        /// </summary>
        public override string ToString()
        {
            return $"{Subject} - {Comment} - {Requester} - {TicketFormId} - {CustomFields} - {Tags}";
        }
    }
}
