/*
 * Carries the identifiers and configuration a single stage execution needs: job, item, file, stage
 * and indexing page. StageId is not set by the constructor, so it stays Guid.Empty until assigned.
 * JobId can also be reassigned later.
 */
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using System;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing
{
    public class PreProcessorStageContext
    {
        public Guid ItemId { get; }
        public IPreProcessorStage Stage { get; }
        public Guid FileId { get; }
        public Guid StageId { get; set; }
        public Guid JobId { get; set; }
        public IIndexingPage Page { get; }

        public PreProcessorStageContext(Guid jobId, Guid itemId, IPreProcessorStage stage, Guid fileId, IIndexingPage page)
        {
            JobId = jobId;
            ItemId = itemId;
            Stage = stage;
            FileId = fileId;
            Page = page;
        }
    }

}
