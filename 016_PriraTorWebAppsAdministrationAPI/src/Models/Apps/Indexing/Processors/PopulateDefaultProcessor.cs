/*
 * Stage settings that either cover all fields or list specific ones; Fields starts empty.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors;

public class PopulateDefaultProcessor : StageProcessor
{
    public const string ProcessorId = "populateDefault";
    public override string Id => ProcessorId;

    public bool AllFields { get; set; }
    public List<string> Fields { get; set; } = new();
}
