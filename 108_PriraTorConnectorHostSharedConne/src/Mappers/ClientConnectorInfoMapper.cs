/*
 * Converts connector descriptions between the manifest model and the gRPC contract, delegating
 * each nested action to the action mapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.Manifest.Client;
using grpc = PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Mappers;

internal static class ClientConnectorInfoMapper
{
    /// <summary>
    /// A null action collection on the incoming message becomes an empty list, so callers can
    /// iterate Actions without a null check.
    /// </summary>
    public static ClientConnectorInfo FromGrpc(grpc.ClientConnectorInfo input) => new()
    {
        Id = input.Id,
        DisplayName = input.DisplayName,
        Description = input.Description,
        DocumentationPath = input.DocumentationPath,
        TypeName = input.TypeName,
        Actions = input.Actions?.Select(ClientActionInfoMapper.FromGrpc).ToList() ?? new List<ClientActionInfo>()
    };

    /// <summary>
    /// Outgoing messages require Description and DocumentationPath. A null in either throws
    /// ArgumentNullException whose parameter name is just the property name, for example
    /// "Description". A null action collection is sent as an empty list.
    /// </summary>
    public static grpc.ClientConnectorInfo ToGrpc(ClientConnectorInfo input) => new()
    {
        Id = input.Id,
        DisplayName = input.DisplayName,
        Description = input.Description ?? throw new ArgumentNullException(nameof(input.Description)),
        DocumentationPath = input.DocumentationPath ?? throw new ArgumentNullException(nameof(input.DocumentationPath)),
        TypeName = input.TypeName,
        Actions = input.Actions?.Select(ClientActionInfoMapper.ToGrpc).ToList() ?? new List<grpc.ClientActionInfo>()
    };
}
