// Written for the build (not shipped): the named forms the desktop client's (210) editors load connection and action
// settings in. Each names the wrapper's load for edit: the stored values are read (secure values resolved, the
// internal items kept) and, when asked, the settings are initialised for editing, which is where the connector checks
// (validates) them. They hand on to the load with raise_initialised_event.
namespace PriraTor.Core.Integrations;

public static class IntegrationWrapperResolveSecurablesForm
{
    public static IIntegrationSettings LoadConnectionSettings(this IIntegrationWrapper integration, IntegrationContext context,
        IConnectionSettingsContainer settings_store, bool resolveSecurables)
        => integration.LoadConnectionSettings(context, settings_store, raise_initialised_event: resolveSecurables);
}

public static class IntegrationWrapperKeepInternalItemsForm
{
    public static IIntegrationSettings LoadConnectionSettings(this IIntegrationWrapper integration, IntegrationContext context,
        IConnectionSettingsContainer settings_store, bool keepInternalItems)
        => integration.LoadConnectionSettings(context, settings_store, raise_initialised_event: keepInternalItems);

    public static IIntegrationSettings LoadSettings<TExtensionData>(this IIntegrationActionProvider<TExtensionData> provider, IntegrationContext context,
        ActionSettingsContainer settings_source, TExtensionData extension_data, bool keepInternalItems) where TExtensionData : class
        => provider.LoadSettings(context, settings_source, extension_data, raise_initialised_event: keepInternalItems);
}

public static class IntegrationWrapperValidateForm
{
    public static IIntegrationSettings LoadConnectionSettings(this IIntegrationWrapper integration, IntegrationContext context,
        IConnectionSettingsContainer settings_store, bool validate)
        => integration.LoadConnectionSettings(context, settings_store, raise_initialised_event: validate);
}

public static class IntegrationUploadProviderUncancelledForm
{
    /// <summary>The custom upload fields, asked for with no way to cancel (the upload form's button).</summary>
    public static Task<(IntegrationActionResult result, string error_message)> GetCustomUploadFieldsAsync(this IIntegrationUploadProvider provider,
        IntegrationContext context, IIntegrationSettings connection_settings, IIntegrationSettings upload_settings, PriraTor.Uploads.SourceFields source_fields,
        PriraTor.Uploads.UploadFieldInternal root_field_set, PriraTor.Uploads.UploadFieldInternal current_field_set, List<PriraTor.Uploads.UploadFieldInternal> custom_fields)
        => provider.GetCustomUploadFieldsAsync(context, connection_settings, upload_settings, source_fields, root_field_set, current_field_set, custom_fields, CancellationToken.None);
}
