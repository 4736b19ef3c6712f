/*
 * Converts a ClientResult's Status into the SDK's three result shapes, with one switch per target
 * type. ToImportedDocumentsResult builds its Result from ToActionProviderResult and adds the
 * client's ErrorMessage for every status except Success. A Status outside Cancelled, Error,
 * Success and Unauthorised throws ArgumentException, so a new ResultStatus member needs an arm in
 * all three switches.
 */
using PriraTor.Connectors.Microsoft.OneDrive.Library;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions.Import;
using System;

namespace PriraTor.Connectors.Microsoft.OneDrive.Client
{
    public static class ClientResultExtensions
    {
        public static ActionResult ToActionResult(this ClientResult client_result)
        {
            return client_result.Status switch
            {
                ResultStatus.Cancelled => ActionResult.Cancel,
                ResultStatus.Error => ActionResult.Error,
                ResultStatus.Success => ActionResult.Ok,
                ResultStatus.Unauthorised => ActionResult.Unauthorized,
                _ => throw new ArgumentException("Invalid Result Status")
            };
        }

        /// <summary>
        /// Error maps to Failed here, while ToActionResult maps it to ActionResult.Error.
        /// </summary>
        public static ActionProviderResult ToActionProviderResult(this ClientResult client_result)
        {
            return client_result.Status switch
            {
                ResultStatus.Cancelled => ActionProviderResult.Cancelled,
                ResultStatus.Error => ActionProviderResult.Failed,
                ResultStatus.Success => ActionProviderResult.Ok,
                ResultStatus.Unauthorised => ActionProviderResult.Unauthorised,
                _ => throw new ArgumentException("Invalid Result Status")
            };
        }

        public static ImportedDocumentsResult ToImportedDocumentsResult(this ClientResult client_result)
        {
            // Success leaves ErrorMessage at its default, and the other three known statuses copy
            // it from the client result.
            return client_result.Status switch
            {
                ResultStatus.Success => new ImportedDocumentsResult { Result = client_result.ToActionProviderResult() },
                ResultStatus.Error or ResultStatus.Cancelled or ResultStatus.Unauthorised => new ImportedDocumentsResult { Result = client_result.ToActionProviderResult(), ErrorMessage = client_result.ErrorMessage },
                _ => throw new ArgumentException("Invalid Result Status")
            };
        }
    }
}
