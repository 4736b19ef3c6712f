/*
 * Builds server identifications from server settings, pairing each settings object's name and
 * description with an instance number captured once.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.IntegrationServices;

namespace PriraTor.Core.IntegrationServices;

internal class ServerIdentificationFromSettings
{
    private static ServerIdentificationFromSettings? _instance;

    private readonly int _instanceNumber;

    /// <summary>
    /// Created on first access from the application's instance number and reused after that, so the
    /// captured number never changes.
    /// </summary>
    public static ServerIdentificationFromSettings Instance => _instance ??= new ServerIdentificationFromSettings(
        ApplicationInstance.ApplicationInfo.InstanceNumber);

    public ServerIdentificationFromSettings(int instance_number)
    {
        _instanceNumber = instance_number;
    }

    /// <summary>
    /// Name and description are read on each call, so each identification reflects the settings
    /// passed in.
    /// </summary>
    public IServerIdentification Create(ServerSettings settings) => new ServerIdentification(
        settings.Name,
        settings.Description,
        _instanceNumber);
}
