/*
 * Input validation rules, from password strength and equality checks to mail, phone, card, date,
 * code and name checks; None is zero, and MailEquality is a value distinct from EmailEquality.
 */
namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    public enum ValidationRule
    {
        None,
        PasswordLength,
        PasswordNumber,
        PasswordUpperCase,
        PasswordLowerCase,
        PasswordNotEmpty,
        PasswordsEquality,
        EmailEquality,
        Mail,
        PhoneNumber,
        PhoneLength,
        Card,
        Date,
        CodeActivation,
        PlaceNotEmpty,
        LunchNotEmpty,
        PAN,
        NISS,
        PoliceMatricule,
        NISSOrPoliceMatricule,
        FirstNameNotEmpty,
        LastNameNotEmpty,
        MailEquality,
    }
}
