/*
 * Request body wrapping an IdentityProofDto under the key "identity_proof".
 */
using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Models.DTO.User
{
    public class RemoveAccountDto
    {
        [JsonProperty("identity_proof")]
        public IdentityProofDto IdentityProof { get; set; }
    }
}
