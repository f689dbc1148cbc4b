/*
 * Kinds of input display, from text, dates and phone numbers to codes, drop-downs and a monetary
 * keypad; None is zero.
 */
namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    public enum DisplayType
    {
        None,
        Card,
        Calendar,
        Password,
        Phone,
        Text,
        Email,
        User,
        ActivationCode,
        Location,
        Pan,
        Niss,
        VoidableCalendar,
        Number,
        DocumentNumber,
        DropDown,
        MonetaryValueKeypad,
    }
}
