/*
 * Processor settings with flags for clearing existing metadata and copying attributes, plus a
 * mapping list that has no initializer and may be null.
 */
using System.Collections.Generic;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages
{
    public class UpdateMetadataPreProcessorStage : StageProcessor
    {
        public bool ClearExistingMetadata { get; set; }
        public bool CopyAttributes { get; set; }
        public List<MappingValue> MappingValues { get; set; }
    }
}
