using System;

namespace PriraTor.Core.Auditing
{
    /// <summary>
    /// Describes one report: a summary query built from the table, columns, conditions and
    /// grouping, and an optional drill-down detail query.
    /// </summary>
    public class AuditReportOptions
    {
        /// <summary>
        /// Init-only, so the reporting period is fixed once the options are created.
        /// </summary>
        public DateTime DateFrom { get; init; }
        public DateTime DateTo { get; init; }

        public string ReportTitle { get; set; } = string.Empty;

        public string FromTable { get; set; } = string.Empty;
        public string[] SelectColumns { get; set; } = [];
        public string[] WhereConditions { get; set; } = [];
        public string GroupBy { get; set; } = string.Empty;

        // Drill-down detail query.
        public string DetailFromTable { get; set; } = string.Empty;
        public string[] DetailSelectColumns { get; set; } = []; // required to have drill-down
        public string[] DetailWhereConditions { get; set; } = [];
        public string DetailOrderBy { get; set; } = string.Empty;

        // convenience boolean guard for report detail (must have at least basic columns for drill-down)
        public bool HasDetailQuery => DetailSelectColumns.Length > 0;
    }
}
