namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing
{
    /// <summary>
    /// Has no options besides the target metadata Id.
    /// </summary>
    public class PageCountPreProcessorStage : StageProcessor
    {
        /// <summary>
        /// Target Metadata Id - Place page count value into this metadata
        /// </summary>
        public string OutputMetadataId { get; set; }

    }
}
