/*
 * Password proof: the type is fixed to Password and the data is the password string.
 */
using Veltalix.Mobile.TalviDor.Models.Enums;

namespace Veltalix.Mobile.TalviDor.Models.IdentityProof
{
	public class PasswordIdentityProof : IdentityProof<string>
	{
		public PasswordIdentityProof(string password)
		{
			ProofType = ProofType.Password;
			ProofData = password;
		}
	}
}
