using System.IO;

namespace PriraTor.WebApps.Serialization.Readers
{
    /// <summary>
    /// Reads a value of T from a stream in one format and writes it back in the same format.
    /// </summary>
    public interface ITypeReader<T>
    {
        T Read(Stream stream);

        void Write(T input, Stream stream);
    }
}
