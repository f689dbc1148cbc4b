/*
 * Kinds of refresh: universe change, reload, or balance and partners.
 */
namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    public enum RefreshMode
    {
        UniverseChange,
        Reload,
        BalanceAndPartners,
    }
}
