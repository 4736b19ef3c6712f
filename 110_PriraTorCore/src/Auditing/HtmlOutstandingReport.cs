/*
 * Fills an HTML template, loaded as XML, with the report title, generation details, the summary
 * table and an optional detail table, then saves it to the report path. The template must exist,
 * must load, and must contain /html/body. Each of these failures returns a failed Result naming
 * the template path, while a missing /html/head/title only skips setting the page title.
 * Exceptions are logged and returned as a failed Result.
 */
using System;
using System.Data;
using System.IO;
using PriraTor.Data;
using PriraTor.Xml;
using FluentResults;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Auditing
{
    public  class HtmlOutstandingReport
    {
        private readonly string _reportPath;
        private readonly string _templatePath;
        private readonly string _reportTitle;
        private readonly ILogger _logger;

        public HtmlOutstandingReport(string report_path, string template_path, string report_title, ILogger logger)
        {
            _reportPath= report_path;
            _templatePath = template_path;
            _reportTitle = report_title;
            _logger = logger;
        }

        public Result Generate(DataTable summary_table, DataTable? detail_table)
        {
            try
            {
                // The checks are nested in order: file exists, then loads, then has a body. The
                // final Fail at the end is reached only when the file is missing.
                if (File.Exists(_templatePath))
                {
                    var xml_document = new SimpleXmlDocument(_logger);

                    if (xml_document.LoadDocumentNode(_templatePath, false, out var error_message))
                    {
                        var header_title = xml_document.SelectSingleNode("/html/head/title");
                        if (header_title is not null)
                        {
                            // Sets the head title node's Value to the report title, so the page
                            // title matches the h1 written below.
                            header_title.Value = _reportTitle;
                        }
                            
                        var body = xml_document.SelectSingleNode("/html/body");
                        if (body is not null)
                        {
                            // The h1 title, two h3 lines and the Summary h2 are appended to the
                            // body in this order, ahead of the tables.
                            body.AppendChildNodeWithText("h1", _reportTitle);
                            body.AppendChildNodeWithText("h3", "Generated On Workstation: " + System.Environment.MachineName);
                            body.AppendChildNodeWithText("h3", "Generated At: " + DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString());
                            body.AppendChildNodeWithText("h2", "Summary");        
                            // With no detail table, the output holds only the Summary section.
                            summary_table.AsXmlTable(body, true, "No reportable jobs defined");
                            if (detail_table != null)
                            {
                                body.AppendChildNodeWithText("h2", "Detail");
                                detail_table.AsXmlTable(body, true, "No outstanding work found");
                            }
                            // Save is reached only when a body node exists, so no report file is
                            // written on any failure path.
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
