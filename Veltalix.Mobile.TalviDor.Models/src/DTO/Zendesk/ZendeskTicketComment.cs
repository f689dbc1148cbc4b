/*
 * Holds the comment text under "body"; ToString returns that text unchanged, even when it is null.
 */
using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Models.DTO.Zendesk
{
    public class ZendeskTicketComment
    {
        [JsonProperty("body")]
        public string Body { get; set; }

        public override string ToString()
        {
            return Body;
        }
    }
}
