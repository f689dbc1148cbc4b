/*
 * Burger menu entries, numbered 0 to 7 in declaration order.
 */
namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    public enum BurgerMenuType
    {
        Home,
        Profile,
        CardsManager,
        Help,
        Settings,
        Logout,
        TermsAndConditions,
        LanguageSelection,
    }
}
