/*
 * Translates a Drive client's result status into the SDK's action result types, so Drive library
 * outcomes can be reported in the form the connector framework expects. Each extension method maps
 * the four known statuses one to one and throws ArgumentException on any other status value.
 */
using PriraTor.Connectors.Google.Drive.Library;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions.Import;

namespace PriraTor.Connectors.Google.Drive.Client
{
    public static class ClientResultExtensions
    {
        public static ActionResult ToActionResult(this ClientResult client_result)
        {
            return client_result.Status switch
            {
                ResultStatus.Cancelled => ActionResult.Cancelled,
                ResultStatus.Error => ActionResult.Error,
                ResultStatus.Success => ActionResult.Success,
                ResultStatus.Unauthorised => ActionResult.Unauthorised,
                _ => throw new ArgumentException("Invalid Result Status"),
            };
        }

        public static ActionProviderResult ToActionProviderResult(this ClientResult client_result)
        {
            return client_result.Status switch
            {
                ResultStatus.Cancelled => ActionProviderResult.Cancelled,
                ResultStatus.Error => ActionProviderResult.Error,
                ResultStatus.Success => ActionProviderResult.Success,
                ResultStatus.Unauthorised => ActionProviderResult.Unauthorised,
                _ => throw new ArgumentException("Invalid Result Status"),
            };
        }

        public static ImportedDocumentsResult ToImportedDocumentsResult(this ClientResult client_result)
        {
            // Only non-success outcomes carry the client's error message. A successful import
            // result leaves ErrorMessage unset and reuses ToActionProviderResult for the status
            // mapping.
            return client_result.Status switch
            {
                ResultStatus.Success => new ImportedDocumentsResult() { Result = client_result.ToActionProviderResult() },
                ResultStatus.Cancelled or ResultStatus.Error or ResultStatus.Unauthorised => new ImportedDocumentsResult() { Result = client_result.ToActionProviderResult(), ErrorMessage = client_result.ErrorMessage },
                _ => throw new ArgumentException("Invalid Result Status"),
            };
        }
    }
}
