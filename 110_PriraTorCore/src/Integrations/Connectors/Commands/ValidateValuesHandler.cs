/*
 * Validates a list of values through a connector's validation provider and packs the outcome into
 * a ValidateValuesResult. The provider call is synchronous, so ExecuteAsync wraps its result in an
 * already completed task.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;

namespace PriraTor.Core.Integrations.Connectors.Commands
{
    /// <summary>
    /// Handler to dispatch the <see cref="ValidateValuesRequest"/> to and then handle the result.
    /// </summary>
    internal class ValidateValuesHandler : IConnectorActionRequestHandler<IValidation, ValidateValuesRequest, ValidateValuesResult>
    {
        public Task<ValidateValuesResult> ExecuteAsync(ValidateValuesRequest request, ActionContext<IValidation> context, CancellationToken cancellation_token)
        {
            return Task.FromResult(ExecuteCore(request, context));
        }

        private ValidateValuesResult ExecuteCore(ValidateValuesRequest request, ActionContext<IValidation> context)
        {
            var validation_errors = new List<string>();

            // A null ValuesToValidate is passed as an empty collection; the provider appends
            // messages to validation_errors and reports overall validity through the out flag.
            var action_result = context.ActionProvider.ValidateValues(context.ConnectorContext, context.ConnectionSettings, context.ActionSettings,
                request.ValuesToValidate ?? [], validation_errors, out var all_values_valid);

            // The validity flag and error list are returned only on Success; any other action
            // result is converted and paired with a user error message built from the connector
            // context.
            if (action_result == ActionResult.Success)
            {
                return new ValidateValuesResult
                {
                    Result = ActionProviderResult.Success,
                    ValuesAreValid = all_values_valid,
                    ValidationErrors = validation_errors
                };
            }

            var error_message = "Validate values failed";
            return new ValidateValuesResult
            {
                Result = ActionResultConverter.ToActionProviderResult(action_result),
                ErrorMessage = context.ConnectorContext.GetUserErrorMessage(error_message, show_system_errors: true)
            };
        }
    }
}
