/*
 * Wraps the settings of each kind of configuration object in a ConnectionSettingsContainer so
 * connectors can read them in one form. Every method builds a new container, and any id comes from
 * a new ConnectionIdBuilder. Only ForDataSource uses the SettingId key format; all others use
 * ConnectorIdAndCategoryAndSettingId. Containers for owners without an id of their own leave
 * ConnectionId null, and those for import, output and data-source settings leave PluginSettings
 * null.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Core.Integrations;

public class ConnectionSettingsContainerBuilder
{
    /// <summary>
    /// The container gets the profile's Meta.Uid as its ConnectionId, along with both the profile's
    /// connector settings and plugin settings.
    /// </summary>
    public ConnectionSettingsContainer ForConnectionProfile(ConnectionProfileConfiguration connection_profile)
    {
        return new ConnectionSettingsContainer {
            ConnectionId = new ConnectionIdBuilder().ForConnectionProfile(connection_profile) ,
            ConnectorSettingKeyFormat = ConnectorSettingKeyFormats.ConnectorIdAndCategoryAndSettingId,
            ConnectorSettings = connection_profile.ConnectorSettings,
            PluginSettings = connection_profile.PluginSettings };
    }

    public ConnectionSettingsContainer ForUpload(UploadConfiguration upload)
    {
        return new ConnectionSettingsContainer {
            ConnectionId = new ConnectionIdBuilder().ForUpload(upload),
            ConnectorSettingKeyFormat = ConnectorSettingKeyFormats.ConnectorIdAndCategoryAndSettingId,
            ConnectorSettings = upload.ConnectorSettings,
            PluginSettings = upload.PluginSettings
        };
    }

    public ConnectionSettingsContainer ForKfi(KfiConfiguration kfi)
    {
        return new ConnectionSettingsContainer {
            ConnectionId = new ConnectionIdBuilder().ForKfi(kfi),
            ConnectorSettingKeyFormat = ConnectorSettingKeyFormats.ConnectorIdAndCategoryAndSettingId,
            ConnectorSettings = kfi.ConnectorSettings,
            PluginSettings = kfi.PluginSettings
        };
    }

    /// <summary>
    /// KFI fields and grid output columns carry no id in this code, so any consumer of these
    /// containers receives a null ConnectionId.
    /// </summary>
    public ConnectionSettingsContainer ForKfiField(KfiFieldConfiguration field)
    {
        return new ConnectionSettingsContainer {
            ConnectionId = null,
            ConnectorSettingKeyFormat = ConnectorSettingKeyFormats.ConnectorIdAndCategoryAndSettingId,
            ConnectorSettings = field.ConnectorSettings,
            PluginSettings = field.PluginSettings };
    }

    public ConnectionSettingsContainer ForGridOutputColumn(GridOutputColumnConfiguration output_column)
    {
        return new ConnectionSettingsContainer {
            ConnectionId = null,
            ConnectorSettingKeyFormat = ConnectorSettingKeyFormats.ConnectorIdAndCategoryAndSettingId,
            ConnectorSettings = output_column.ConnectorSettings,
            PluginSettings = output_column.PluginSettings };
    }

    public ConnectionSettingsContainer ForJob(JobConfiguration job)
    {
        return new ConnectionSettingsContainer {
            ConnectionId = new ConnectionIdBuilder().ForJob(job),
            ConnectorSettingKeyFormat = ConnectorSettingKeyFormats.ConnectorIdAndCategoryAndSettingId,
            ConnectorSettings = job.ConnectorSettings,
            PluginSettings = job.PluginSettings
        };
    }

    /// <summary>
    /// The import and output profile forms set no PluginSettings, so that property is null in their
    /// containers.
    /// </summary>
    public ConnectionSettingsContainer ForJobImportFileProfile(ImportConnectorProfile import_profile)
    {
        return new ConnectionSettingsContainer {
            ConnectionId =  new ConnectionIdBuilder().ForImportConnectorProfile(import_profile),
            ConnectorSettingKeyFormat = ConnectorSettingKeyFormats.ConnectorIdAndCategoryAndSettingId,
            ConnectorSettings = import_profile.ConnectorSettings
        };
    }

    /// <summary>
    /// Produces exactly the same container as ForJobImportFileProfile and
    /// ForRouteImportFolderProfile for the same profile.
    /// </summary>
    public ConnectionSettingsContainer ForJobImportFolderProfile(ImportConnectorProfile import_profile)
    {
        return new ConnectionSettingsContainer {
            ConnectionId =  new ConnectionIdBuilder().ForImportConnectorProfile(import_profile),
            ConnectorSettingKeyFormat = ConnectorSettingKeyFormats.ConnectorIdAndCategoryAndSettingId,
            ConnectorSettings = import_profile.ConnectorSettings
        };
    }

    public ConnectionSettingsContainer ForRouteImportFolderProfile(ImportConnectorProfile import_profile)
    {
        return new ConnectionSettingsContainer {
            ConnectionId =  new ConnectionIdBuilder().ForImportConnectorProfile(import_profile),
            ConnectorSettingKeyFormat = ConnectorSettingKeyFormats.ConnectorIdAndCategoryAndSettingId,
            ConnectorSettings = import_profile.ConnectorSettings
        };
    }

    /// <summary>
    /// Output profiles supply only their Uid and connector settings.
    /// </summary>
    public ConnectionSettingsContainer ForRouteOutputProfile(OutputConnectorProfileConfiguration output_profile)
    {
        return new ConnectionSettingsContainer {
            ConnectionId =  new ConnectionIdBuilder().ForOutputConnectorProfile(output_profile),
            ConnectorSettingKeyFormat = ConnectorSettingKeyFormats.ConnectorIdAndCategoryAndSettingId,
            ConnectorSettings = output_profile.ConnectorSettings
        };
    }

    /// <summary>
    /// Takes a bare ConnectorSettings rather than a configuration object. The container has neither
    /// an id nor plugin settings, and its keys use the SettingId format.
    /// </summary>
    public ConnectionSettingsContainer ForDataSource(ConnectorSettings connector_settings)
    {
        return new ConnectionSettingsContainer {
            ConnectionId =  null,
            ConnectorSettingKeyFormat = ConnectorSettingKeyFormats.SettingId,
            ConnectorSettings = connector_settings
        };
    }
}
