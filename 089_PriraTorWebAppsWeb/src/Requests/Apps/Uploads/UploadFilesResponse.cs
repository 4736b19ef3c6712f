/*
 * Holds the UploadFile models produced for the files just uploaded.
 */
namespace PriraTor.WebApps.Web.Requests.Apps.Uploads;

public class UploadFilesResponse
{
    public IEnumerable<UploadFile> Files { get; set; } = null!;
}
