// Stands in for the app's servers: entry point of the local stand-in (builds BackendHost and runs it until stopped).
namespace Veltalix.Backend
{
    public static class Program
    {
        public static void Main(string[] args) => BackendHost.Build(args).Run();
    }
}
