/*
 * Frontend result that carries a list of string values, empty by default.
 */
namespace PriraTor.WebApps.App.Indexing.API.Models;

public class AttachmentSelectionFrontendResult : FrontendResult
{
    public string[] Values { get; set; } = [];
}
