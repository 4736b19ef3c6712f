/*
 * Settings for a conditional stage: an array of checks, the operator joining them as a free
 * string, and whether to fail on impossible conditions.
 */
using PriraTor.WebApps.Administration.Pages.Indexing;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Stages
{
    public class ConditionActionStage : CustomActionStage
    {
        public ConditionCheck[] Conditions { get; set; }

        public string ConditionOperator { get; set; }

        public bool FailIfConditionImpossible { get; set; }
    }
}
