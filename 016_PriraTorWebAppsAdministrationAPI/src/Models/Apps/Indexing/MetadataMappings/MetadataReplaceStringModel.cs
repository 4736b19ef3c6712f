/*
 * Literal text replacement transform; the search and replacement strings are both nullable and
 * optional.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.MetadataMappings;

public class MetadataReplaceStringModel : MetadataMapBaseModel
{
    public const string TypeId = "ReplaceString";
    public string? SearchText { get; set; }
    public string? ReplaceText { get; set; }
}
