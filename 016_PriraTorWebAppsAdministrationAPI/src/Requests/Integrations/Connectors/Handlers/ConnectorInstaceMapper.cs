/*
 * Converts connector settings between the stored connector model and the administration API model,
 * in both directions. Each mapper is bound to one connector, that connector's setting definitions
 * and one value transform. Any setting whose Id is found among the definitions has its value
 * passed through the transform. A setting with no matching definition keeps its value unchanged.
 * The handlers in this folder build a mapper per request and pick the transform for the direction:
 * ConnectorPasswordSettingEncryptor when storing request settings, and
 * ConnectorPasswordSettingDecryptor when building responses.
 */
using PriraTor.IntegrationServices.Client;
using PriraTor.WebApps.Administration.API.Models.Integrations.Connectors;
using PriraTor.WebApps.Connectors;
using PriraTor.WebApps.Connectors.Sdk;
using ConnectorInstance = PriraTor.WebApps.Administration.API.Models.Integrations.Connectors.ConnectorInstance;
using ConnectorInstanceReadModel = PriraTor.WebApps.Connectors.ConnectorInstance;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Connectors.Handlers;

public class ConnectorInstaceMapper
{
    /// <summary>
    /// Supplies Id and DisplayName for every mapped instance's Type, whatever ConnectorId the
    /// instance itself carries.
    /// </summary>
    private readonly Connector _connector;
    private readonly ISettings _settingsDefinitions;
    private readonly IConnectorSettingValueTransform _settingValueTransform;

    public ConnectorInstaceMapper(Connector connector,
        ISettings settingsDefinitions,
        IConnectorSettingValueTransform settingValueTransform)
    {
        _connector = connector;
        _settingsDefinitions = settingsDefinitions;
        _settingValueTransform = settingValueTransform;
    }

    /// <summary>
    /// Builds the API view of a stored instance. Type comes from the bound connector rather than
    /// from instance.ConnectorId, so the caller must bind the mapper to the instance's own
    /// connector. The template lists every definition but only the visibility rules that are set,
    /// so five definitions with two rules give five definitions and two rules. IsAvailable is
    /// always true here and Errors always null.
    /// </summary>
    public ConnectorInstance Map(ConnectorInstanceReadModel instance)
    {
        return new ConnectorInstance
        {
            Id = instance.Id,
            Name = instance.Name,
            Description = instance.Description,
            Type = new ConnectorType
            {
                Id = _connector.Id,
                DisplayName = _connector.DisplayName
            },
            ConnectionSettings = Map(instance.ConnectionSettings),
            ConnectionTemplate = new ConnectorConnectionTemplate
            {
                SettingDefinitions = _settingsDefinitions.Select(SettingDefinitionMapper.Map).ToArray(),
                SettingVisibilityRules = _settingsDefinitions
                    .Where(definition => definition.VisibilityRule != null)
                    .Select(VisibilityRuleMapper.Map)
                    .ToArray()
            },
            IsAvailable = true,
            Errors = null
        };
    }

    public IReadOnlyList<ConnectorInstanceSetting> Map(IReadOnlyList<ConnectorSetting> settings)
    {
        // The element type selects the private single-setting overload. A null list makes Select
        // throw ArgumentNullException, and an empty list gives an empty array.
        return settings.Select(Map).ToArray();
    }

    private ConnectorInstanceSetting Map(ConnectorSetting setting)
    {
        return new ConnectorInstanceSetting
        {
            Id = setting.Id,
            Value = TransformValue(setting)
        };
    }

    private string TransformValue(ConnectorSetting setting)
    {
        var transformedValue = setting.Value;
        // An Id that is not among the definitions skips the transform, so that value is copied
        // through as given.
        if (_settingsDefinitions.Contains(setting.Id))
        {
            var settingDefinition = _settingsDefinitions[setting.Id];
            transformedValue = _settingValueTransform.Transform(settingDefinition, transformedValue);
        }

        return transformedValue;
    }

    public IReadOnlyList<ConnectorSetting> Map(IReadOnlyList<ConnectorInstanceSetting> settings)
    {
        return settings.Select(Map).ToArray();
    }

    private ConnectorSetting Map(ConnectorInstanceSetting setting)
    {
        return new ConnectorSetting
        {
            Id = setting.Id,
            Value = TransformValue(setting)
        };
    }

    private string TransformValue(ConnectorInstanceSetting setting)
    {
        var transformedValue = setting.Value;
        // Same lookup as the other TransformValue, for the opposite direction; the two overloads
        // must keep the same rule.
        if (_settingsDefinitions.Contains(setting.Id))
        {
            var settingDefinition = _settingsDefinitions[setting.Id];
            transformedValue = _settingValueTransform.Transform(settingDefinition, transformedValue);
        }

        return transformedValue;
    }
}
