using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing
{
    public class UpdateMetadataPreProcessorStage : StageProcessor
    {
        public bool ClearExistingMetadata { get; set; }

        public bool CopyAttributes { get; set; }

        /// <summary>
        /// Has no initializer, so it is null when missing from stored XML.
        /// </summary>
        public List<MappingValue> MappingValues { get; set; }
    }
}
