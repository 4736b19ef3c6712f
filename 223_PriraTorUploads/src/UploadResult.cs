/*
 * Holds two independent flags that an upload step reports: Succeeded and AbortUpload.
 */
namespace PriraTor.Uploads;

public class UploadResult
{
    public bool Succeeded { get; set; }
    public bool AbortUpload { get; set; }
}
