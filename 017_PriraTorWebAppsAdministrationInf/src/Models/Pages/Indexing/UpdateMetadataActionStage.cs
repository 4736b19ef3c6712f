using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Stages
{
    /// <summary>
    /// Has the members of UpdateMetadataPreProcessorStage plus the UpdateMetadata flag, but the
    /// types are unrelated.
    /// </summary>
    public class UpdateMetadataActionStage : CustomActionStage
    {
        public bool UpdateMetadata { get; set; }

        public bool ClearExistingMetadata { get; set; }

        public bool CopyAttributes { get; set; }

        /// <summary>
        /// Null when missing from stored XML.
        /// </summary>
        public List<MappingValue> MappingValues { get; set; }
    }
}
