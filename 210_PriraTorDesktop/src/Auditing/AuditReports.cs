/*
 * Builds audit reports from the audit database and delivers them by opening or e-mailing the file.
 * RunReport puts the date range into an AuditReportOptions and builds a placeholder replacer for
 * the job or route. One of the Run*Report methods then sets the title, columns, source table and
 * filters on those options. GenerateReport runs the summary query, plus a detail query when detail
 * columns are set, and ProduceReport writes an HTML or CSV file. DistributeReport then e-mails or
 * opens that file. The outstanding-work report uses OutstandingWorkReport and skips the database
 * query.
 */
namespace PriraTor.Desktop.Auditing
{
    using Core.Auditing;
    using Core.Common;
    using Core.Routing;
    using Core.Settings;
    using Desktop.Common;
    using Desktop.Jobs;
    using Desktop.Logging;
    using PriraTor.Configuration.Models;
    using PriraTor.IO;
    using FluentResults;
    using IO;
    using Microsoft.Extensions.Logging;
    using System;
    using System.Data;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using AppContext = PriraTor.Core.Common.AppContext;
    using PriraTor.Core.Auditing;

    internal class AuditReports
    {
        private readonly AppContext _appContext;

        /// <summary>
        /// Source of the summary and detail query results and of the shared where conditions; this
        /// class never disposes it.
        /// </summary>
        private readonly AuditDatabaseReader _auditDatabase;

        private readonly ILogger _logger;

        public AuditReports(AppContext app_context, AuditDatabaseReader audit_database, ILogger logger)
        {
            _appContext = app_context;
            _auditDatabase = audit_database;
            _logger = logger;
        }

