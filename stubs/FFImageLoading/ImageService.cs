// Stand-in for FFImageLoading: loads an image's bytes from its URL (with the configured HttpClient) and sets them on an
// ImageView, where the device host can see "image: <url> (<n> bytes)". A failed download throws, as the library does;
// a later load into the same view wins over an earlier one still downloading.
using System;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Widget;
using FFImageLoading.Config;
using FFImageLoading.Work;

namespace FFImageLoading
{
    public interface IImageService
    {
        Configuration Config { get; }

        void Initialize(Configuration configuration);

        TaskParameter LoadUrl(string url, TimeSpan? cacheDuration = null);
    }

    public class ImageService : IImageService
    {
        private static readonly Lazy<ImageService> _instance = new Lazy<ImageService>(() => new ImageService());

        public static IImageService Instance => _instance.Value;

        public Configuration Config { get; private set; } = new Configuration();

        public void Initialize(Configuration configuration) => Config = configuration ?? new Configuration();

        public TaskParameter LoadUrl(string url, TimeSpan? cacheDuration = null) => new TaskParameter(this, url);
    }

    public static class TaskParameterExtensions
    {
        private static readonly ConditionalWeakTable<ImageView, TaskParameter> _latest = new ConditionalWeakTable<ImageView, TaskParameter>();

        /// <summary>Downloads the image and shows it in the view (on the main thread).</summary>
        public static async Task IntoAsync(this TaskParameter parameters, ImageView imageView)
        {
            if (imageView == null)
            {
                throw new ArgumentNullException(nameof(imageView));
            }
            _latest.AddOrUpdate(imageView, parameters);
            var client = parameters.Service.Config.HttpClient ?? new HttpClient();
            using var response = await client.GetAsync(parameters.Path).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                throw new Exceptions.DownloadHttpStatusCodeException(response.StatusCode);
            }
            var bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var shown = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            Phone.Post(() =>
            {
                if (_latest.TryGetValue(imageView, out var latest) && latest == parameters)
                {
                    imageView.SetImageDrawable(new LoadedImageDrawable(parameters.Path, bytes));
                }
                shown.SetResult(true);
            });
            await shown.Task.ConfigureAwait(false);
        }
    }

    /// <summary>An image downloaded from a URL.</summary>
    internal sealed class LoadedImageDrawable : Drawable
    {
        public LoadedImageDrawable(string url, byte[] bytes)
        {
            Url = url;
            Bytes = bytes;
        }

        public string Url { get; }

        public byte[] Bytes { get; }

        public override int Opacity => (int)Format.Translucent;

        public override void Draw(Canvas canvas)
        {
        }

        public override void SetAlpha(int alpha)
        {
        }

        public override void SetColorFilter(ColorFilter colorFilter)
        {
        }

        public override string ToString() => $"image: {Url} ({Bytes.Length} bytes)";
    }
}

namespace FFImageLoading.Work
{
    /// <summary>What to load (the image's URL), from which service.</summary>
    public class TaskParameter
    {
        internal TaskParameter(ImageService service, string path)
        {
            Service = service;
            Path = path;
        }

        internal ImageService Service { get; }

        public string Path { get; }
    }
}

namespace FFImageLoading.Config
{
    public class Configuration
    {
        /// <summary>The client images are downloaded with (a new one when null).</summary>
        public HttpClient HttpClient { get; set; }
    }
}

namespace FFImageLoading.Exceptions
{
    public class DownloadHttpStatusCodeException : HttpRequestException
    {
        public DownloadHttpStatusCodeException(HttpStatusCode httpStatusCode) : base($"Image download failed: {(int)httpStatusCode} {httpStatusCode}")
        {
            HttpStatusCode = httpStatusCode;
        }

        public HttpStatusCode HttpStatusCode { get; }
    }
}

namespace FFImageLoading.Svg.Platform
{
    /// <summary>Renders SVG data at a size (width, height; 0 keeps the ratio); images are not decoded on this phone.</summary>
    public class SvgDataResolver
    {
        public SvgDataResolver(int vectorWidth = 0, int vectorHeight = 0, bool useDipUnits = true)
        {
            VectorWidth = vectorWidth;
            VectorHeight = vectorHeight;
            UseDipUnits = useDipUnits;
        }

        public int VectorWidth { get; }

        public int VectorHeight { get; }

        public bool UseDipUnits { get; }
    }
}
