/*
 * Exposes a report configuration's name and description as string primitives inside a filter
 * object named "report".
 */
using PriraTor.WebApps.Administration.Infrastructure.Models.Reporting;
using PriraTor.WebApps.Util.Filter.Data;

namespace PriraTor.WebApps.Reporting.Service;

public class ReportPlaceholderMember : FilterObjectData
{
    public ReportPlaceholderMember(ReportConfiguration reportConfiguration) : base("report")
    {
        // A null name or description becomes an empty string, so both entries are always added.
        Add(new FilterPrimitive<string>("name", reportConfiguration.Name ?? string.Empty));
        Add(new FilterPrimitive<string>("description", reportConfiguration.Description ?? string.Empty));
    }
}
