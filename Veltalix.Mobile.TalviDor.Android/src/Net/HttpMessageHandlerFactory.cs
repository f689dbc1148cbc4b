using System.Net.Http;
using GalaSoft.MvvmLight.Ioc;
using Veltalix.Mobile.ApiClient;
using Veltalix.Mobile.ApiClient.Android;
using Veltalix.Mobile.TalviDor.Models.Enums;

namespace Veltalix.Mobile.TalviDor.Android.Net
{
    /// <summary>
    /// Hands out the Android message handler: clients of the signed-in APIs go through the shared handler
    /// (bearer, renewal after a 401), the others without it; all retry.
    /// </summary>
    public class HttpMessageHandlerFactory : IApiClientMessageHandlerFactory<ApiClientType>
    {
        public HttpMessageHandler Create(ApiClientType apiClientType)
            => new AndroidMessageHandler(
                apiClientType == ApiClientType.JALBEBEXAuthenticated || apiClientType == ApiClientType.BeContainer
                    ? SimpleIoc.Default.GetInstance<ISharedClientHandler>()
                    : null,
                true);
    }
}
