namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing
{
    /// <summary>
    /// Pairs a counter name with the metadata that receives the value. Neither string is checked
    /// here.
    /// </summary>
    public class IncrementCounterPreProcessorStage : StageProcessor
    {
        /// <summary>
        /// Target Metadata Id - Place counter value into this metadata
        /// </summary>
        public string OutputMetadataId { get; set; }

        /// <summary>
        /// ID Counter name to increment
        /// </summary>
        public string IdCounterName { get; set; }

    }
}
