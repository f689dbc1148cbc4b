// Stand-in for Xamarin.Android's HTTP handler (Xamarin.Android.Net.AndroidClientHandler, which sends requests through
// the phone's Java HTTP stack): on this phone it hands them to .NET's HttpClientHandler.
using System.Net.Http;

namespace Xamarin.Android.Net
{
    public class AndroidClientHandler : HttpClientHandler
    {
    }
}
