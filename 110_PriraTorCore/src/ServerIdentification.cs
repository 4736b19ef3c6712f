/*
 * Immutable value holding a server's name, description and instance number, all set once through
 * the constructor.
 */
using PriraTor.Server;

namespace PriraTor.Core;

internal class ServerIdentification : IServerIdentification
{
	public ServerIdentification(string name, string description, int instance_number)
	{
		Name = name;
		Description = description;
		InstanceNumber = instance_number;
	}

	public string Name { get; }
	public string Description { get; }
	public int InstanceNumber { get; }
}
