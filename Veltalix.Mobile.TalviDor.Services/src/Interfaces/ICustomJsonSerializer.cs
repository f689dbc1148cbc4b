using System.IO;

namespace Veltalix.Mobile.TalviDor.Services.Interfaces
{
    /// <summary>
    /// Json serializer
    /// </summary>
    public interface ICustomJsonSerializer
    {
        /// <summary>
        /// Deserialize object from Json
        /// </summary>
        /// <param name="type">object type</param>
        /// <param name="value">json string</param>
        /// <returns>Deserialized object</returns>
        object Deserialize(System.Type type, string value);

        /// <summary>
        /// Deserialize object from stream
        /// </summary>
        /// <param name="type">object type</param>
        /// <param name="stream">stream</param>
        /// <returns>object</returns>
        object Deserialize(System.Type type, Stream stream);

        /// <summary>
        /// Deserialize object from JSON
        /// </summary>
        /// <typeparam name="T">Result type</typeparam>
        /// <param name="stream">stream</param>
        /// <returns>Specified object</returns>
        T Deserialize<T>(Stream stream);

        /// <summary>
        /// Deserialize json string into object
        /// </summary>
        /// <typeparam name="T">Result type</typeparam>
        /// <param name="value">Json string</param>
        /// <returns>Specified object</returns>
        T Deserialize<T>(string value);

        /// <summary>
        /// Serialize object in JSON stream
        /// </summary>
        /// <param name="value">Object</param>
        /// <param name="stream">output stream</param>
        void Serialize(object value, Stream stream);

        /// <summary>
        /// Serialize object in JSON
        /// </summary>
        /// <param name="value">Object</param>
        /// <returns>Json string</returns>
        string Serialize(object value);
    }
}