        /// <summary>
        /// Returns the written file's path on success, so GenerateReport can pass it to
        /// DistributeReport; any exception is logged and returned as a failed result rather than
        /// thrown.
        /// </summary>
        public Result<string> GenerateAuditReport(AuditReportOptions report_options, ReportConfiguration current_report)
        {
            try
            {
                string report_path;
                // The summary table is disposed only after ProduceReport returns, because the
                // writer reads it while building the file.
                using (DataTable summary_table = _auditDatabase.ExecuteAuditReportSummaryQuery(report_options))
                {
                    report_path = GenerateReportPath(current_report);
                    // A detail query runs only when detail columns are non-null and non-empty,
                    // which only RunCompletedReport sets; otherwise the writer gets a null detail
                    // table.
                    if (report_options.DetailSelectColumns?.Any() is true)
                    {
                        using (DataTable detail_table = _auditDatabase.ExecuteAuditReportDetailQuery(report_options))
                        {
                            // Bind keeps a failed write as the result and only turns a successful
                            // write into the report path.
                            return ProduceReport(report_path, summary_table, detail_table, report_options.ReportTitle, current_report, report_options.DateFrom, report_options.DateTo).Bind(() => Result.Ok(report_path));
                        }
                    }

                    return ProduceReport(report_path, summary_table, null, report_options.ReportTitle, current_report, report_options.DateFrom, report_options.DateTo).Bind(() => Result.Ok(report_path));
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return new ExceptionalError(ex);
            }
        }

        /// <summary>
        /// Picks where the report file goes from the output target; the timestamp format starts
        /// with an underscore, giving for example report_WS01_&lt;yyyyMMdd&gt;_&lt;HHmmss&gt;.html
        /// for a machine named WS01 with HTML output.
        /// </summary>
        private string GenerateReportPath(ReportConfiguration report)
        {
            switch (report.OutputTarget)
            {
                case ReportOutputTargets.File when !string.IsNullOrEmpty(report.OutputFolder):
                    return Path.Combine(report.OutputFolder!, $"report_{Environment.MachineName}{DateTime.Now:_yyyyMMdd_HHmmss}{GetReportExtension(report)}");
                // With no output folder configured, file output falls back to the Reports
                // subfolder of the common data folder.
                case ReportOutputTargets.File when string.IsNullOrEmpty(report.OutputFolder):
                    return Path.Combine(PathUtil.Combine(_appContext.CommonDataFolder, "Reports"), $"report_{Environment.MachineName}{DateTime.Now:_yyyyMMdd_HHmmss}{GetReportExtension(report)}");
                // E-mailed reports go to the temp folder without the machine name, because
                // DistributeReport deletes them after sending.
                case ReportOutputTargets.Email:
                    return Path.Combine(Path.GetTempPath(), $"report_{DateTime.Now:_yyyyMMdd_HHmmss}{GetReportExtension(report)}");
                // Any other target uses the fixed name report.csv or report.html in the temp
                // folder, so each run replaces the previous file.
                default:
                    return Path.Combine(Path.GetTempPath(), "report" + GetReportExtension(report));
            }
        }

        /// <summary>
        /// Text output shares the .csv extension with Csv, and any unlisted format also falls back
        /// to .csv.
        /// </summary>
        private static string GetReportExtension(ReportConfiguration report)
        {
            switch (report.FileFormat)
            {
                case ReportFileFormats.Html:
                    return ".html";
                case ReportFileFormats.Csv:
                case ReportFileFormats.Text:
                    return ".csv";
            }

            return ".csv";
        }

        /// <summary>
        /// Chooses the writer from the file format; the HTML writer also needs the application's
        /// report template path, and both writers take the title, the date range and the optional
        /// detail table.
        /// </summary>
        private Result ProduceReport(string report_path, DataTable summary_table, DataTable detail_table, string report_title, ReportConfiguration current_report, DateTime date_from, DateTime date_to)
        {
            switch (current_report.FileFormat)
            {
                case ReportFileFormats.Html:
                    HtmlReportFromQuery htmlReportFromQuery = new HtmlReportFromQuery(report_path, ApplicationInstance.ApplicationFolders.ReportTemplatePath, report_title, current_report, date_from, date_to, _logger);
                    return htmlReportFromQuery.Generate(summary_table, detail_table);
                case ReportFileFormats.Csv:
                case ReportFileFormats.Text:
                    CsvReportFromQuery csvReportFromQuery = new CsvReportFromQuery(report_path, report_title, current_report, date_from, date_to, _logger);
                    return csvReportFromQuery.Generate(summary_table, detail_table);
            }
            // Formats other than Html, Csv and Text throw; GenerateAuditReport catches this and
            // returns it as a failed result.
            throw new InvalidOperationException($"Invalid file format {current_report.FileFormat} ({((int)current_report.FileFormat)})");
        }

        private Result GenerateReport(AuditReportOptions report_options, ReportConfiguration current_report)
        {
            try
            {
                // Distribution happens only when generation succeeded; a failed result skips
                // DistributeReport.
                return GenerateAuditReport(report_options, current_report).Bind((report_path) => DistributeReport(current_report, report_path));
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return new ExceptionalError(ex);
            }
        }

        /// <summary>
        /// Entry point for every report type; only the completed-work report uses detail_columns.
        /// </summary>
        public Result RunReport(ReportTypes report_type, ReportConfiguration current_report, DateTime from_date, DateTime to_date, string[] detail_columns)
        {
            AuditReportOptions auditReportOptions;
            auditReportOptions = new AuditReportOptions()
            {
                DateFrom = from_date,
                DateTo = to_date,
            };
            // Jobs fall back to the current job and routes to the current routing entry when
            // JobOrRouteName matches nothing. The replacer is built here for every type, even
            // though the outstanding-work report ignores it.
            var placeholder_replacer = current_report.isForJob
                ? JobUtil.JobPlaceholderReplacer(_appContext.AppConfig.Jobs.ItemOrNullByName(current_report.JobOrRouteName) ?? SettingsUtil.CurrentJob(_appContext), _appContext, _logger)
                : new RoutePlaceholderReplacerFactory(_appContext, _logger).Create(_appContext.AppConfig.Routes.ItemOrNullByName(current_report.JobOrRouteName) ?? _appContext.AppConfig.Routes[_appContext.AppConfig.CurrentRoutingName]);
            AuditReportOptions report_options = auditReportOptions;
            switch (report_type)
            {
                case ReportTypes.OustandingWork:
                    return RunOutstandingWorkReport(current_report);
                case ReportTypes.InProgress:
                    return RunInProgressReport(current_report, report_options, placeholder_replacer);
                case ReportTypes.Completed:
                    return RunCompletedReport(current_report, report_options, detail_columns, placeholder_replacer);
                case ReportTypes.Deleted:
                    return RunDeletedReport(current_report, report_options, placeholder_replacer);
                case ReportTypes.Routed:
                    return RunRoutedReport(current_report, report_options, placeholder_replacer);
            }

            // Unknown report types throw out of RunReport, because this method has no catch.
            throw new InvalidOperationException($"Invalid report type '{report_type}' ({((int)report_type)})");
        }

        /// <summary>
        /// Uses neither the audit query options nor the date range; OutstandingWorkReport builds
        /// the file itself, given the job or route name, the path, the format and a flag that is
        /// true for routes.
        /// </summary>
        private Result RunOutstandingWorkReport(ReportConfiguration current_report)
        {
            string report_path;
            try
            {
                report_path = GenerateReportPath(current_report);
                OutstandingWorkReport outstandingWorkReport = new OutstandingWorkReport(_appContext, _logger);
                return outstandingWorkReport.Generate(current_report.JobOrRouteName, report_path, current_report.FileFormat, !current_report.isForJob).Bind(() => DistributeReport(current_report, report_path));
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return new ExceptionalError(ex);
            }
        }

        private Result RunInProgressReport(ReportConfiguration current_report, AuditReportOptions report_options, PriraTor.Placeholders.PlaceholderReplacer placeholder_replacer)
        {
            try
            {
                report_options.ReportTitle = "PriraTor - Work In Progress Report";
                // Each entry is a SQL column expression with a bracketed alias, and the alias
                // becomes the column heading in the report.
                report_options.SelectColumns = ["Operator_Name as [Operator Name]", "Workstation_Name as [Workstation Name]", "Job_Type as [Job Type]", "File_Name as [File Name]", "File_Path as [File Path]", "File_Creation_Date_Time as [File Date Created]", "Date_Time as [Date Imported]", "Module_Type as [Module Type]"];
                report_options.FromTable = "Current_Work";
                // Adds the filter shared by the audit reports for this job or route, using the
                // placeholder replacer built in RunReport.
                _auditDatabase.AddCommonReportWhereConditions(current_report, report_options, placeholder_replacer);
                return GenerateReport(report_options, current_report);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return new ExceptionalError(ex);
            }
        }

        private Result RunCompletedReport(ReportConfiguration current_report, AuditReportOptions report_options, string[] detail_columns, PriraTor.Placeholders.PlaceholderReplacer placeholder_replacer)
        {
            try
            {
                report_options.ReportTitle = (current_report.isForJob ? "PriraTor" : "PriraTor Routing") + " - Work Completed Report";
                // The summary has one aggregate row per job type, since GroupBy below groups on
                // Job_Type.
                report_options.SelectColumns = ["Job_Type as [Job Name]", "Count(Output_Filename) as [Documents Processed]", "Sum(Number_Of_Pages) as [Pages Processed]", "Min(Date_Time) as [First Processed]", "Max(Date_Time) as [Last Processed]", "Sum(Key_Strokes) as [Total Key Strokes]", "Sum(Elapsed_Time) as [Total Time]", "Sum(Zone_Errors) as [Total Zone Errors]"];
                report_options.FromTable = "Completed_Work";
                // An empty or null array here means GenerateAuditReport skips the detail query.
                report_options.DetailSelectColumns = detail_columns;
                _auditDatabase.AddCommonReportWhereConditions(current_report, report_options, placeholder_replacer);
                report_options.GroupBy = "Job_Type";
                report_options.DetailFromTable = report_options.FromTable;
                // Copied after AddCommonReportWhereConditions, so the detail rows use the same
                // filter as the summary.
                report_options.DetailWhereConditions = report_options.WhereConditions;
                // Detail rows come out in the order of the database's id column.
                report_options.DetailOrderBy = _auditDatabase.IdColumnName;
                return GenerateReport(report_options, current_report);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return new ExceptionalError(ex);
            }
        }

        private Result RunDeletedReport(ReportConfiguration current_report, AuditReportOptions report_options, PriraTor.Placeholders.PlaceholderReplacer placeholder_replacer)
        {
            try
            {
                report_options.ReportTitle = "PriraTor - Work Deleted Report";
                report_options.SelectColumns = ["Operator_Name as [Operator Name]", "Workstation_Name as [Workstation Name]", "Job_Type as [Job Type]", "File_Name as [File Name]", "File_Path as [File Path]", "File_Creation_Date_Time as [File Date Created]", "Date_Time as [Date Deleted]", "Module_Type as [Module Type]"];
                report_options.FromTable = "Deleted_Work";
                _auditDatabase.AddCommonReportWhereConditions(current_report, report_options, placeholder_replacer);
                return GenerateReport(report_options, current_report);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return new ExceptionalError(ex);
            }
        }

        private Result RunRoutedReport(ReportConfiguration current_report, AuditReportOptions report_options, PriraTor.Placeholders.PlaceholderReplacer placeholder_replacer)
        {
            try
            {
                report_options.ReportTitle = "PriraTor - Work Routed Report";
                report_options.SelectColumns = ["Operator_Name as [Operator Name]", "Workstation_Name as [Workstation Name]", "Job_Type as [Job Type]", "File_Name as [File Name]", "File_Path as [File Path]", "File_Creation_Date_Time as [File Date Created]", "Date_Time as [Date Deleted]", "Module_Type as [Module Type]", "Routed_To_Job_Type as [Routed To Job Type]", "Routed_To_File_Path as [Routed To File Path]"];
                report_options.FromTable = "Routed_Work";
                _auditDatabase.AddCommonReportWhereConditions(current_report, report_options, placeholder_replacer);
                return GenerateReport(report_options, current_report);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return new ExceptionalError(ex);
            }
        }

        /// <summary>
        /// Always returns success once the send or shell open returns without throwing; exceptions
        /// from it are caught by GenerateReport or RunOutstandingWorkReport.
        /// </summary>
        private static Result DistributeReport(ReportConfiguration current_report, string report_path)
        {
            switch (current_report.OutputTarget)
            {
                case ReportOutputTargets.Email:
                    // Passes the file to MAPI for sending with ";" as the delimiter; the temp file
                    // is deleted right after the call returns.
                    Win32.MAPISendDocuments(IntPtr.Zero, ";", report_path, string.Empty, 0);
                    File.Delete(report_path);
                    break;
                default:
                    {
                        // UseShellExecute opens the report with the program associated with its
                        // extension. The returned process handle is disposed at once without
                        // waiting for it.
                        ProcessStartInfo psi = new ProcessStartInfo(report_path)
                        {
                            UseShellExecute = true,
                        };
                        using (Process p = Process.Start(psi))
                        {
                        }

                        break;
                    }
            }

            return Result.Ok();
        }
    }
}
