/*
 * Action-based report constraint: from and to dates held as strings, a day offset, and a flag that
 * defaults to false.
 */
namespace PriraTor.WebApps.Administration.API.Models.Reporting.Configuration.Contraints;

public class ActionConstraintModel
{
    public string? Id { get; set; }

    public string? Type { get; set; }

    public string? FromDate { get; set; }

    public string? ToDate { get; set; }

    public int DaysOffset { get; set; }

    public bool UseSpecificDaysOffset { get; set; } = false;
}
