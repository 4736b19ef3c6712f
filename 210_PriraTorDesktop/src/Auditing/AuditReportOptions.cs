/*
 * A settings holder with no logic: a report title, a main set of table, column, condition and
 * grouping strings, a Detail set with its own ordering, and a date range.
 */
using System;

namespace PriraTor.Desktop.Auditing
{
    internal class AuditReportOptions
    {
        public string ReportTitle { get; set; }

        public string FromTable { get; set; }

        public string[] SelectColumns { get; set; }

        public string[] WhereConditions { get; set; }

        public string GroupBy { get; set; }

        public string DetailFromTable { get; set; }

        public string[] DetailSelectColumns { get; set; }

        public string[] DetailWhereConditions { get; set; }

        public string DetailOrderBy { get; set; }

        public DateTime DateFrom { get; set; }

        public DateTime DateTo { get; set; }
    }
}
