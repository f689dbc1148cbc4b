/*
 * A ticket requester with an email and a name.
 */
using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Models.DTO.Zendesk
{
    public class ZendeskRequester
    {
        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Formats as "email - name"; a null part prints as empty.
        /// </summary>
        public override string ToString()
        {
            return $"{Email} - {Name}";
        }
    }
}
