/*
 * Container for an ordered list of pre-processing stages; the list starts empty rather than null.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing
{
    public class PreProcessing
    {
        public List<PreProcessingStage> Stages { get; set; } = new();
    }
}
