/*
 * Kinds of API client; Default is pinned to 0 and the rest number upward from 1 in declaration
 * order.
 */
namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    public enum ApiClientType
    {
        Default = 0,
        JALBEBEXAuthenticated,
        JALBEBEXUnauthenticated,
        EDC,
        VeltalixUnauthenticated,
        Click,
        BeContainer,
        JALBEBEXAuthenticatedWithEncryption,
    }
}
