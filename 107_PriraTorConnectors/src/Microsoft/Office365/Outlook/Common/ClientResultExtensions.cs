/*
 * Extension methods that translate a client call's ResultStatus into the connector SDK's result
 * types. ToActionResult and ToActionProviderResult each map the four known statuses one-to-one by
 * name, and any other status value throws ArgumentException. ToImportedDocumentsResult builds on
 * ToActionProviderResult and also carries the client's error message for every non-successful
 * status.
 */
using PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions.Import;
using System;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.Common
{
    public static class ClientResultExtensions
    {
        /// <summary>
        /// Successful maps to Ok, Cancelled to Cancel, Error to Error and ConnectionError to
        /// ConnectionError; an unlisted enum value throws instead of defaulting.
        /// </summary>
        public static ActionResult ToActionResult(this IClientResult client_result)
        {
            if(client_result.Status == ResultStatus.Successful)
                return ActionResult.Ok;
            else if(client_result.Status == ResultStatus.Cancelled)
                return ActionResult.Cancel;
            else if(client_result.Status == ResultStatus.Error)
                return ActionResult.Error;
            else if(client_result.Status == ResultStatus.ConnectionError)
                return ActionResult.ConnectionError;
            else
                throw new ArgumentException("Invalid Result Status");

        }

        /// <summary>
        /// Same four-way mapping as ToActionResult, but it targets ActionProviderResult, which
        /// ToImportedDocumentsResult relies on.
        /// </summary>
        public static ActionProviderResult ToActionProviderResult(this IClientResult client_result) {
            if(client_result.Status == ResultStatus.Successful)
                return ActionProviderResult.Ok;
            else if(client_result.Status == ResultStatus.Cancelled)
                return ActionProviderResult.Cancel;
            else if(client_result.Status == ResultStatus.Error)
                return ActionProviderResult.Error;
            else if(client_result.Status == ResultStatus.ConnectionError)
                return ActionProviderResult.ConnectionError;
            else
                throw new ArgumentException("Invalid Result Status");
        }

        /// <summary>
        /// For example, a result with status Error and message "timeout" yields Result =
        /// ActionProviderResult.Error and ErrorMessage = "timeout". A successful result leaves
        /// ErrorMessage unset, even if the client result has one.
        /// </summary>
        public static ImportedDocumentsResult ToImportedDocumentsResult(this IClientResult client_result) {
            switch(client_result.Status) {
                case ResultStatus.Successful:
                    return new ImportedDocumentsResult {Result = client_result.ToActionProviderResult()};
                case ResultStatus.Cancelled:
                case ResultStatus.Error:
                case ResultStatus.ConnectionError:
                    return new ImportedDocumentsResult {
                        Result = client_result.ToActionProviderResult(),
                        ErrorMessage = client_result.ErrorMessage
                    };
                // This case is reached only by a status outside the four listed, matching the
                // throw in ToActionProviderResult.
                default:
                    throw new ArgumentException("Invalid Result Status");
            }
        }
    } 
}
