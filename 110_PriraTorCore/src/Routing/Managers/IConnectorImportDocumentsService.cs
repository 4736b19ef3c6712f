/*
 * Internal contract that imports documents for an import connector profile, given a base import
 * folder and a cancellation token, and returns an ImportedDocumentsResult.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Configuration.Models;
using PriraTor.Connectors.Sdk.Client.Actions.Import;

namespace PriraTor.Core.Routing.Managers
{
    internal interface IConnectorImportDocumentsService
    {
         Task<ImportedDocumentsResult> ImportDocuments(ImportConnectorProfile import_profile, string base_import_folder, CancellationToken cancellation_token);
    }
}
