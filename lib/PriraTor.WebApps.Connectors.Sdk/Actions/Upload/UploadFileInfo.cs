namespace PriraTor.WebApps.Connectors.Sdk.Actions.Upload
{
    /// <summary>
    /// The document being uploaded: its file name, length and content.
    /// </summary>
    public class UploadFileInfo
    {
        public UploadFileInfo(string name, long length, Stream stream)
        {
            Name = name;
            Length = length;
            Stream = stream;
        }

        public string Name { get; }

        public long Length { get; }

        public Stream Stream { get; }
    }
}
