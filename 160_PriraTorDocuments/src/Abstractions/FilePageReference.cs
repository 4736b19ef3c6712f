namespace PriraTor.Documents.Abstractions
{
    /// <summary>
    /// A page of an image file, set either through the constructor or through the properties.
    /// </summary>
    public class FilePageReference : IFilePageReference
    {
        public FilePageReference()
        {
        }

        public FilePageReference(int page_number, string path)
        {
            PageNumber = page_number;
            Path = path;
        }

        public string Path { get; set; } = string.Empty;
        public int PageNumber { get; set; }
    }
}
