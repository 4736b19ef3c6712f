/*
 * Processor settings choosing either all fields or a listed set; Fields starts empty, not null.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages;

public class PopulateDefaultPreProcessorStage : StageProcessor
{
    public bool AllFields { get; set; }
    public List<string> Fields { get; set; } = new List<string>();

}
