/*
 * Four-letter solution codes numbered from 0 in order; ToString gives the upper-case name, and
 * Enum.Parse with default settings accepts only that exact casing.
 */
namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    public enum SolutionCode
    {
        CHIL,
        CULT,
        ECOL,
        ECLU,
        EDUC,
        ESAV,
        FLXB,
        FOOD,
        GIFT,
        HEAL,
        HOLI,
        HOME,
        LFLE,
        MEAL,
        PAYR,
        PSOC,
        SMER,
        SMNU,
        SNCU,
        TRAN,
        WABU,
        CEXP,
        FNFL,
        HFLE,
        WACL,
        CPAY,
        INRE,
        PSOL,
        PSOP,
    }
}
