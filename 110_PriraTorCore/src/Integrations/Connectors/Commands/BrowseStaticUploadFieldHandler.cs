/*
 * Answers a request to browse a static upload-field value. It asks the upload provider for its
 * built-in field definitions, builds a field-set view from the request's field tree, narrows that
 * view to the field set being edited, and lets the provider replace the current value. The work
 * runs synchronously inside a completed task, so the cancellation token is never read.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Core.Integrations.Connectors.Upload;
using PriraTor.Uploads;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Integrations.Connectors.Commands;

internal class BrowseStaticUploadFieldHandler(ILogger logger)
    : IConnectorActionRequestHandler<IAsyncUploadDocument, BrowseStaticUploadFieldRequest, BrowseStaticUploadFieldResult>
{
    public Task<BrowseStaticUploadFieldResult> ExecuteAsync(BrowseStaticUploadFieldRequest request,
        ActionContext<IAsyncUploadDocument> context, CancellationToken cancellation_token)
    {
        return Task.FromResult(ExecuteCore(request, context));
    }

    private BrowseStaticUploadFieldResult ExecuteCore(BrowseStaticUploadFieldRequest request,
        ActionContext<IAsyncUploadDocument> context)
    {
        // The provider fills this empty root definition in place, and it is then combined with the
        // request's fields to form the view.
        FieldSetDefinition root_field_set_def = new("Root", false);

        context.ActionProvider.GetBuiltinUploadFields(context.ConnectorContext, context.ConnectionSettings,
            context.ActionSettings, root_field_set_def);

        FieldSet root_view = request.RootFieldSet.Fields.CreateFieldSetFromUploadFieldsAndDefinition(
            root_field_set_def, logger);

        // This is a reference comparison: when the current set is the root object itself, the
        // whole view is used; otherwise the view is walked down to the nested set.
        if (!ReferenceEquals(request.RootFieldSet, request.CurrentFieldSet))
            root_view = FindFieldSetInTree(root_view, request.RootFieldSet, request.CurrentFieldSet);

        string current_value = request.CurrentValue;

        // The value is copied to a local because it is passed by ref. On success the provider's
        // value is returned; on any other result an error message is built instead.
        ActionResult result = context.ActionProvider.BrowseStaticFieldValue(context.ConnectorContext,
            context.ConnectionSettings, context.ActionSettings, root_view, request.FieldName, ref current_value);

        if (result == ActionResult.Success)
        {
            return new BrowseStaticUploadFieldResult
            {
                Result = ActionProviderResult.Success,
                NewValue = current_value
            };
        }
        else
        {
            return new BrowseStaticUploadFieldResult
            {
                Result = result.ToActionProviderResult(),
                ErrorMessage = context.ConnectorContext.GetUserErrorMessage("Browse static field value failed")
            };
        }
    }

    private FieldSet FindFieldSetInTree(FieldSet root_view, UploadFieldInternal root_field_set,
        UploadFieldInternal target_field_set)
    {
        // The list is reversed so the walk starts at the topmost ancestor and ends at the target
        // set.
        var ancestry = target_field_set.AncestorsAndSelf(root_field_set.Fields)
            .Reverse();

        FieldSet view = root_view;

        foreach (var ancestor in ancestry)
        {
            if (view.Contains(ancestor.FieldName))
            {
                view = (FieldSet)view.FieldSets[ancestor.FieldName];
            }
            else
            {
                // A missing level is logged and skipped, so the walk continues from the last view
                // it found.
                logger.LogError("Could not find field set '" + ancestor.FieldName + "'");
            }
        }

        return view;
    }
}
