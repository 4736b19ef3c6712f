using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.Indexing.Services;

using System;
using System.Linq;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing
{
    public class StageResolverHelper : IStageResolverHelper
    {
        private readonly IPageManagementService _pageManagement;

        public StageResolverHelper(IPageManagementService pageManagement)
        {
            _pageManagement = pageManagement;
        }

        public Guid? GetNextStage(PreProcessorStageContext stage, bool skipConditional = false)
        {
            var stageId = stage.Stage.Id;
            return GetNextStage(stageId, skipConditional);

        }

        /// <summary>
        /// Returns the id of the enabled stage after the given one on the page that owns it, or
        /// null when it is the last. Disabled stages are skipped when counting positions.
        /// </summary>
        public  Guid? GetNextStage(Guid stageId, bool skipConditional = false)
        {
            var allStages = _pageManagement.GetPages().OfType<Administration.Pages.Indexing.IIndexingPage>()
                .FirstOrDefault(p => p.PreProcessors.Any(pp => pp.Id == stageId))
                .PreProcessors.Where(p => p.Enabled).ToList();

            var idx = allStages.FindIndex(processorStage => processorStage.Id == stageId);
            // When skipping a condition, the search jumps past its matching ConditionEndStage. For
            // example, with stages [Cond, A, End, B], the result is B.
            if (skipConditional && allStages.ElementAt(idx) != null && allStages.ElementAt(idx) is ConditionStage)
            {
                var index = allStages.FindIndex(y => y is ConditionEndStage a && a.ConditionStageId == stageId);
                // Returns null when the end marker is the last enabled stage.
                return allStages.Count > index + 1 ? allStages[index + 1].Id : null as Guid?;
            }


            // If the stage itself is disabled, idx is -1 and this returns the first enabled stage.
            return allStages.Count > idx + 1 ? allStages[idx + 1].Id : null as Guid?;

        }
    }
}
