/*
 * Operation outcomes; Succeeded and Success are separate values, 0 and 1.
 */
namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    public enum OperationStatus
    {
        Succeeded,
        Success,
        Partially_succeeded,
        Failed,
    }
}
