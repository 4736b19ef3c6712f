/*
 * Processor settings holding plain and grid metadata mappings; neither list has an initializer, so
 * either may be null.
 */
using System.Collections.Generic;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages
{
    public class MapMetadataPreProcessorStage : StageProcessor
    {
        public List<MetadataMapping> MappingValues { get; set; }
        public List<GridMetadataMapping> GridMappingValues { get; set; }
    }
}
