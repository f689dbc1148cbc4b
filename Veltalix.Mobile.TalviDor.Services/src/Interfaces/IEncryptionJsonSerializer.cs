/*
 * Declares a serializer contract that turns objects into text or writes them to a stream, and
 * reads them back as a runtime Type or a generic T.
 */
using System;
using System.IO;

namespace Veltalix.Mobile.TalviDor.Services.Interfaces
{
    public interface IEncryptionJsonSerializer
    {
        object Deserialize(Type type, string value);

        object Deserialize(Type type, Stream stream);

        T Deserialize<T>(Stream stream);

        T Deserialize<T>(string value);

        void Serialize(object value, Stream stream);

        string Serialize(object value);
    }
}
