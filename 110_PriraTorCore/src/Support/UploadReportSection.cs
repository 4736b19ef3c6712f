/*
 * Names the upload and shows whether it is linked from the job, when the job's upload has a
 * non-empty name, or otherwise from the KFI.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Core.Support;

public class UploadReportSection : IBundleReportSection
{
    public UploadReportSection(UploadConfiguration upload, JobConfiguration job, KfiConfiguration kfi)
    {
        Name = "Upload - " + upload.Name;
        Items = new[]
        {
            ("Upload Linked From", !string.IsNullOrEmpty(job.Upload?.Name) ? "Job - " + job.Name : "KFI - " + kfi.Name)
        };
    }

    public string Name { get; }

    public IReadOnlyList<(string, string)> Items { get; }
}
