/*
 * Search targets: the FAQ or the map.
 */
namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    public enum SearchType
    {
        Faq,
        Map,
    }
}
