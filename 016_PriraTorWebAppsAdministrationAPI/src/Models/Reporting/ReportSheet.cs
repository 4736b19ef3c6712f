/*
 * Groups report lines into one sheet, with optional metadata columns.
 */
namespace PriraTor.WebApps.Administration.API.Models.Reporting;

public class ReportSheet
{
    public ReportLine[] Lines { get; set; }
    
    public MetadataPair[]? MetadataColumns { get; set; }
}
