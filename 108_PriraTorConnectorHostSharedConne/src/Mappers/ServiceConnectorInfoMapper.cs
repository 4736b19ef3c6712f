/*
 * Converts service connector descriptions between the manifest type and its contract type, mapping
 * each action through ServiceActionInfoMapper.
 */
using System;
using System.Linq;
using PriraTor.Connectors.Manifest.Service;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Mappers;

internal static class ServiceConnectorInfoMapper
{
	public static ServiceConnectorInfo FromGrpc(Contracts.ServiceConnectorInfo input)
	{
		return new ServiceConnectorInfo
		{
			Id = input.Id,
			DisplayName = input.DisplayName,
			Description = input.Description,
			TypeName = input.TypeName,
			Actions = input.Actions?.Select(ServiceActionInfoMapper.FromGrpc)?.ToList() ?? new()
		};
	}

	public static Contracts.ServiceConnectorInfo ToGrpc(ServiceConnectorInfo input)
	{
		return new Contracts.ServiceConnectorInfo
		{
			Id = input.Id,
			DisplayName = input.DisplayName,
			Description = input.Description ?? throw new ArgumentNullException(nameof(input.Description)),
			TypeName = input.TypeName,
			Actions = input.Actions?.Select(ServiceActionInfoMapper.ToGrpc)?.ToList() ?? new()
		};
	}
}
