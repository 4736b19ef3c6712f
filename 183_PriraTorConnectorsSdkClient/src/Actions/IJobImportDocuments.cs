using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Client.Actions.Import;
using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.Connectors.Sdk.Client.Actions
{
    /// <summary>
    /// Provides a standardised interface for importing documents from a Job folder.
    /// </summary>
    public interface IJobImportDocuments : IActionProvider
    {
        /// <summary>
        /// Cancellation is optional here because the token defaults to none.
        /// </summary>
        Task<ImportedDocumentsResult> ImportDocumentsAsync( IContext context, ISettings connection_settings, ISettings import_documents_settings, IEnumerable<string> files_to_import, IEnumerable<string> files_to_delete, string target_folder, CancellationToken cancellation_token = default );
    }
}
