// The Authority Altitude API's accounts-payable model of this name (written for the build: not shipped here), as 243's for the Authority API.
using System.IO;

namespace Ixlevan.AuthorityAltitude.WebApi.AccountsPayable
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
