/*
 * Translates a Library.ClientResult status into the SDK's result types. Each of the four known
 * statuses maps one to one, and any other status value throws ArgumentException.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions.Import;

namespace PriraTor.Connectors.Dropbox.Client
{
    public static class ClientResultExtensions
    {
        public static ActionResult ToActionResult(this Library.ClientResult client_result) => client_result.Status switch
        {
            Library.ResultStatus.Success => ActionResult.Success,
            Library.ResultStatus.Cancelled => ActionResult.Cancelled,
            Library.ResultStatus.Error => ActionResult.Error,
            Library.ResultStatus.Unauthorised => ActionResult.Unauthorised,
            _ => throw new ArgumentException("Invalid Result Status")
        };

        /// <summary>
        /// Same mapping as ToActionResult, except that Unauthorised becomes AuthenticationFailed
        /// rather than a result with the same name.
        /// </summary>
        public static ActionProviderResult ToActionProviderResult(this Library.ClientResult client_result) => client_result.Status switch
        {
            Library.ResultStatus.Success => ActionProviderResult.Success,
            Library.ResultStatus.Cancelled => ActionProviderResult.Cancelled,
            Library.ResultStatus.Error => ActionProviderResult.Error,
            Library.ResultStatus.Unauthorised => ActionProviderResult.AuthenticationFailed,
            _ => throw new ArgumentException("Invalid Result Status")
        };

        /// <summary>
        /// Success carries no error message, while Cancelled, Error and Unauthorised also copy the
        /// client's ErrorMessage. An unknown status throws here, before ToActionProviderResult is
        /// called.
        /// </summary>
        public static ImportedDocumentsResult ToImportedDocumentsResult(this Library.ClientResult client_result) => client_result.Status switch
        {
            Library.ResultStatus.Success => new ImportedDocumentsResult { Result = client_result.ToActionProviderResult() },
            Library.ResultStatus.Cancelled or Library.ResultStatus.Error or Library.ResultStatus.Unauthorised => new ImportedDocumentsResult { Result = client_result.ToActionProviderResult(), ErrorMessage = client_result.ErrorMessage },
            _ => throw new ArgumentException("Invalid Result Status")
        };

    }
}
