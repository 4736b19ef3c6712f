/*
 * Builds the field set a connector needs in order to edit user-custom upload fields, hands it to
 * the action provider, and returns the custom fields left after that call. ExecuteAsync first
 * fills a root definition with the provider's builtin fields and merges the request's root fields
 * into it. When the request targets a nested field set, FindFieldSetInTree walks down to that set.
 * The custom fields of the chosen set are wrapped with its templates and passed with the set to
 * GetCustomUploadFieldsAsync. On success, the wrapper's contents after the call are converted back
 * into read-only upload fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Core.Integrations.Connectors.Upload;
using PriraTor.Uploads;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Integrations.Connectors.Commands
{
    internal class GetCustomUploadFieldsHandler
        : IConnectorActionRequestHandler<
            IAsyncUploadDocument, GetCustomUploadFieldsRequest, GetCustomUploadFieldsResult>
    {
        private readonly ILogger _logger;

        public GetCustomUploadFieldsHandler(ILogger logger)
        {
            _logger = logger;
        }

        public async Task<GetCustomUploadFieldsResult> ExecuteAsync(
            GetCustomUploadFieldsRequest request,
            ActionContext<IAsyncUploadDocument> context,
            System.Threading.CancellationToken cancellation_token)
        {
            // The definition starts empty, and the provider adds its builtin fields to it before
            // any request fields are merged.
            var root_definition = new FieldSetDefinition("Root", false);

            context.ActionProvider.GetBuiltinUploadFields(
                context.ConnectorContext,
                context.ConnectionSettings,
                context.ActionSettings,
                root_definition);

            var root_view = ConnectorsUtil.CreateFieldSetFromUploadFieldsAndDefinition(
                request.RootFieldSet.Fields, root_definition, _logger);

            // When the current set differs from the root, the view is replaced by the nested set
            // reached from the root. Otherwise the root view itself is used.
            if (request.RootFieldSet != request.CurrentFieldSet)
            {
                root_view = FindFieldSetInTree(root_view, request.RootFieldSet, request.CurrentFieldSet);
            }

            // Only ICoreFieldObject entries are considered, and after conversion only those
            // flagged as user custom are kept. The query is deferred until something enumerates
            // it.
            var custom_fields = root_view.OfType<ICoreFieldObject>()
                .Select(ConnectorsUtil.ConvertToCoreFieldDefinitionObject)
                .Where(item => item.IsUserCustom);

            var custom_fields_view = new CustomFields(
                custom_fields, root_view.Definition.Templates);

            var result = await context.ActionProvider.GetCustomUploadFieldsAsync(
                context.ConnectorContext,
                context.ConnectionSettings,
                context.ActionSettings,
                root_view,
                custom_fields_view,
                cancellation_token);

            // Only ActionResult.Success yields fields. Any other result is mapped and returned
            // with a user-facing error message and the empty default list.
            if (result == ActionResult.Success)
            {
                return new GetCustomUploadFieldsResult
                {
                    Result = ActionProviderResult.Success,
                    CustomFields = custom_fields_view.Cast<ICoreFieldDefinitionObject>()
                        .Select(field_definition => field_definition.AsReadOnly())
                        .Select(ConnectorsUtil.ConvertUploadFieldObjectToUploadField)
                        .ToArray()
                };
            }

            return new GetCustomUploadFieldsResult
            {
                Result = result.ToActionProviderResult(),
                ErrorMessage = context.ConnectorContext.GetUserErrorMessage("Get custom upload fields failed", true)
            };
        }

        /// <summary>
        /// The chain from AncestorsAndSelf is reversed, then each entry's name is looked up in the
        /// set reached by the previous entry, starting from root_view.
        /// </summary>
        private FieldSet FindFieldSetInTree(
            FieldSet root_view, UploadFieldInternal root_field_set, UploadFieldInternal target_field_set)
        {
            var fields = target_field_set.AncestorsAndSelf(root_field_set.Fields).Reverse();

            var result = root_view;

            foreach (var uploadFieldInternal in fields)
            {
                if (result.Contains(uploadFieldInternal.FieldName))
                {
                    result = (FieldSet)result.FieldSets[uploadFieldInternal.FieldName];
                }
                else
                {
                    // A missing name is only logged. The walk stays at the current level and goes
                    // on with the next name, so with a chain A, B, C where B is missing, C is
                    // looked up in A, and the method can return a set above the target.
                    _logger.LogError($"Could not find field set '{uploadFieldInternal.FieldName}'");
                }
            }

            return result;
        }
    }
}
