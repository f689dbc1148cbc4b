/*
 * Configures the shared FFImageLoading ImageService on first access, giving it an HttpClient that
 * sends a fixed User-Agent header. Every later access returns that same instance.
 */
using System.Net.Http;
using FFImageLoading;
using FFImageLoading.Config;

namespace Veltalix.Mobile.TalviDor.Android.Services
{
    public static class TalviDorImageService
    {
        private static IImageService instance;

        public static IImageService Instance
        {
            get
            {
                if (instance == null)
                {
                    var httpHandler = new HttpClient();

                    var config = new Configuration();
                    // TryAddWithoutValidation adds the header without checking its format.
                    httpHandler.DefaultRequestHeaders.TryAddWithoutValidation("User-Agent", "Xamarin-app");
                    config.HttpClient = httpHandler;

                    ImageService.Instance.Initialize(config);
                    instance = ImageService.Instance;
                }
                return instance;
            }
        }
    }
}
