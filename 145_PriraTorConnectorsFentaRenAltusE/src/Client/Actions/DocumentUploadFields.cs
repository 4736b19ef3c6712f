/*
 * Immutable set of values describing a single upload: the upload mode plus the metadata to attach
 * to the document, such as its types, folders, people, dates, related apps, status and summary.
 * Every property uses an init accessor, so values are fixed once the record is built.
 */
using Microsoft.Extensions.Logging;

using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.FentaRen.AltusEcm.Common;
using PriraTor.Connectors.FentaRen.AltusEcm.Library.Extensions;
using PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Create;
using PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Client.Actions {
    internal record DocumentUploadFields {
        public UploadMode UploadMode { get; init; }

        public string ContentType { get; init; }
        public string DocumentType { get; init; }
        public List<string> Folders { get; init; }
        public List<string> Managers { get; init; }
        public List<string> Owners { get; init; }
        /// <summary>
        /// Nullable, so a document can carry no received date at all.
        /// </summary>
        public DateTime? ReceivedDate { get; init; }
        public IList<RelatedApp> RelatedApps { get; init; }
        public string Status { get; init; }
        public string Summary { get; init; }
    }
}
