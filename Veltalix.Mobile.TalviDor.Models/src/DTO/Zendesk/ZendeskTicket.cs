/*
 * Top-level wrapper that nests the ticket body under the JSON key "ticket".
 */
using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Models.DTO.Zendesk
{
    public class ZendeskTicket
    {
        [JsonProperty("ticket")]
        public ZendeskTicketBody Ticket { get; set; }

        /// <summary>
        /// Returns the body's text, so Ticket must be set before this is called.
        /// </summary>
        public override string ToString()
        {
            return Ticket.ToString();
        }
    }
}
