using System.IO;

namespace PriraTor.WebApps.Seedwork.API.TemporaryFiles
{
    /// <summary>
    /// A file held in a stream with the name it is served under; the stream is disposed with it.
    /// </summary>
    public class StreamTemporaryFile : System.IDisposable
    {
        public StreamTemporaryFile(Stream stream, string name)
        {
            Stream = stream;
            Name = name;
        }

        public Stream Stream { get; }

        public string Name { get; }

        public void Dispose()
        {
            Stream.Dispose();
        }
    }
}
