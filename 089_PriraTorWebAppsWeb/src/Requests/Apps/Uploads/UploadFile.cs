/*
 * A view model describing one uploaded file: its name, size and MIME type, plus the URLs for
 * download, delete and thumbnail.
 */
namespace PriraTor.WebApps.Web.Requests.Apps.Uploads;

public class UploadFile
{
    /// <summary>
    /// A public field rather than a property, set to "1.0" on every instance.
    /// </summary>
    public string Progress = "1.0";

    public string Name { get; set; } = null!;

    public string? DeleteType { get; set; }

    public string? DeleteUrl { get; set; }

    public long Size { get; set; }

    public string? ThumbnailUrl { get; set; }

    public string Type { get; set; } = null!;

    public string Url { get; set; } = null!;

    public string? Error { get; set; }

    public string? Group { get; set; }
}
