/*
 * Asks a connector's action provider which kinds of browsing a KFI field supports and translates
 * the answer into the core FieldBrowseTypes flags. The provider call is synchronous, so
 * ExecuteAsync runs it inline and wraps the outcome in an already completed task. The cancellation
 * token is not used.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;

namespace PriraTor.Core.Integrations.Connectors.Commands
{
    internal class GetKfiBrowseTypeHandler
        : IConnectorActionRequestHandler<IAsyncKfiBrowse, GetKfiBrowseTypeRequest, GetKfiBrowseTypeResult>
    {
        public Task<GetKfiBrowseTypeResult> ExecuteAsync(
            GetKfiBrowseTypeRequest request,
            ActionContext<IAsyncKfiBrowse> context,
            CancellationToken cancellation_token)
        {
            // Because this method is not async, an exception from ExecuteCore is thrown directly
            // by the call rather than stored in the returned task.
            return Task.FromResult(ExecuteCore(request, context));
        }

        private GetKfiBrowseTypeResult ExecuteCore(
            GetKfiBrowseTypeRequest request,
            ActionContext<IAsyncKfiBrowse> context)
        {
            KfiFieldTypes fieldType = default;

            var result = context.ActionProvider.GetKfiFieldType(
                context.ConnectorContext,
                context.ConnectionSettings,
                context.ActionSettings,
                out fieldType);

            // fieldType is converted only on success. On failure it is ignored and an error
            // message is returned instead.
            if (result == ActionResult.Success)
            {
                return new GetKfiBrowseTypeResult
                {
                    Result = ActionProviderResult.Success,
                    FieldType = ConvertToBrowseType(fieldType)
                };
            }

            return new GetKfiBrowseTypeResult
            {
                Result = result.ToActionProviderResult(),
                ErrorMessage = context.ConnectorContext.GetUserErrorMessage("Get field browse type failed", true)
            };
        }

        /// <summary>
        /// Each accepted input maps to the output flag or flags of the same name.
        /// </summary>
        private static FieldBrowseTypes ConvertToBrowseType(KfiFieldTypes input)
        {
            FieldBrowseTypes type;
            switch (input)
            {
                case KfiFieldTypes.BrowseDialog:
                    type = FieldBrowseTypes.BrowseDialog;
                    break;
                case KfiFieldTypes.SimpleList:
                    type = FieldBrowseTypes.SimpleList;
                    break;
                // The combined value is matched as its own case, so a field supporting both modes
                // maps to both output flags.
                case KfiFieldTypes.BrowseDialog | KfiFieldTypes.SimpleList:
                    type = FieldBrowseTypes.BrowseDialog | FieldBrowseTypes.SimpleList;
                    break;
                // Any value other than the three listed cases throws, and the exception reaches
                // the caller of ExecuteAsync.
                default:
                    throw new ArgumentException();
            }

            return type;
        }
    }
}
