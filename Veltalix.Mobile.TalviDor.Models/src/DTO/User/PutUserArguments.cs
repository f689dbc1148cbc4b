/*
 * Two shapes of a user update. PutUserArguments is an immutable value built through With that also
 * yields the request path. PutUserServiceArguments is the settable snake_case JSON body. With
 * starts from the current values and replaces each one whose argument is non-null, so a field can
 * be changed but never cleared back to null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Models.DTO.User
{
    public sealed class PutUserArguments
    {
        /// <summary>
        /// UserName is also the last segment of Url, so it must be set before the path is read.
        /// </summary>
        public string UserName { get; private set; }

        public string FirstName { get; private set; }

        public string LastName { get; private set; }

        public string PhoneNumber { get; private set; }

        /// <summary>
        /// Plain bool: it stays false until With passes a value.
        /// </summary>
        public bool TermsAndConditions { get; private set; }

        public string TermsAndConditionsVersion { get; private set; }
        
        /// <summary>
        /// With stores the list it is given as is, so later changes to that list are seen here.
        /// </summary>
        public List<PlatformsAcceptance> PlatformsAcceptances { get; private set; }

        /// <summary>
        /// Example: UserName "anna" gives "users/anna"; a null UserName gives "users/", because
        /// interpolation prints null as empty.
        /// </summary>
        public string Url => $"users/{UserName}";

        /// <summary>
        /// Each ?? keeps the existing value when the argument is null. For termsConditions, false
        /// counts as a real value, so it does replace true.
        /// </summary>
        public PutUserArguments With (
            string userName = null,
            string firstName = null,
            string lastName = null,
            string phoneNumber = null,
            bool? termsConditions = null,
            string termsConditionsVersion = null,
            List<PlatformsAcceptance> platformsAcceptances = null
            ) =>
            new PutUserArguments
            {
                UserName = userName ?? this.UserName,
                FirstName = firstName ?? this.FirstName,
                LastName = lastName ?? this.LastName,
                PhoneNumber = phoneNumber ?? this.PhoneNumber,
                TermsAndConditions = termsConditions ?? this.TermsAndConditions,
                TermsAndConditionsVersion = termsConditionsVersion ?? this.TermsAndConditionsVersion,
                PlatformsAcceptances = platformsAcceptances ?? this.PlatformsAcceptances
            };

        /// <summary>
        /// Returns the path, so printing the object shows which user the request is for.
        /// </summary>
        public override string ToString() => Url;
    }

    /// <summary>
    /// Unlike PutUserArguments, this type has public setters and JSON names, and it adds
    /// IsCustomXpActive.
    /// </summary>
    public class PutUserServiceArguments
    {
        [JsonProperty("first_name")]
        public string FirstName { get; set; }

        [JsonProperty("last_name")]
        public string LastName { get; set; }

        /// <summary>
        /// The property is named Phone, but its key is "phone_number".
        /// </summary>
        [JsonProperty("phone_number")]
        public string Phone { get; set; }

        [JsonProperty("terms_and_conditions")]
        public bool TermsAndConditions { get; set; }

        [JsonProperty("terms_and_conditions_version")]
        public string TermsAndConditionsVersion { get; set; }

        [JsonProperty("is_custom_xp_active")]
        public bool IsCustomXpActive { get; set; }

        [JsonProperty("platforms_acceptances")]
        public List<PlatformsAcceptance> PlatformsAcceptances { get; set; }
    }
}
