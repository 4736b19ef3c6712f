// Missing from the shipped part: a file that DocumentQueuesClient.CreateItemAsync sends as a "file" part.
using System.IO;

namespace PriraTor.Server.Api.Client
{
    public sealed class UploadFile
    {
        public UploadFile(string file_name, Stream stream)
        {
            FileName = file_name;
            Stream = stream;
        }

        public string FileName { get; }

        public Stream Stream { get; }
    }
}
