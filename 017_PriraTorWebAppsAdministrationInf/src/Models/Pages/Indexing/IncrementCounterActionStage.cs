/*
 * Stage settings naming a counter; the same field appears on IncrementCounterPreProcessorStage.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Stages
{
    public class IncrementCounterActionStage : CustomActionStage
    {
        /// <summary>
        /// ID Counter Name
        /// </summary>
        public string IdCounterName { get; set; }

    }
}
