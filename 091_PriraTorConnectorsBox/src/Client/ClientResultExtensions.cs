/*
 * Maps the Box library's ClientResult status onto the SDK's action, provider and import result
 * types. All three methods share one status-to-result mapping. Any status outside the four known
 * values, such as an out-of-range cast, throws ArgumentException rather than being treated as an
 * error.
 */
using System;
using PriraTor.Connectors.Box.Library;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Import;

namespace PriraTor.Connectors.Box.Client
{
    public static class ClientResultExtensions
    {
        /// <summary>
        /// Used where an action needs the plain SDK outcome; the client's error message is dropped
        /// here.
        /// </summary>
        public static ActionResult ToActionResult(this ClientResult client_result)
        {
            return client_result.Status switch
            {
                ResultStatus.Cancelled => ActionResult.Cancel,
                ResultStatus.Error => ActionResult.Error,
                ResultStatus.Success => ActionResult.Ok,
                ResultStatus.Unauthorised => ActionResult.Unauthorised,
                _ => throw new ArgumentException("Invalid Result Status")
            };
        }

        public static ActionProviderResult ToActionProviderResult(this ClientResult client_result)
        {
            return client_result.Status switch
            {
                ResultStatus.Cancelled => ActionProviderResult.Cancel,
                ResultStatus.Error => ActionProviderResult.Error,
                ResultStatus.Success => ActionProviderResult.Ok,
                ResultStatus.Unauthorised => ActionProviderResult.Unauthorised,
                _ => throw new ArgumentException("Invalid Result Status")
            };
        }

        /// <summary>
        /// Success gives a result without a message. The other three statuses copy ErrorMessage so
        /// the import caller can show why it failed. Both paths reuse ToActionProviderResult for
        /// the Result field, so the two mappings cannot drift apart.
        /// </summary>
        public static ImportedDocumentsResult ToImportedDocumentsResult(this ClientResult client_result)
        {
            return client_result.Status switch
            {
                ResultStatus.Success => new ImportedDocumentsResult { Result = client_result.ToActionProviderResult() },
                ResultStatus.Cancelled or ResultStatus.Error or ResultStatus.Unauthorised => new ImportedDocumentsResult { Result = client_result.ToActionProviderResult(), ErrorMessage = client_result.ErrorMessage },
                _ => throw new ArgumentException("Invalid Result Status")
            };
        }
    }
}
