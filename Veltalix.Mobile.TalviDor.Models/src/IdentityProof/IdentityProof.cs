/*
 * Base type pairing a proof type with typed proof data; subclasses set both.
 */
using Veltalix.Mobile.TalviDor.Models.Enums;

namespace Veltalix.Mobile.TalviDor.Models.IdentityProof
{
	public abstract class IdentityProof<T>
	{
		public ProofType ProofType { get; set; }

		public T ProofData { get; set; }
	}
}
