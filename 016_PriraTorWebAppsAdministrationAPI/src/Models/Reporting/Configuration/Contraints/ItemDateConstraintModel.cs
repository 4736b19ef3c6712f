/*
 * Base for date constraints: from and to dates as unparsed strings, a day offset, and a
 * UseSpecificDaysOffset flag defaulting to false.
 */
#nullable enable
namespace PriraTor.WebApps.Administration.API.Models.Reporting.Configuration.Contraints
{
    public class ItemDateConstraintModel
    {
        public string? Id { get; set; }

        public string? Type { get; set; }

        public string? FromDate { get; set; }

        public string? ToDate { get; set; }

        public int DaysOffset { get; set; }

        public bool UseSpecificDaysOffset { get; set; } = false;
    }
}
