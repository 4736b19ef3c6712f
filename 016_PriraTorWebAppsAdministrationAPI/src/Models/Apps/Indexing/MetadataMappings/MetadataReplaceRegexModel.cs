/*
 * Regex replacement transform; the pattern and the replacement are both nullable and may be
 * absent.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.MetadataMappings;

public class MetadataReplaceRegexModel : MetadataMapBaseModel
{
    public const string TypeId = "ReplaceRegex";
    public string? SearchRegex { get; set; }
    public string? ReplaceText { get; set; }
}
