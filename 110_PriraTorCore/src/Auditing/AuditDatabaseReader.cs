/*
 * Turns an AuditReportOptions object into SQL text, runs it through an IAuditDatabaseProvider and
 * returns the rows as a DataTable. AddCommonReportWhereConditions changes the options in place: it
 * appends module, date-range and optional job, workstation, operator and document filters, and it
 * may rewrite the select column lists. It must therefore run before the queries for those changes
 * to take effect. The summary query reads WhereConditions, while the detail query reads the Detail
 * fields. Disposing the reader clears the provider's connection pool.
 */
using System.Data;
using System.Text.RegularExpressions;
using PriraTor.Configuration.Models;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Auditing;

public class AuditDatabaseReader : IDisposable
{
    private readonly IAuditDatabaseProvider _auditDatabaseProvider;

    private readonly ILogger _logger;

    public AuditDatabaseReader(IAuditDatabaseProvider audit_database_provider, ILogger logger)
    {
        _auditDatabaseProvider = audit_database_provider;

        _logger = logger;
    }

    public bool DatabaseExists => _auditDatabaseProvider.DatabaseExists;

    public bool CanBeInitialised => _auditDatabaseProvider.CanBeInitialised;

    public string IdColumnName => _auditDatabaseProvider.IdColumnName;

    public DataTable ExecuteAuditReportSummaryQuery(AuditReportOptions report_options)
    {
        // The parts are joined with spaces; columns a and b, table T and conditions c1 and "AND
        // c2" give: select a, b from T where c1 AND c2, with Group By added when it is set.
        var script_lines = new List<string>
        {
            "select " + string.Join(", ", report_options.SelectColumns),
            "from " + report_options.FromTable,
            "where " + string.Join(" ", report_options.WhereConditions)
        };

        if (!string.IsNullOrEmpty(report_options.GroupBy))
        {
            script_lines.Add("Group By " + report_options.GroupBy);
        }

        var query = string.Join(" ", script_lines);

        return _auditDatabaseProvider.ExecuteQuery(query);
    }

    public DataTable ExecuteAuditReportDetailQuery(AuditReportOptions report_options)
    {
        var script_lines = new List<string>
        {
            "select " + string.Join(", ", report_options.DetailSelectColumns),
            "from " + report_options.DetailFromTable,
            "where " + string.Join(" ", report_options.DetailWhereConditions)
        };

        if (!string.IsNullOrEmpty(report_options.DetailOrderBy))
        {
            script_lines.Add("Order By " + report_options.DetailOrderBy);
        }

        var query = string.Join(" ", script_lines);

        return _auditDatabaseProvider.ExecuteQuery(query);
    }

    public void AddCommonReportWhereConditions(ReportConfiguration current_report, AuditReportOptions report_options, PlaceholderReplacer placeholder_replacer)
    {
        var where_conditions = report_options.WhereConditions?.ToList() ?? [];

        // This first added condition has no AND prefix while the later ones do, because all
        // conditions are joined with spaces after "where"; job reports exclude Routing rows and
        // route reports keep only those rows.
        where_conditions.Add($"(Module_Type {(current_report.isForJob ? "<>" : "=")} 'Routing')");

        // True only when the provider's now-function is SYSDATE; it decides below whether
        // bracketed identifiers are rewritten.
        var is_ms_access = string.Equals(_auditDatabaseProvider.DateNowFunction(), "SYSDATE", StringComparison.InvariantCultureIgnoreCase);

        var from_date = _auditDatabaseProvider.QuoteDateValue(report_options.DateFrom.ToString("yyyy'/'MM'/'dd"));
        // The quoted '/' keeps a literal slash in any culture; the upper bound is the day after
        // DateTo, so a DateTo on the 3rd gives the 4th at midnight and rows from all of the 3rd
        // are included.
        var to_date = _auditDatabaseProvider.QuoteDateValue(report_options.DateTo.AddDays(1).ToString("yyyy'/'MM'/'dd"));

        if (!string.Equals(_auditDatabaseProvider.IdColumnName, "ID", StringComparison.OrdinalIgnoreCase))
        {
            // Only the first select column named ID, in any case, is aliased, so the detail result
            // still has an ID column when the provider's key column has another name.
            var index = Array.FindIndex(report_options.DetailSelectColumns, v => string.Equals(v, "ID", StringComparison.OrdinalIgnoreCase));
            if (index >= 0)
            {
                report_options.DetailSelectColumns[index] = _auditDatabaseProvider.IdColumnName + " AS 'ID'";
            }
        }

        if (is_ms_access)
        {
            // Square brackets become double quotes, so [Job_Type] is sent as "Job_Type".
            report_options.SelectColumns = report_options.SelectColumns.Select(column => column.Replace('[', '"').Replace(']', '"')).ToArray();
            report_options.DetailSelectColumns = report_options.DetailSelectColumns.Select(column => column.Replace('[', '"').Replace(']', '"')).ToArray();
        }
        where_conditions.Add($"AND (Date_Time between {from_date} AND {to_date})");

        // "(All)", in any case, means no job filter is added.
        if (!string.IsNullOrEmpty(current_report.JobOrRouteName) && !string.Equals(current_report.JobOrRouteName, "(All)", StringComparison.CurrentCultureIgnoreCase))
        {
            // The name is expanded for placeholders and its single quotes are escaped before it
            // goes inside the quoted IN list.
            where_conditions.Add($"AND (Job_Type in ('{PlaceholderEscapes.SingleQuotes(new ReplaceResult { Value = placeholder_replacer.Replace(current_report.JobOrRouteName) })}'))");
        }

        if (!string.IsNullOrEmpty(current_report.WorkstationName))
        {
            where_conditions.Add($"AND (Workstation_Name in ('{PlaceholderEscapes.SingleQuotes(new ReplaceResult { Value = placeholder_replacer.Replace(current_report.WorkstationName) })}'))");
        }

        if (!string.IsNullOrEmpty(current_report.OperatorName))
        {
            where_conditions.Add($"AND (Operator_Name in ('{PlaceholderEscapes.SingleQuotes(new ReplaceResult { Value = placeholder_replacer.Replace(current_report.OperatorName) })}'))");
        }

        if (!string.IsNullOrEmpty(current_report.DocumentName))
        {
            var document_name = PlaceholderEscapes.SingleQuotes(new ReplaceResult { Value = placeholder_replacer.Replace(current_report.DocumentName) });

            if (document_name.Contains('*'))
            {
                // A '*' wildcard becomes SQL '%', so scan* becomes scan% and the comparison
                // switches to LIKE; names with neither character are compared with =.
                document_name = document_name.Replace('*', '%');
            }

            var equation = document_name.Contains('%') ? "LIKE" : "=";

            // Completed_Work stores the name in Output_Filename; the other work tables use
            // File_Name.
            var document_name_column_name = string.Equals(report_options.FromTable, "Completed_Work", StringComparison.InvariantCultureIgnoreCase)
                ? "[Output_Filename]"
                : "[File_Name]";

            if (is_ms_access)
            {
                document_name_column_name = Regex.Replace(document_name_column_name, @"[\[\]]", string.Empty);
            }

            where_conditions.Add($"AND ({document_name_column_name} {equation} '{document_name}')");
        }

        report_options.WhereConditions = where_conditions.ToArray();
    }

    public void Dispose()
    {
        _auditDatabaseProvider.ClearPool();
    }
}
