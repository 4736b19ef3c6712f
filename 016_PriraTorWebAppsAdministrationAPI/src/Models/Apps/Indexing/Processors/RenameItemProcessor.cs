/*
 * Stage settings carrying the new name to give an item.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors;

public class RenameItemProcessor : StageProcessor
{
    public const string ProcessorId = "renameItem";
    public override string Id => ProcessorId;

    public string NewName { get; set; }
}
