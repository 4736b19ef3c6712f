/*
 * Pre-processing settings with two mapping lists, plain and grid. Neither is initialized, so both
 * are null on a new instance.
 */
using System.Collections.Generic;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing
{
    public class MapMetadataPreProcessorStage : StageProcessor
    {
        public List<MetadataMapping> MappingValues { get; set; }

        public List<GridMetadataMapping> GridMappingValues { get; set; }
    }
}
