// Written for the build: the integration instance, its type and its connection settings that the action
// providers here and 016's BRILELIN models name in this namespace and that were not shipped; members are
// those their callers use.
using IntegrationClient = PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Integrations.BRILELIN;

/// <summary>
/// One configured instance of an integration type offered by the integration service.
/// </summary>
public interface IIntegrationInstance
{
    Guid Id { get; }

    string Name { get; }

    string Description { get; }

    IIntegrationType Type { get; }

    IntegrationConnection Connection { get; }

    /// <summary>Why the instance cannot be used, or null.</summary>
    string ErrorMessage { get; }
}

/// <summary>
/// An integration type as the integration service describes it, with the kinds of action it supports.
/// </summary>
public interface IIntegrationType
{
    string Id { get; }
    string DisplayName { get; }
    bool Browsable { get; }
    bool Lookupable { get; }
    bool Searchable { get; }
    bool Uploadable { get; }
    bool SupportsTableQuery { get; }
    bool SupportsValidation { get; }
}

/// <summary>
/// The connection settings an instance holds for its integration type.
/// </summary>
public class IntegrationConnection
{
    public InstanceSetting[] Settings { get; set; } = [];
}

/// <summary>
/// A connection setting's value together with the setting definition it was made from.
/// </summary>
public class InstanceSetting
{
    public string Id { get; set; }

    public string Value { get; set; }

    public IntegrationClient.Setting Template { get; set; }
}
