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

        // A copy of another page reference (added for the build: Core's serialiser copies them).
        public FilePageReference(IFilePageReference other)
            : this(other.PageNumber, other.Path)
        {
        }

        public string Path { get; set; } = string.Empty;
        public int PageNumber { get; set; }
    }
}
