/*
 * Wraps the sequence of UploadFile models listed for one session.
 */
namespace PriraTor.WebApps.Web.Requests.Apps.Uploads;

public class GetSessionFilesResponse
{
    public IEnumerable<UploadFile> Files { get; set; } = null!;
}
