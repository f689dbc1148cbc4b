using Veltalix.Mobile.TalviDor.Models.Helpers;
using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Models.DTO
{
    /// <summary>
    /// Terms and Conditions representation
    /// </summary>
    public class TermsAndConditions
    {
        /// <summary>
        /// Gets the URL.
        /// </summary>
        /// <value>The URL.</value>
        [JsonProperty("url")]
        public string Url { get; private set; }

        /// <summary>
        /// Gets the version.
        /// </summary>
        /// <value>The version.</value>
        [JsonProperty("version")]
        public string Version { get; private set; }

        /// <summary>
        /// Prototype pattern: Create a new object with some updated properties
        /// </summary>
        public TermsAndConditions With(string url = null, string version = null) =>
            new TermsAndConditions
            {
                Url = url ?? Url,
                Version = version ?? Version
            };
    }
}
