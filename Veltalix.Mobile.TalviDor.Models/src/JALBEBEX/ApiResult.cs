/*
 * Pairs a payload of type T with its metadata; in JSON the metadata is read from and written to
 * the "meta" key, while Data keeps its default name.
 */
using Newtonsoft.Json;
namespace Veltalix.Mobile.TalviDor.Models.JALBEBEX
{
    public sealed class ApiResult<T>
    {
        public ApiResult(T data, ApiMetadata metadata)
        {
            this.Data = data;
            this.Metadata = metadata;
        }

        [JsonProperty]
        public T Data { get; private set; }

        [JsonProperty("meta")]
        public ApiMetadata Metadata { get; private set; }
    }
}
