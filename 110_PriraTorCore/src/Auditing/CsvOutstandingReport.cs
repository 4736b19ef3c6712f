/*
 * Writes a summary table and an optional detail table to a text file, one string per line, using
 * the AsText extension. With titles on, a header block with the title, workstation and local
 * generation time comes first, and section labels and placeholder texts go with the tables. With
 * titles off, only the table text is written and the summary placeholder is empty. The file is
 * overwritten in full, and any exception is logged and returned as a failed Result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using PriraTor.Data;
using FluentResults;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Auditing
{
    public class CsvOutstandingReport
    {
        private readonly string _reportPath;
        private readonly bool _includeTitles;
        private readonly string _title;
        private readonly ILogger _logger;

        public CsvOutstandingReport(string report_path, bool include_titles, string title, ILogger logger)
        {
            _reportPath = report_path;
            _includeTitles = include_titles;
            _title = title;
            _logger = logger;
        }

        public Result Generate(DataTable summary_table, DataTable? detail_table)
        {
            try
            {
                var lines = new List<string>();

                if (_includeTitles)
                {
                    lines.Add(_title);
                    lines.Add("Generated On Workstation: " + System.Environment.MachineName );
                    lines.Add("Generated At: " + DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString());
                    lines.Add(string.Empty); // blank separator
                    lines.Add("Summary");
                }

                var default_text = _includeTitles ? "No reportable jobs defined" : string.Empty;
                lines.AddRange(summary_table.AsText(_includeTitles, default_text));

                // A blank separator line goes before the detail section even when titles are off.
                if (detail_table != null)
                {
                    lines.Add(string.Empty);
                    if (_includeTitles)
                    {
                        lines.Add("Details");
                    }

                    // Unlike the summary placeholder, this one is passed whether or not titles are
                    // on.
                    lines.AddRange(detail_table.AsText(_includeTitles, "No outstanding work found"));
                }

                // All lines are collected first and written in one call, so a failure while
                // building leaves any existing file untouched.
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
