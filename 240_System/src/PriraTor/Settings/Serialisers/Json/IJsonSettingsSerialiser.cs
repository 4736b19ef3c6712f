/*
 * Serialises whole objects to files or streams and reads them back as a chosen type.
 */
using System.IO;

namespace PriraTor.Settings.Serialisers.Json
{
    public interface IJsonSettingsSerialiser
    {
        void WriteToFile(string file_path, object value);
        void Serialise(Stream stream, object value);

        TValue ReadFromFile<TValue>(string file_path);
        TValue Deserialise<TValue>(Stream stream);
    }
}
