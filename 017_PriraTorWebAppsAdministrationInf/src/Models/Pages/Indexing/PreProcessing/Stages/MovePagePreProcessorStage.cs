/*
 * Processor settings holding MovePageConfiguration entries in a list that starts empty rather than
 * null.
 */
using System.Collections.Generic;
using PriraTor.WebApps.Administration.Pages.Indexing.MovePages;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages;

public class MovePagePreProcessorStage : StageProcessor
{
    /// <summary>
    /// Configurations to apply
    /// </summary>
    public List<MovePageConfiguration> Configurations { get; set; } = new List<MovePageConfiguration>();
}
