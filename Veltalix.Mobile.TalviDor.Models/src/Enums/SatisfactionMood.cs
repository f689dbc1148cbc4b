/*
 * Satisfaction answers, numbered from Happy 0 to Bad 2.
 */
namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    public enum SatisfactionMood
    {
        Happy,
        Blah,
        Bad,
    }
}
