/*
 * Translates a connector client's result status into the SDK's action, action-provider and
 * imported-documents result types. The four known statuses map one-to-one by name, and any other
 * status value throws ArgumentException. The imported-documents conversion reuses the
 * action-provider mapping, so both always agree on the status.
 */
using System;
using PriraTor.Connectors.NetDocuments.ApiClients;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions.Import;

namespace PriraTor.Connectors.NetDocuments.Client
{
    public static class ClientResultExtensions
    {
        /// <summary>
        /// A status outside the four named cases, such as an undefined enum value, reaches the
        /// discard arm and throws instead of being silently treated as a failure.
        /// </summary>
        public static ActionResult ToActionResult(this ClientResult client_result)
            => client_result.Status switch
            {
                ResultStatus.Success => ActionResult.Success,
                ResultStatus.Failed => ActionResult.Failed,
                ResultStatus.InvalidConfiguration => ActionResult.InvalidConfiguration,
                ResultStatus.TimedOut => ActionResult.TimedOut,
                _ => throw new ArgumentException("Invalid Result Status")
            };

        public static ActionProviderResult ToActionProviderResult(this ClientResult client_result)
            => client_result.Status switch
            {
                ResultStatus.Success => ActionProviderResult.Success,
                ResultStatus.Failed => ActionProviderResult.Failed,
                ResultStatus.InvalidConfiguration => ActionProviderResult.InvalidConfiguration,
                ResultStatus.TimedOut => ActionProviderResult.TimedOut,
                _ => throw new ArgumentException("Invalid Result Status")
            };

        /// <summary>
        /// Only the three non-success statuses copy the client's ErrorMessage; a successful result
        /// leaves ErrorMessage unset. For example, TimedOut yields Result TimedOut plus the
        /// client's message, while Success yields Result Success alone.
        /// </summary>
        public static ImportedDocumentsResult ToImportedDocumentsResult(this ClientResult client_result)
            => client_result.Status switch
            {
                ResultStatus.Success => new ImportedDocumentsResult { Result = client_result.ToActionProviderResult() },
                ResultStatus.Failed or ResultStatus.InvalidConfiguration or ResultStatus.TimedOut => new ImportedDocumentsResult
                {
                    Result = client_result.ToActionProviderResult(),
                    ErrorMessage = client_result.ErrorMessage
                },
                _ => throw new ArgumentException("Invalid Result Status")
            };
    }
}
