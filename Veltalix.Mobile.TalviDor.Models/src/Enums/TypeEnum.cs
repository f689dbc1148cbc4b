/*
 * Debit and credit kinds, plus All as a third value.
 */
namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    public enum TypeEnum
    {
        Debit,
        Credit,
        All,
    }
}
