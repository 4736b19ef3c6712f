/*
 * One logged upload: its byte size and the local time it was recorded.
 */
namespace PriraTor.WebApps.Integrations.PriraTor;

public class SubmittedFile
{
    public DateTime SubmissionDateTime { get; set; }
    public long FileSize { get; set; }

    public SubmittedFile(long fileSize)
    {
        this.SubmissionDateTime = DateTime.Now;
        this.FileSize = fileSize;
    }
}
