/*
 * Maps product group labels between JSON strings and the ProductGroupLabel enum. It reads any
 * letter case, writes upper case and lets null pass through both ways.
 */
using System;
using Newtonsoft.Json;
using Veltalix.Mobile.TalviDor.Models.Enums;

namespace Veltalix.Mobile.TalviDor.Models.Converters
{
    /// <summary>
    /// Reads and writes a product group label ("ECE", "SCE", "TCE", "TRE", any case).
    /// </summary>
    internal class ProductGroupLabelConverter : JsonConverter
    {
        public static readonly ProductGroupLabelConverter Singleton = new ProductGroupLabelConverter();

        /// <summary>
        /// Also accepts the nullable form, so null tokens reach ReadJson and come back as null.
        /// </summary>
        public override bool CanConvert(Type t) => t == typeof(ProductGroupLabel) || t == typeof(ProductGroupLabel?);

        public override object ReadJson(JsonReader reader, Type t, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            var value = serializer.Deserialize<string>(reader);
            // Case is ignored, so "sce" reads as SCE; a text that matches no label throws rather
            // than giving a default.
            if (Enum.TryParse(value, true, out ProductGroupLabel label))
            {
                return label;
            }
            throw new JsonSerializationException($"Cannot unmarshal type ProductGroupLabel: {value}");
        }

        public override void WriteJson(JsonWriter writer, object untypedValue, JsonSerializer serializer)
        {
            if (untypedValue == null)
            {
                serializer.Serialize(writer, null);
                return;
            }
            // Upper-cases the name, so a label read from "tre" is written back as "TRE".
            serializer.Serialize(writer, ((ProductGroupLabel)untypedValue).ToString().ToUpperInvariant());
        }
    }
}
