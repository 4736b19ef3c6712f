/*
 * Builds the fixed Configuration section of the support report. It holds the common data directory
 * and the current job, KFI, upload and route names, all read once at construction.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Core.Support;

public class CommonConfigReportSection : IBundleReportSection
{
    public CommonConfigReportSection(ApplicationConfiguration app_config, string common_data_directory)
    {
        Name = "Configuration";
        Items = new[]
        {
            ("Common Data Directory", common_data_directory),
            ("Job", app_config.CurrentJobName),
            ("KFI", app_config.CurrentKfiName),
            ("Upload", app_config.CurrentUploadName),
            ("Route", app_config.CurrentRoutingName)
        };
    }

    public string Name { get; }

    public IReadOnlyList<(string, string)> Items { get; }
}
