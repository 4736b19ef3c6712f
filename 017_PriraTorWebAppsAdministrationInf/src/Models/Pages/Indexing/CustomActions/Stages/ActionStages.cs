/*
 * Plain settings classes, one per kind of custom-action stage. Each adds its own fields to the
 * shared CustomActionStage base and carries data only, with no behaviour.
 */
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.IdentifyInfo;
using PriraTor.WebApps.Administration.Pages.Indexing.MovePages;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Stages
{
    // Stored custom-action stages that LegacyIndexingPage maps to their processing stages.

    public class RedactionActionStage : CustomActionStage
    {
        /// <summary>
        /// The source and mask types are written with full names because their redaction namespaces
        /// are not among the usings.
        /// </summary>
        public PriraTor.WebApps.Administration.Pages.Indexing.Redaction.Source.RedactionSourceConfiguration Source { get; set; }
        public PriraTor.WebApps.Administration.Pages.Indexing.Redaction.Mask.RedactionMaskConfiguration Mask { get; set; }
        public string Destination { get; set; }
    }

    public class ClassificationActionStage : CustomActionStage
    {
        public ClassificationAction Action { get; set; }
        public string Classification { get; set; }
        public string ClassificationPageId { get; set; }
        /// <summary>
        /// Both confidence values are nullable decimals, so an unset value stays distinct from
        /// zero.
        /// </summary>
        public decimal? MinimumConfidenceLevel { get; set; }
        public decimal? ConfidenceDifferenceLevel { get; set; }
    }

    public class DuplicateItemActionStage : CustomActionStage
    {
        public QueueLookup Target { get; set; }
    }

    public class MovePageActionStage : CustomActionStage
    {
        /// <summary>
        /// Starts as an empty list, so a new stage can be iterated or appended to without a null
        /// check. Headers below starts the same way.
        /// </summary>
        public List<MovePageConfiguration> Configurations { get; set; } = new List<MovePageConfiguration>();
    }

    public class IdentifyInfoActionStage : CustomActionStage
    {
        public IdentifyInfoConfiguration Configuration { get; set; }
    }

    public class ApiEndpointStage : CustomActionStage
    {
        public string EndpointUrl { get; set; }
        public string HttpMethod { get; set; }
        public List<ApiEndpointHeaderConfig> Headers { get; set; } = new List<ApiEndpointHeaderConfig>();
        public string Body { get; set; }
        public string BodyType { get; set; }
        public bool ParseResponseAsJson { get; set; }
    }
}
