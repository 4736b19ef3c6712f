/*
 * Maps the discriminator strings "verify", "queue-selection", "merge" and "comments" to their
 * frontend result classes, registering each one in the constructor.
 */
using PriraTor.WebApps.Seedwork.API.Serialisation;
using Newtonsoft.Json.Linq;
using PriraTor.WebApps.App.Indexing.API.Models.Frontends;

namespace PriraTor.WebApps.App.Indexing.API.Models {
    public class FrontendResultConverter : DiscriminatorConverter<FrontendResult> {
        public FrontendResultConverter() : base(null) {
            AddMap<VerifyFrontendResult>("verify");
            AddMap<QueueSelectionFrontendResult>("queue-selection");
            AddMap<MergeDocumentFrontendResult>("merge");
            AddMap<CommentsFrontendResult>("comments");
        }
    }
}
