/*
 * Maps a user profile DTO and its nested home address onto the UserProfile business object,
 * passing names, email, phone, civility and language through unchanged.
 */
using Veltalix.Mobile.TalviDor.Models.BusinessObjects;
using Veltalix.Mobile.TalviDor.Models.DTO.User;
using Veltalix.Mobile.TalviDor.Services.ObjectAdapters.Base;

namespace Veltalix.Mobile.TalviDor.Services.Global
{
    public class UserProfileAdapter : AdapterGetBase<UserProfileDto, UserProfile>
    {
        public override UserProfile Adapt(UserProfileDto dto)
        {
            if (dto == null)
            {
                return null;
            }

            // A missing birth date becomes default DateTime (midnight, 1 January of year 1), so
            // BirthDate is always set and an absent date looks the same as that value.
            return new UserProfile
            {
                Email = dto.Email,
                LastName = dto.LastName,
                FirstName = dto.FirstName,
                BirthDate = dto.BirthDate ?? new System.DateTime(),
                Civility = dto.Civility,
                PhoneNumber = dto.PhoneNumber ?? dto.PhoneNumber,
                Language = dto.Language,
                HomeAddress = ToAddress(dto.HomeAddress)
            };
        }

        /// <summary>
        /// A null address DTO gives a null HomeAddress, not an empty address object.
        /// </summary>
        static UserProfileAddress ToAddress(UserProfileAddressDto dto)
        {
            if (dto == null)
            {
                return null;
            }
            return new UserProfileAddress
            {
                StreetName = dto.StreetName,
                StreetNumber = dto.StreetNumber,
                Box = dto.Box,
                ZipCode = dto.ZipCode
            };
        }
    }
}
