/*
 * Flattens a core integration instance into an API model. It wraps the instance's type and copies
 * its identity, description, connection settings and error message.
 */
using PriraTor.WebApps.Integrations.BRILELIN;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;

public class ConnectorInstanceModel
{
    /// <summary>
    /// The constructor does not set this, so it stays true unless it is changed afterwards.
    /// </summary>
    public bool IsAvailable { get; set; } = true;

    public ConnectorInstanceModel(IIntegrationInstance instance)
    {
        // The capability flags are copied from the core type through the BRILELIN IntegrationType
        // constructor.
        Type = new IntegrationType(instance.Type);
        Id = instance.Id;
        Name = instance.Name;
        Description = instance.Description;
        // A missing connection gives an empty settings array, never null.
        ConnectionSettings = instance.Connection?.Settings ?? Array.Empty<global::PriraTor.WebApps.Integrations.BRILELIN.InstanceSetting>();
        ErrorMessage = instance.ErrorMessage;
    }

    public IntegrationType Type { get; private set; }
    public Guid Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public global::PriraTor.WebApps.Integrations.BRILELIN.InstanceSetting[] ConnectionSettings { get; set; }
    public string ErrorMessage { get; set; }

    /// <summary>
    /// The constructor also leaves this alone, so it is 0 until assigned.
    /// </summary>
    public int ConnectorUsages { get; set; } = 0;
}
