/*
 * Holds a single acceptance flag read from the JSON key "meyclub".
 */
using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Models.DTO.User
{
    public class PlatformsAcceptance
    {
        [JsonProperty("meyclub")]
        public bool Meyclub { get; private set; }

        /// <summary>
        /// The argument is required, so the current value never carries over.
        /// </summary>
        public PlatformsAcceptance With(bool meyclub)
        {
            return new PlatformsAcceptance
            {
                Meyclub = meyclub
            };
        }
    }
}
