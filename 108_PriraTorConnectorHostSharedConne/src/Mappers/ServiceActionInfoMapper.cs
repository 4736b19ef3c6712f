/*
 * Converts service action descriptions between the manifest type and its contract type, casting
 * ActionType by numeric value.
 */
using System;
using PriraTor.Connectors.Manifest.Service;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Mappers;

internal static class ServiceActionInfoMapper
{
	public static Contracts.ServiceActionInfo ToGrpc(ServiceActionInfo source)
	{
		return new Contracts.ServiceActionInfo
		{
			Id = source.Id,
			DisplayName = source.DisplayName,
			Description = source.Description ?? throw new ArgumentNullException(nameof(source.Description)),
			ActionType = (Contracts.ServiceActionTypes)source.ActionType
		};
	}

	public static ServiceActionInfo FromGrpc(Contracts.ServiceActionInfo source)
	{
		return new ServiceActionInfo
		{
			Id = source.Id,
			DisplayName = source.DisplayName,
			Description = source.Description,
			ActionType = (ServiceActionTypes)source.ActionType
		};
	}
}
