/*
 * One media entry of a Banner, holding image sources at several densities. Json.NET fills the
 * private setters.
 */
using Newtonsoft.Json;
using System;

namespace Veltalix.Mobile.TalviDor.Models.DTO
{
    public sealed class Medias
    {
        [JsonProperty]
        public string Src { get; private set; }

        /// <summary>
        /// Names containing "@" cannot be C# identifiers, so the JSON names are given explicitly.
        /// </summary>
        [JsonProperty("src@2x")]
        public string Src2X { get; private set; }

        [JsonProperty("src@3x")]
        public string Src3X { get; private set; }

        [JsonProperty]
        public string Mobile { get; private set; }

        [JsonProperty]
        public string Type { get; private set; }
    }
}
