/*
 * Processor settings whose only field is the NewName string.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages;

public class RenameItemPreProcessorStage : StageProcessor
{
    public string NewName { get; set; }
}
