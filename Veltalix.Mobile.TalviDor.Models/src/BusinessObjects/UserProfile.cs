using Newtonsoft.Json;
using System;

namespace Veltalix.Mobile.TalviDor.Models.BusinessObjects
{
    /// <summary>
    ///  Class containing data about a User´s profile.
    /// </summary>
    public class UserProfile
    {
        /// <summary>
        /// User´s email.
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// User´s lastName.
        /// </summary>
        public string LastName { get; set; }

        /// <summary>
        /// User´s firstName.
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        /// User´s birthDate.
        /// </summary>
        public DateTime BirthDate { get; set; }

        /// <summary>
        /// User´s civility.
        /// </summary>
        public string Civility { get; set; }

        /// <summary>
        /// User´s PhoneNumber.
        /// </summary>
        public string PhoneNumber { get; set; }

        /// <summary>
        /// User´s language.
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// User´s home address.
        /// </summary>
        public UserProfileAddress HomeAddress { get; set; }
    }

    /// <summary>
    /// A user's address. All of its fields are strings and any of them may be null.
    /// </summary>
    public class UserProfileAddress
    {
        /// <summary>
        /// User´s streetName.
        /// </summary>
        public string StreetName { get; set; }

        /// <summary>
        /// User´s streetNumber.
        /// </summary>
        public string StreetNumber { get; set; }

        /// <summary>
        /// User´s box.
        /// </summary>
        public string Box { get; set; }

        /// <summary>
        /// User´s zipCode.
        /// </summary>
        public string ZipCode { get; set; }

        /// <summary>
        /// Joins the fields with ';' in a fixed order. A null field becomes empty, for example
        /// "Main;5;;1000".
        /// </summary>
        public override string ToString()
        {
            return StreetName + ";" + StreetNumber + ";" + Box + ";" + ZipCode;
        }
    }
}
