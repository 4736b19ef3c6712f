using PriraTor.WebApps.Seedwork.API.TemporaryFiles;

namespace PriraTor.WebApps.Administration.API.Models.Indexing;

/// <summary>
/// A job's log, written to a temporary file, for download as "job-&lt;JobId&gt;.log".
/// </summary>
public class GetJobLogResponse
{
    public GetJobLogResponse(ITemporaryFile file, Guid jobId)
    {
        Data = file.OpenRead();
        JobId = jobId;
    }

    public Guid JobId { get; }

    /// <summary>The log's content, read from the start of the temporary file.</summary>
    public Stream Data { get; }
}
