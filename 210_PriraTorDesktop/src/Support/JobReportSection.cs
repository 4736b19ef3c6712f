/*
 * Report section for one job, titled "Job - " plus the job name, with integration type, KFI and
 * upload rows in that order.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Support;

namespace PriraTor.Desktop.Support;

internal class JobReportSection : IBundleReportSection
{
    public JobReportSection(
            JobConfiguration job,
            string kfi_name,
            string upload_name)
    {
        Name = "Job - " + job.Name;
        // A null integration type becomes an empty string, so that row's value is never null.
        Items = new[]
        {
            ("Integration Type", job.IntegrationType ?? String.Empty),
            ("KFI", kfi_name),
            ("Upload", upload_name)
        };
    }

    public string Name { get; }
    public IReadOnlyList<(string key, string val)> Items { get; }
}
