/*
 * Converts between the ConnectorInstance model and the infrastructure configuration records stored
 * in settings. Four Map overloads, picked by argument type, copy fields one to one. Settings lists
 * are converted element by element through the setting overload, which becomes a List when stored
 * and an array when read back.
 */
using System.Linq;


using InfrastructureModel = PriraTor.WebApps.Administration.Infrastructure.Models.Integrations.Connectors.ConnectorInstanceConfiguration;
using InfrastructureSetting = PriraTor.WebApps.Administration.Infrastructure.Models.Integrations.Connectors.ConnectorSettingConfiguration;

namespace PriraTor.WebApps.Connectors;

using ModelType = ConnectorInstance;
using ModelSetting = ConnectorInstanceSetting;


// This mapper converts between the model format and the encoded format that is persisted to settings

internal static class ConnectorInstanceMapper
{
    #region Model -> Settings

    /// <summary>
    /// A null ConnectionSettings stays null rather than becoming an empty list.
    /// </summary>
    public static InfrastructureModel Map(ModelType instance)
    {
        return new InfrastructureModel
        {
            Id = instance.Id,
            ConnectorId = instance.ConnectorId,
            Name = instance.Name,
            Description = instance.Description,
            ConnectionSettings = instance.ConnectionSettings?.Select(Map).ToList()
        };
    }

    /// <summary>
    /// Copies Id and Value unchanged; no encoding is applied to the value here.
    /// </summary>
    public static InfrastructureSetting Map(ModelSetting instance)
    {
        return new InfrastructureSetting
        {
            Id = instance.Id,
            Value = instance.Value
        };
    }

    #endregion

    #region Settings -> Model

    /// <summary>
    /// The method group Map inside resolves to the setting overload because of the element type,
    /// and the result is an array, not a List.
    /// </summary>
    public static ModelType Map(InfrastructureModel instance)
    {
        return new ModelType
        {
            Id = instance.Id,
            ConnectorId = instance.ConnectorId,
            Name = instance.Name,
            Description = instance.Description,
            ConnectionSettings = instance.ConnectionSettings?.Select(Map).ToArray()
        };

    }

    public static ModelSetting Map(InfrastructureSetting instance)
    {
        return new ModelSetting
        {
            Id = instance.Id,
            Value = instance.Value
        };
    }

    #endregion
}
