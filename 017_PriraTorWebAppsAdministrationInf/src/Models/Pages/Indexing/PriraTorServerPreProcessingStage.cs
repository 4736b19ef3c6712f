using System;
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing
{
    public class PriraTorServerPreProcessingStage : StageProcessor
    {
        /// <summary>
        /// Not nullable, unlike RouteId, so an unset instance reads as Guid.Empty.
        /// </summary>
        public Guid InstanceId { get; set; }

        /// <summary>
        /// Selected ID of the Route to use for processing OPTIONAL
        /// </summary>
        public Guid? RouteId { get; set; }

        /// <summary>
        /// Name of the Route to use when uploading the document
        /// </summary>
        public string RouteName { get; set; }

        /// <summary>
        /// INTERNAL USE ONLY - Specify the expected return type, this MUST match the API call correctly
        /// </summary>
        public string ReturnType { get; set; } = PriraTorServerStage.ReturnTypes.Single;
    }
}
