/*
 * Models a response body whose meta object holds a status string and a list of coded messages.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Models.DTO.HttpResponseMessage
{
    public partial class HttpResponseMessageContent
    {
        [JsonProperty("meta")]
        public Meta Meta { get; set; }
    }

    public partial class Message
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        /// <summary>
        /// Named MessageString because C# forbids a member from sharing the name of its enclosing
        /// class, Message.
        /// </summary>
        [JsonProperty("message")]
        public string MessageString { get; set; }
    }

    public partial class Meta
    {
        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("messages")]
        public List<Message> Messages { get; set; }
    }
}
