/*
 * Stage settings for attaching a note; Id returns ProcessorId, which must equal this class's
 * discriminator key on StageProcessor.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors;

public class AddNoteProcessor : StageProcessor
{
    public const string ProcessorId = "addNote";
    public override string Id => ProcessorId;
        
    public string Title { get; set; }
    public string Icon { get; set; }
    public string Message { get; set; }
    public bool Sticky { get; set; }
    public string Priority { get; set; }
}
