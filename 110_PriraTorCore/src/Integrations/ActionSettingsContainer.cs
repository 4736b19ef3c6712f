/*
 * Collects what a connector action needs (action id, key format, connector settings, plugin
 * properties) into one object, with a builder method per configuration source.
 */
using PriraTor.Collections;
using PriraTor.Configuration.Models;

namespace PriraTor.Core.Integrations;

/// <summary>
/// Immutable once built; the required init property means the action id must be set.
/// </summary>
public class ActionSettingsContainer
{
    public required string ConnectorActionId { get; init; }
    public ConnectorSettingKeyFormats ConnectorSettingKeyFormat { get; init; }
    public ConnectorSettings? ConnectorSettings { get; init; }
    public InvariantCaseInsensitiveDictionary<string>? PluginProperties { get; init; }
}

public class ActionSettingsContainerBuilder
{
    /// <summary>
    /// Every builder method except ForDataSource uses the ConnectorIdAndCategoryAndSettingId key
    /// format.
    /// </summary>
    public ActionSettingsContainer ForUpload(UploadConfiguration upload)
    {
        return new ActionSettingsContainer()
        {
            ConnectorActionId = upload.ConnectorActionId,
            ConnectorSettingKeyFormat = ConnectorSettingKeyFormats.ConnectorIdAndCategoryAndSettingId,
            ConnectorSettings = upload.ConnectorSettings,
            PluginProperties = upload.PluginSettings?.Properties
        };
    }

    public ActionSettingsContainer ForKfiBrowse(KfiFieldConfiguration kfi_field)
    {
        return new ActionSettingsContainer()
        {
            ConnectorActionId = kfi_field.ConnectorBrowseActionId,
            ConnectorSettingKeyFormat = ConnectorSettingKeyFormats.ConnectorIdAndCategoryAndSettingId,
            ConnectorSettings = kfi_field.ConnectorSettings,
            PluginProperties = kfi_field.PluginSettings?.Properties
        };
    }

    public ActionSettingsContainer ForGridOutputColumn(GridOutputColumnConfiguration output_column)
    {
        return new ActionSettingsContainer()
        {
            ConnectorActionId = output_column.ConnectorBrowseActionId,
            ConnectorSettingKeyFormat = ConnectorSettingKeyFormats.ConnectorIdAndCategoryAndSettingId,
            ConnectorSettings = output_column.ConnectorSettings,
            PluginProperties = output_column.PluginSettings?.Properties
        };
    }

    /// <summary>
    /// Shares the field's connector settings with ForKfiBrowse but takes the validation property
    /// set instead of the normal properties.
    /// </summary>
    public ActionSettingsContainer ForValidation(KfiFieldConfiguration kfi_field)
    {
        return new ActionSettingsContainer()
        {
            ConnectorActionId = kfi_field.ConnectorValidationActionId,
            ConnectorSettingKeyFormat = ConnectorSettingKeyFormats.ConnectorIdAndCategoryAndSettingId,
            ConnectorSettings = kfi_field.ConnectorSettings,
            PluginProperties = kfi_field.PluginSettings?.ValidationProperties
        };
    }

    /// <summary>
    /// Import and output profiles carry no plugin settings, so PluginProperties stays null.
    /// </summary>
    public ActionSettingsContainer ForRouteImportFolderProfile(ImportConnectorProfile import_profile)
    {
        return new ActionSettingsContainer()
        {
            ConnectorActionId = import_profile.ConnectorActionId,
            ConnectorSettingKeyFormat = ConnectorSettingKeyFormats.ConnectorIdAndCategoryAndSettingId,
            ConnectorSettings = import_profile.ConnectorSettings,
        };
    }

    public ActionSettingsContainer ForRouteOutputProfile(OutputConnectorProfileConfiguration output_profile)
    {
        return new ActionSettingsContainer()
        {
            ConnectorActionId = output_profile.ConnectorActionId,
            ConnectorSettingKeyFormat = ConnectorSettingKeyFormats.ConnectorIdAndCategoryAndSettingId,
            ConnectorSettings = output_profile.ConnectorSettings,
        };
    }
    /// <summary>
    /// No connector action is involved: the id is empty and only the job's plugin properties are
    /// carried. job.PluginSettings is dereferenced directly, so it must be set.
    /// </summary>
    public ActionSettingsContainer ForJobLegacyImport(JobConfiguration job)
    {
        return new ActionSettingsContainer()
        {
            ConnectorActionId = string.Empty,
            ConnectorSettingKeyFormat = ConnectorSettingKeyFormats.ConnectorIdAndCategoryAndSettingId,
            PluginProperties = job.PluginSettings.Properties
        };
    }

    public ActionSettingsContainer ForJobImportFileProfile(ImportConnectorProfile import_profile)
    {
        return new ActionSettingsContainer()
        {
            ConnectorActionId = import_profile.ConnectorActionId,
            ConnectorSettingKeyFormat = ConnectorSettingKeyFormats.ConnectorIdAndCategoryAndSettingId,
            ConnectorSettings = import_profile.ConnectorSettings,
        };
    }

    /// <summary>
    /// Unlike the other sources, job.PluginSettings is read without a null check and must be set.
    /// </summary>
    public ActionSettingsContainer ForJobOutput(JobConfiguration job)
    {
        return new ActionSettingsContainer()
        {
            ConnectorActionId = job.ConnectorOutputActionId,
            ConnectorSettingKeyFormat = ConnectorSettingKeyFormats.ConnectorIdAndCategoryAndSettingId,
            ConnectorSettings = job.ConnectorSettings,
            PluginProperties = job.PluginSettings.Properties
        };
    }

    /// <summary>
    /// The only builder using the SettingId key format, and it never carries plugin properties.
    /// </summary>
    public ActionSettingsContainer ForDataSource(string connector_action_id, ConnectorSettings? connector_settings)
    {
        return new ActionSettingsContainer()
        {
            ConnectorActionId = connector_action_id,
            ConnectorSettingKeyFormat = ConnectorSettingKeyFormats.SettingId,
            ConnectorSettings = connector_settings,
            PluginProperties = null
        };
    }
}
