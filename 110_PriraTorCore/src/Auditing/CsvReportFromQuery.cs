/*
 * Writes a query-based audit report as lines of text: an optional search-criteria header, then the
 * summary table text, then the optional detail table text. The header and placeholders appear only
 * when the report's FileFormat is Csv; other formats get bare table text with an empty
 * placeholder. The header lists job, period, workstation and operator, with "All ..." wording when
 * a value is "(All)" or empty. The file is overwritten in full, and exceptions are logged and
 * returned as a failed Result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using PriraTor.Configuration.Models;
using PriraTor.Data;
using FluentResults;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Auditing
{
    public class CsvReportFromQuery
    {
        private readonly string _reportPath;
        private readonly string _title;
        private readonly ReportConfiguration _report;
        private readonly DateTime _dateFrom;
        private readonly DateTime _dateTo;
        private readonly ILogger _logger;

        public CsvReportFromQuery(string report_path, string title, ReportConfiguration report, DateTime date_from, DateTime date_to, ILogger logger)
        {
            _reportPath = report_path;
            _title = title;
            _report = report;
            _dateFrom = date_from;
            _dateTo = date_to;
            _logger = logger;
        }

        /// <summary>
        /// Generates the CSV report tailored to the provided data tables. 'detail_table' may be null if there is no drill-down detail for the report.
        /// </summary>
        /// <param name="summary_table">Data table containing the query results used for the Summary Section of the report</param>
        /// <param name="detail_table">Data table containing the query results used for the Detail Section of the report</param>
        public Result Generate(DataTable summary_table, DataTable? detail_table)
        {
            try
            {
                var lines = new List<string>();

                // This one flag controls both the criteria header and the title argument passed to
                // AsText for each table.
                var is_title_row = _report.FileFormat == ReportFileFormats.Csv;
                
                if (is_title_row)
                {
                    var criteria_headers = new List<string>()
                    {
                        _title,
                        "Generated On Workstation: " + System.Environment.MachineName,
                        "Using Search Criteria"
                    };

                    // The comparison ignores case, so "(all)" also prints "Job: All Jobs". A null
                    // JobOrRouteName throws here, and the catch turns that into a failed Result.
                    if (_report.JobOrRouteName.Equals("(All)", StringComparison.InvariantCultureIgnoreCase))
                    {
                        criteria_headers.Add("Job: All Jobs");
                    }
                    else
                    {
                        criteria_headers.Add("Job: " + _report.JobOrRouteName);
                    }
                    // The slashes are unquoted in these formats, so .NET replaces them with the
                    // current culture's date separator; with '.' as separator the output reads
                    // dd.MM.yyyy.
                    criteria_headers.Add($"Period: {_dateFrom:dd/MM/yyyy} to {_dateTo:dd/MM/yyyy}");

                    if (!string.IsNullOrEmpty(_report.WorkstationName))
                    {
                        criteria_headers.Add("Workstation: " + _report.WorkstationName);
                    }
                    else {
                        criteria_headers.Add("Workstation: All Workstations");
                    }

                    if (!string.IsNullOrEmpty(_report.OperatorName))
                    {
                        criteria_headers.Add("Operator: " + _report.OperatorName);
                    }
                    else
                    {
                        criteria_headers.Add("Operator: All Operators");
                    }

                    // A blank line, the Summary label and two more blank lines separate the
                    // criteria from the summary table.
                    criteria_headers.Add(string.Empty);
                    criteria_headers.Add("Summary");
                    criteria_headers.Add(string.Empty);
                    criteria_headers.Add(string.Empty);

                    lines.AddRange(criteria_headers);
                }

                // The same placeholder is reused for the detail table below.
                var default_text = is_title_row ? "No activity for this period" : string.Empty;
                lines.AddRange(summary_table.AsText(is_title_row, default_text));

                if (detail_table != null)
                {
                    // The Detail heading block is written only with titles; without them the
                    // detail text follows the summary text with no separator line.
                    if (is_title_row)
                    {
                        lines.Add(string.Empty);
                        lines.Add(string.Empty);
                        lines.Add("Detail");
                        lines.Add(string.Empty);
                    }
                    lines.AddRange(detail_table.AsText(is_title_row, default_text));
                }
                

                File.WriteAllLines(_reportPath, lines);
                return Result.Ok();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return new ExceptionalError(ex);
            }
        }
    }
}
