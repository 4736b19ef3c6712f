using PriraTor.Core.Common;
using PriraTor.Core.Integrations;
using PriraTor.IntegrationServices.Commands;
using PriraTor.IntegrationServices.Commands.Input;
using PriraTor.IntegrationServices.Commands.Output;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.IntegrationServices.Commands;

/// <summary>
/// Command that reports the connector's upload settings, builtin fields, field types and custom
/// fields for the given inputs, without uploading anything.
/// </summary>
class UpdatePropertiesCommand : UploadCommandBase<UpdatePropertiesCommandInput, UpdatePropertiesCommandOutput>
{
    private readonly ILogger _logger;

    public UpdatePropertiesCommand(AppContext app_context, IntegrationManager integration_manager, ILogger logger)
        : base(app_context, integration_manager, logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Asks the upload provider for extra custom fields. Every failure, thrown or reported, comes
    /// back as a non-success result with a message, so the caller can turn it into a failed output
    /// without a try block of its own.
    /// </summary>
    private async Task<(IntegrationActionResult result, IReadOnlyList<PriraTor.IntegrationServices.Contracts.V1.Models.UploadField>? customFields, string? errorMessage)> GetCustomUploadFields(
        IIntegrationUploadProvider default_upload_provider, 
        IntegrationContext context,
        IIntegrationSettings connection_settings,
        IIntegrationSettings upload_settings,
        PriraTor.Uploads.UploadFieldInternal root_field_set,
        CancellationToken cancellation_token)
    {
        try
        {
            var custom_fields = new List<PriraTor.Uploads.UploadFieldInternal>();
            // Offers the provider a generated set of default source field names, numbers 0 to 99,
            // with no second argument.
            var source_fields = new PriraTor.Uploads.SourceFields(PriraTor.Uploads.DefaultUploadSourceFieldNames.Generate(0, 99).ToArray(), null);
            // The root field set is passed both as the builtin root and as the custom root, so
            // custom fields may hang off the same tree.
            var root_custom_field_set = root_field_set;
            var (actionResult, errorMessage) = await default_upload_provider.GetCustomUploadFieldsAsync(context, connection_settings, upload_settings, source_fields, root_field_set, root_custom_field_set, custom_fields, cancellation_token);

            if (actionResult == IntegrationActionResult.Success)
            {
                // if there was a custom fields set,
                // fill in default values for types that were left as default
                Mapping.FieldMapper.ApplyDefaultValues(custom_fields);

                // Convert custom fields to transport model and return
                return (
                    actionResult,
                    Mapping.FieldMapper.ToFieldModels(custom_fields).ToArray(),
                    null);
            }

            // On any non-success result no fields are returned, only the provider's message, which
            // may be null.
            return (actionResult, null, errorMessage);
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return (IntegrationActionResult.Error, null, ex.Message);
        }
    }

    /// <summary>
    /// The order matters: defaults are applied before the input values are copied, so supplied
    /// values win and unsupplied ones keep their defaults. Any exception becomes a failed output
    /// carrying the innermost exception's message.
    /// </summary>
    protected override async Task<UpdatePropertiesCommandOutput> OnExecuteAsync(IIntegrationWrapper integration, IntegrationContext context, UpdatePropertiesCommandInput input, CancellationToken cancellation_token)
    {
        try
        {
            // Only the first upload provider is used; with no providers First throws and the
            // command fails.
            var upload_provider = integration.UploadProviders.First();

            // Load upload connection settings object
            var connection_settings = integration.DefaultConnectionSettings(context);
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
         
            // If there was a field set,
            // fill in default values for types that were left as default
            Mapping.FieldMapper.ApplyDefaultValues(upload_field_set.Fields);

            // Apply supplied builtin fields
            Mapping.FieldMapper.CopyStatesTo(input.BuiltinFields, upload_field_set.Fields);

            // Convert custom fields to transport model (Default is no custom fields - return input custom fields as output custom fields)
            var custom_fields = input.CustomFields?.ToList();
            // When not requested, the input custom fields are returned as they came, which may be
            // null.
            if(input.GetCustomUploadFields)
            {
                var custom_upload_fields_output = await GetCustomUploadFields(
                    upload_provider, 
                    context,
                    connection_settings, 
                    upload_settings, 
                    upload_field_set,
                    cancellation_token);

                if (custom_upload_fields_output.result != IntegrationActionResult.Success)
                {
                    // A null provider message becomes an empty string in the failed output.
                    return UpdatePropertiesCommandOutput.Failed(custom_upload_fields_output.errorMessage ?? string.Empty);
                }

                if(custom_upload_fields_output. customFields?.Any() == true)
                {
                    // The input may have had no custom fields, so start an empty list before
                    // merging.
                    custom_fields = (custom_fields ?? []);

                    // Add only fields that don't already exist on the custom_fields list
                    // This prevents duplicates or overwriting existing fields from the API request
                    foreach (var custom_field in custom_upload_fields_output.customFields)
                    {
                        // Names are compared case-insensitively under the current culture, so
                        // "Title" and "TITLE" count as one field and the entry from the request is
                        // kept.
                        if (!custom_fields.Any(field => string.Equals(field.FieldName, custom_field.FieldName, StringComparison.CurrentCultureIgnoreCase)))
                        {
                            custom_fields.Add(custom_field);
                        }
                    }
                }
            }

            // This client never seems to send values for the ObjectType.
            // (ObjectType is the ID for the selected field type)

            // When importing templates, the master will requests the client to get the dropdown data for the templates
            // by calling the GetFields method of the API. The get fields method only returns the names of the fields as
            // string, not the upload field object with the options (ObjectType ids) for each field type.

            // This call sets the ObjectType for any custom fields, based on the list of available types provided by the plugin.
            // If the type is not found, the custom field is set to default (single line).

            // If the types are left unset, it can cause issues getting and setting the type in the client
            // (Such as null reference exceptions, or causing the field type to revert to single line every time)
            Mapping.FieldMapper.ApplyFieldTypes(custom_fields, upload_field_set.AvailableTypes);

            // Assemble settings objects into result
            return new UpdatePropertiesCommandOutput
            {
                Success = true,
                UploadSettings = Mapping.SettingMapper.ToSettingModels(upload_settings),
                BuiltinFields = Mapping.FieldMapper.ToFieldModels(upload_field_set.Fields),
                CustomFields = custom_fields,
                FieldTypes = upload_field_set.AvailableTypes,
                AllowUserToAddFields = upload_field_set.AllowArbitraryFieldNameEntry
            };
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);

            return UpdatePropertiesCommandOutput.Failed(ex.GetBaseException().Message);
        }
    }
}
