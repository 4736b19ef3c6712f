namespace PriraTor.Documents.Abstractions
{
    /// <summary>
    /// One page of an image file: the file's path and the page's number within it.
    /// </summary>
    public interface IFilePageReference
    {
        string Path { get; }
        int PageNumber { get; }
    }
}
