using System.IO;

namespace Ixlevan.Authority.Purchases.WebApi
{
    /// <summary>
    /// A file sent in a multipart request (written for the build: AttachmentUploadAsync takes the stream and its name).
    /// </summary>
    public class FileParameter
    {
        public FileParameter(Stream data, string file_name)
        {
            Data = data;
            FileName = file_name;
        }

        public Stream Data { get; }

        public string FileName { get; }
    }
}
