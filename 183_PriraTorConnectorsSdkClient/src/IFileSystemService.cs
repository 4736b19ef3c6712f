namespace PriraTor.Connectors.Sdk.Client
{
    /// <summary>
    /// The application's file-system service that a connector can ask its context for (written for the build: a
    /// connector names it in a using alias and calls none of its members).
    /// </summary>
    public interface IFileSystemService
    {
    }
}
