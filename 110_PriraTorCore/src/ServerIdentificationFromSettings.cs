/*
 * Builds server identities from server settings by pairing the settings' name and description with
 * one instance number fixed at construction.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Server;

namespace PriraTor.Core;

public class ServerIdentificationFromSettings
{
	private static ServerIdentificationFromSettings? _instance;

	/// <summary>
	/// Created on first access from the running application's instance number and reused on later
	/// accesses.
	/// </summary>
	public static ServerIdentificationFromSettings Instance => _instance ??= new ServerIdentificationFromSettings(ApplicationInstance.ApplicationInfo.InstanceNumber);

	private readonly int _instanceNumber;

	public ServerIdentificationFromSettings(int instance_number)
	{
		_instanceNumber = instance_number;
	}

	public IServerIdentification Create(ServerSettings settings)
	{
		return new ServerIdentification(settings.Name, settings.Description, _instanceNumber);
	}
}
