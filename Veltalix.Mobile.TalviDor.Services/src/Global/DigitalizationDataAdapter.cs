/*
 * Turns a card digitalization DTO into its business object by copying the authentication data, the
 * ephemeral public key and the encrypted data, which lands in EncryptedPassData; a null DTO yields
 * null, which the base list overload then drops.
 */
using Veltalix.Mobile.TalviDor.Models.BusinessObjects;
using Veltalix.Mobile.TalviDor.Models.DTO.Card;
using Veltalix.Mobile.TalviDor.Services.ObjectAdapters.Base;

namespace Veltalix.Mobile.TalviDor.Services.Global
{
    public class DigitalizationDataAdapter : AdapterGetBase<DigitalizationDataDto, DigitalizationData>
    {
        public override DigitalizationData Adapt(DigitalizationDataDto dto)
        {
            if (dto == null)
            {
                return null;
            }

            return new DigitalizationData()
            {
                AuthenticationData = dto.AuthenticationData,
                EncryptedPassData = dto.EncryptedData,
                EphemeralPublicKey = dto.EphemeralPublicKey
            };
        }        
    }
}
