/*
 * Defines report filter constraint types in two families: ReportDefaultConstraint with id, type
 * and value, and ItemDateConstraint with a date range and day offset. The empty subclasses add no
 * members, so they differ only by type. ActionConstraint repeats the date fields plus Value
 * without inheriting from either.
 */
using System;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Reporting
{
    public class ItemConstraint : ReportDefaultConstraint
    {

    }

    public class ItemDateConstraint
    {
        public string Id { get; set; }

        public string Type { get; set; }

        /// <summary>
        /// Dates are kept as strings; nothing here parses or checks them.
        /// </summary>
        public string FromDate { get; set; }

        public string ToDate { get; set; }

        /// <summary>
        /// An int with no range check, so negative offsets can be stored.
        /// </summary>
        public int DaysOffset { get; set; }

        public bool UseSpecificDaysOffset { get; set; }
    }

    public class ActionConstraint
    {
        public string Id { get; set; }

        public string Type { get; set; }

        /// <summary>
        /// The output action an item's last action must be (the indexing report, 016).
        /// </summary>
        public string Value { get; set; }

        public string FromDate { get; set; }

        public string ToDate { get; set; }

        public int DaysOffset { get; set; }

        public bool UseSpecificDaysOffset { get; set; }
    }

    public class MetadataConstraint : ReportDefaultConstraint
    {

    }

    public class ReportDefaultConstraint
    {
        public string Id { get; set; }

        public string Type { get; set; }

        public string Value { get; set; }
    }

    public class LastActionUserConstraint : ReportDefaultConstraint
    {

    }

    public class LastModifiedConstraint : ItemDateConstraint
    {

    }

    public class InQueueSinceConstraint : ItemDateConstraint
    {

    }
}
