/*
 * Processor settings for a PriraTor server instance and an optional route, given by nullable id
 * and by name. InstanceId is non-nullable, so it is Guid.Empty when unset.
 */
using System;
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages
{
    public class PriraTorServerPreProcessingStage : StageProcessor
    {
        public Guid InstanceId { get; set; }
        public Guid? RouteId { get; set; }
        public string RouteName { get; set; }
        /// <summary>
        /// Defaults to the Single return type of PriraTorServerStage.
        /// </summary>
        public string ReturnType { get; set; } = PriraTorServerStage.ReturnTypes.Single;

    }
}
