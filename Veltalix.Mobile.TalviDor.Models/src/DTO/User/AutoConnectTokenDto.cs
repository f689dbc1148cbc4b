/*
 * Uses DataContract attributes instead of Json.NET ones to map the key "autoconnect_token".
 */
using System.Runtime.Serialization;

namespace Veltalix.Mobile.TalviDor.Models.DTO.User
{
    [DataContract]
    public class AutoConnectTokenDto
    {
        [DataMember(Name = "autoconnect_token")]
        public string AutoConnectToken { get; set; }
    }
}
