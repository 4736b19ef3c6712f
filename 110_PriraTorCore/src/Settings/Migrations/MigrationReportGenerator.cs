/*
 * Writes migration warnings to a timestamped UTF-8 text file in the Reports folder under the
 * common data folder and returns that file. Warnings are grouped by configuration object, and each
 * group gets a header with the object's type name, Name and Uid, then one dashed line per warning
 * and two blank lines.
 */
using PriraTor.IO;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Settings.Migrations;

public class MigrationReportGenerator
{
    private readonly ILogger _logger;
    private readonly Common.AppContext _appContext;

    public MigrationReportGenerator(ILogger logger, Common.AppContext app_context)
    {
        _logger = logger;
        _appContext = app_context;
    }

    public FileInfo GenerateReport(string name, IEnumerable<MigrationWarning> warnings)
    {
        var report_folder = PathUtil.Combine(_appContext.CommonDataFolder, "Reports");
        Directory.CreateDirectory(report_folder);
        var report_path = PathUtil.Combine(report_folder, $"{name}_{DateTime.Now:yyyyMMdd'_'HHmmss}.txt");
        
        _logger.LogInformation("Creating migration report {FilePath}", report_path);

        var file_info = new FileInfo(report_path);
        using var fs = file_info.Create();
        using var writer = new StreamWriter(fs, System.Text.Encoding.UTF8);

        writer.WriteLine("Warnings");
        writer.WriteLine("========");
        writer.WriteLine();

        // Grouping relies on the objects' equality; with no warnings, only the title lines are
        // written.
        foreach (var warning_group in warnings.GroupBy(x => x.ConfigurationObject))
        {
            var config_obj = warning_group.First().ConfigurationObject;

            writer.WriteLine($"{config_obj.GetType().Name} '{config_obj.Name}' (Uid='{config_obj.Meta.Uid}')");
            
            foreach (var warning in warning_group)
            {
                writer.WriteLine($" - {warning.WarningMessage}");
            }

            writer.WriteLine();
            writer.WriteLine();
        }

        // The writer and stream are disposed on return, so the file is complete and closed by the
        // time the caller gets it.
        return file_info;
    }
}
