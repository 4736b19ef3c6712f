namespace PriraTor.Connectors.SharePointOnline.Client;

/// <summary>
/// A file uploaded to a document library, as the client reads it back after an upload.
/// </summary>
public class SpFile
{
    public string Url { get; set; }

    public Guid ListId { get; set; }

    public int Id { get; set; }

    public Guid UniqueId { get; set; }

    public string Title { get; set; }

    public string ServerRelativeUrl { get; set; }

    public string FileName { get; set; }

    public bool IsCheckedOut { get; set; }
}
