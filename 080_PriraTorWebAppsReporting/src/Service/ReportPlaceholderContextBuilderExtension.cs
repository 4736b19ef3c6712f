/*
 * Wraps a report configuration in a ReportPlaceholderMember and adds it to a filter context
 * builder, so a null configuration adds nothing.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models.Reporting;
using PriraTor.WebApps.Util.Filter;

namespace PriraTor.WebApps.Reporting.Service;

public static class ReportPlaceholderContextBuilderExtension
{  
    public static FilterContextBuilder AddReportConfiguration(this FilterContextBuilder builder, ReportConfiguration reportConfiguration) 
    {
        // Returning the unchanged builder keeps call chains working when no configuration exists.
        if (reportConfiguration is null)
            return builder;

        return builder.AddMember(new ReportPlaceholderMember(reportConfiguration));
    }
}
