/*
 * Describes a device read from camelCase JSON keys. The setters are private, so values come only
 * from deserialization or from With. With builds a new Device that takes each non-null argument
 * and otherwise keeps the current value. Passing null therefore cannot clear a field, and the
 * original object is left unchanged.
 */
using Newtonsoft.Json;
using System;

namespace Veltalix.Mobile.TalviDor.Models.DTO
{
    public class Device
    {
        /// <summary>
        /// JsonProperty lets Json.NET assign these private setters during deserialization; without
        /// it, these properties would stay null.
        /// </summary>
        [JsonProperty("serialNumber")]
        public string SerialNumber { get; private set; }

        [JsonProperty("supportId")]
        public string SupportId { get; private set; }

        [JsonProperty("brand")]
        public string Brand { get; private set; }

        [JsonProperty("model")]
        public string Model { get; private set; }

        [JsonProperty("version")]
        public string Version { get; private set; }

        /// <summary>
        /// Prototype pattern: Create a new object with some updated properties
        /// </summary>
        public Device With(
            string serialNumber = null,
            string supportId = null,
            string brand = null,
            string model = null,
            string version = null
            ) =>
            new Device
            {
                SerialNumber = serialNumber ?? SerialNumber,
                SupportId = supportId ?? SupportId,
                Brand = brand ?? Brand,
                Model = model ?? Model,
                Version = version ?? Version
            };
    }
}
