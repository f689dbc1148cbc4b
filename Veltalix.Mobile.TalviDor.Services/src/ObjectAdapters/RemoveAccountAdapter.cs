/*
 * Builds the account removal request body from a password identity proof, running the other way
 * from the other adapters (model in, DTO out); a null proof gives null.
 */
using Veltalix.Mobile.TalviDor.Models.DTO.User;
using Veltalix.Mobile.TalviDor.Models.IdentityProof;
using Veltalix.Mobile.TalviDor.Services.ObjectAdapters.Base;

namespace Veltalix.Mobile.TalviDor.Services.ObjectAdapters
{
    public class RemoveAccountAdapter : AdapterGetBase<PasswordIdentityProof, RemoveAccountDto>
    {
        public override RemoveAccountDto Adapt(PasswordIdentityProof identityProof)
        {
            if (identityProof == null)
            {
                return null;
            }

            // The proof type is sent as its enum member name in lower case, and the proof data is
            // sent as it is.
            return new RemoveAccountDto()
            {
                IdentityProof = new IdentityProofDto()
                {
                    Type = identityProof.ProofType.ToString().ToLower(),
                    Value = identityProof.ProofData
                }
            };
        }
    }
}
