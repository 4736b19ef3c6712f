/*
 * Builds an HTML audit report from a template, like HtmlOutstandingReport, but also writes the
 * search criteria (job, workstation, operator and period) as h3 lines before the tables. The
 * criteria are always written, whatever FileFormat the report has. The template must exist, load,
 * and contain /html/body, or a failed Result names the template path. Exceptions are logged and
 * returned as a failed Result.
 */
using System;
using System.Data;
using System.IO;
using PriraTor.Configuration.Models;
using PriraTor.Data;
using PriraTor.Xml;
using FluentResults;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Auditing
{
    public class HtmlReportFromQuery
    {
        private readonly string _reportPath;
        private readonly string _templatePath;
        private readonly string _title;
        private readonly ReportConfiguration _report;
        private readonly DateTime _dateFrom;
        private readonly DateTime _dateTo;
        private readonly ILogger _logger;

        public HtmlReportFromQuery(string report_path, string template_path, string title, ReportConfiguration report, DateTime date_from, DateTime date_to, ILogger logger)
        {
            _reportPath = report_path;
            _templatePath = template_path;
            _title = title;
            _report = report;
            _dateFrom = date_from;
            _dateTo = date_to;
            _logger = logger;
        }

        public Result Generate(DataTable summary_table, DataTable? detail_table)
        {
            try
            {
                // If the template is missing, control falls through to the final Fail; load and
                // body failures return from inside.
                if (File.Exists(_templatePath))
                {
                    var xml_document = new SimpleXmlDocument(_logger);

                    if (xml_document.LoadDocumentNode(_templatePath, false, out var error_message))
                    {
                        var header_title = xml_document.SelectSingleNode("/html/head/title");
                        if (header_title is not null)
                        {
                            // A missing head title node is tolerated; only the page's tab title
                            // stays as it is in the template.
                            header_title.Value = _title;
                        }
                            
                        var body = xml_document.SelectSingleNode("/html/body");
                        if (body is not null)
                        {
                            body.AppendChildNodeWithText("h1", _title);
                            body.AppendChildNodeWithText("h3", "Generated On Workstation: " + System.Environment.MachineName);
                            body.AppendChildNodeWithText("h3", "Generated At: " + DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString());
                            body.AppendChildNodeWithText("h3", "Using Search Criteria: ");
                            // "(All)" is matched ignoring case and printed as "Job: All Jobs". A
                            // null JobOrRouteName throws and is caught below.
                            if (_report.JobOrRouteName.Equals("(All)", StringComparison.InvariantCultureIgnoreCase))
                            {
                                body.AppendChildNodeWithText("h3", "Job: All Jobs");
                            }
                            else
                            {
                                body.AppendChildNodeWithText("h3", "Job: " + _report.JobOrRouteName);
                            }

                            if (!string.IsNullOrEmpty(_report.WorkstationName))
                            {
                                body.AppendChildNodeWithText("h3", "Workstation: " + _report.WorkstationName);
                            }
                            else {
                                // An empty workstation prints "All Workstations" with no
                                // "Workstation: " prefix, unlike the CSV report; the operator line
                                // below behaves the same way.
                                body.AppendChildNodeWithText("h3", "All Workstations");
                            }

                            if (!string.IsNullOrEmpty(_report.OperatorName))
                            {
                                body.AppendChildNodeWithText("h3", "Operator: " + _report.OperatorName);
                            }
                            else
                            {
                                body.AppendChildNodeWithText("h3", "All Operators");
                            }

                            // Here the period comes after the operator line, whereas
                            // CsvReportFromQuery writes it right after the job line.
                            body.AppendChildNodeWithText("h3", $"Period: {_dateFrom:dd/MM/yyyy} to {_dateTo:dd/MM/yyyy}");
                            body.AppendChildNodeWithText("h2", "Summary");        
                            // Both tables use the same placeholder text when passed to AsXmlTable.
                            summary_table.AsXmlTable(body, true, "No activity for this period");

                            if (detail_table != null)
                            {
                                body.AppendChildNodeWithText("h2", "Detail");
                                detail_table.AsXmlTable(body, true, "No activity for this period");
                            }
                            // Saving happens only after both sections are appended, so a failure
                            // in AsXmlTable leaves the report path unwritten.
                            xml_document.Save(_reportPath, true);
                            return Result.Ok();
                        }
                        else
                        {
                            return Result.Fail("Missing Body Section in Report Template file '" + _templatePath + "'");
                        }
                    }
                    else
                    {
                        // error_message comes from LoadDocumentNode's out parameter and is
                        // included in the returned failure.
                        return Result.Fail($"Failed to load Report Template file '{_templatePath}' due to error '{error_message}'");
                    }
                }

                return Result.Fail("Missing Report Template file '" + _templatePath + "', make sure this application has been installed correctly");
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return new ExceptionalError(ex);
            }
        }
    }
}
