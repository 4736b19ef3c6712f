/*
 * Holds a server's name, description and instance number, all fixed at construction and exposed
 * read-only. ServerIdentificationFromSettings creates it from configured server settings.
 */
using PriraTor.Configuration.Models;
using PriraTor.IntegrationServices;

namespace PriraTor.Core.IntegrationServices;

internal class ServerIdentification : IServerIdentification
{
    public ServerIdentification(string name, string description, int instance_number)
    {
        Name = name;
        Description = description;
        InstanceNumber = instance_number;
    }

    /// <inheritdoc />
    public string Name { get; }

    /// <inheritdoc />
    public string Description { get; }

    /// <inheritdoc />
    public int InstanceNumber { get; }
}
