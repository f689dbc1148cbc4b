/*
 * Four product group labels, numbered from Ece 0 to Tre 3.
 */
namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    public enum ProductGroupLabel
    {
        Ece,
        Sce,
        Tce,
        Tre,
    }
}
