/*
 * Copies client action descriptions between the manifest model and the gRPC contract field by
 * field, in both directions. The action type is converted by a direct cast between the two type
 * definitions rather than by name.
 */
using PriraTor.Connectors.Manifest.Client;
using grpc = PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Mappers;

internal static class ClientActionInfoMapper
{
    public static grpc.ClientActionInfo ToGrpc(ClientActionInfo source) => new()
    {
        Id = source.Id,
        DisplayName = source.DisplayName,
        Description = source.Description,
        ActionType = (grpc.ClientActionTypes)source.ActionType
    };

    public static ClientActionInfo FromGrpc(grpc.ClientActionInfo source) => new()
    {
        Id = source.Id,
        DisplayName = source.DisplayName,
        Description = source.Description,
        ActionType = (ClientActionTypes)source.ActionType
    };
}
