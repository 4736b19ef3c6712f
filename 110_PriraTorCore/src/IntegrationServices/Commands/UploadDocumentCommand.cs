/*
 * Uploads one document and its index file through the integration's first upload provider and
 * reports the resulting document references. Settings are built in layers: provider defaults, then
 * type defaults, then values copied from the input. The field tree is loaded from the provider,
 * its built-in field states are overwritten from the input, and any custom fields from the input
 * are typed against the provider's available types and appended. Every failure, exceptions
 * included, becomes a Failed output instead of being thrown, so the base class still writes an
 * output file.
 */
using PriraTor.Core.Common;
using PriraTor.Core.Integrations;
using PriraTor.IntegrationServices.Commands;
using PriraTor.IntegrationServices.Commands.Input;
using PriraTor.IntegrationServices.Commands.Output;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.IntegrationServices.Commands;

class UploadDocumentCommand : UploadCommandBase<UploadDocumentCommandInput, UploadDocumentCommandOutput>
{
    private readonly ILogger _logger;

    public UploadDocumentCommand(AppContext app_context, IntegrationManager integration_manager, ILogger logger) 
        : base(app_context, integration_manager, logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Runs synchronously and wraps its result in a completed task; the cancellation token is not
    /// used.
    /// </summary>
    protected override Task<UploadDocumentCommandOutput> OnExecuteAsync(IIntegrationWrapper integration, IntegrationContext context, UploadDocumentCommandInput input, CancellationToken cancellation_token)
    {
        try
        {
            // Only the first provider is used; First throws when there are none, and the catch
            // turns that into a Failed output.
            var upload_provider = integration.UploadProviders.First();

            // Load upload connection settings object
            var connection_settings = integration.DefaultConnectionSettings(context);
            // Defaults are applied first so the input values copied next are laid on top of them.
            Mapping.SettingMapper.ApplyDefaultValues(connection_settings);
            Mapping.SettingMapper.CopyValuesTo(input.ConnectionSettings, connection_settings);

            // Load upload settings object
            var upload_settings = upload_provider.DefaultSettings(context, true);
            Mapping.SettingMapper.ApplyDefaultValues(upload_settings);
            Mapping.SettingMapper.CopyValuesTo(input.UploadSettings, upload_settings);

            // Create tree structure in memory to hold upload fields and their options structure.
            var upload_field_set = new PriraTor.Uploads.UploadFieldInternal
            {
                FieldName = "Root",
                ObjectType = PriraTor.Configuration.Models.UploadFieldObjectTypes.Document,
                Fields = new List<PriraTor.Uploads.UploadFieldInternal>()
            };

            // Load Upload Fields
            upload_provider.LoadUploadFields(context, connection_settings, upload_settings, upload_field_set);

            // Fill in default values for types that were left as default
            Mapping.FieldMapper.ApplyDefaultValues(upload_field_set.Fields);

            // Apply supplied builtin fields
            Mapping.FieldMapper.CopyStatesTo(input.BuiltinFields, upload_field_set.Fields);

            // Add custom fields
            if (input.CustomFields?.Any() == true)
            {
                // Field types are set on the input models before they are converted, so the
                // converted fields are built from the typed models.
                Mapping.FieldMapper.ApplyFieldTypes(input.CustomFields, upload_field_set.AvailableTypes);

                var custom_upload_fields = Mapping.FieldMapper.ToFields(input.CustomFields, true);

                // Custom fields are appended after the built-in ones, so the provider receives a
                // single list holding both.
                upload_field_set.Fields.AddRange(custom_upload_fields);
            }

            // Progress goes to a null item with a range of 0 to 100, disposed when the method
            // exits.
            using var uploadItemProgress = new Abstractions.Progress.NullItemProgressFactory(_logger).CreateItemProgress(
                    title: null,
                    status_message: null,
                    status_max: 100,
                    status_value: 0);

            var replacer = Uploads.Placeholders.UploadPlaceholderReplacerFactory.Create(Settings.SettingsUtil.CurrentUpload(context.AppContext), context.AppContext, _logger, record: null);

            if (upload_provider.UploadDocumentForIntegrationServices(context, connection_settings, upload_settings, upload_field_set, input.DocumentPath, input.IndexPath, uploadItemProgress, replacer, out var documentReferences, out var errorMessage))
            {
                // Null references become an empty sequence, so a success output always carries a
                // sequence.
                var documentReferencesToReturn = documentReferences?.Select(MapDocumentReference) ?? Enumerable.Empty<PriraTor.IntegrationServices.Contracts.V1.Models.DocumentReference>();

                return Task.FromResult(UploadDocumentCommandOutput.Succeeded(documentReferencesToReturn));
            }

            // errorMessage is the value the provider returned through its out parameter.
            return Task.FromResult(UploadDocumentCommandOutput.Failed(errorMessage));

        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);

            // Uses the exception's own Message, not that of its base exception.
            return Task.FromResult(UploadDocumentCommandOutput.Failed(ex.Message));
        }
    }

    /// <summary>
    /// Copies Name and InternalValue into the transport model's Name and Value.
    /// </summary>
    private static PriraTor.IntegrationServices.Contracts.V1.Models.DocumentReference MapDocumentReference(Abstractions.Integrations.IntegrationDocumentReference document_reference)
    {
        return new PriraTor.IntegrationServices.Contracts.V1.Models.DocumentReference
        {
            Name = document_reference.Name,
            Value = document_reference.InternalValue
        };
    }
}
