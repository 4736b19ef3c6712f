/*
 * One search rule: plain or regex text, the field it targets, and whether it captures multiple
 * matches.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors.IdentifyInfo;

public class IdentifyTextSearchModel
{
    public string SearchText { get; set; }
    public string TargetMetadataId { get; set; }
    public bool IsRegex { get; set; }
    public bool CaptureMultipleValues { get; set; }
}
