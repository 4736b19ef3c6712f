/*
 * Reports whether the upload service committed the session.
 */
namespace PriraTor.WebApps.Web.Requests.Apps.Uploads;

public class SubmitUploadedFilesResponse
{
    public bool Success { get; set; }
}
