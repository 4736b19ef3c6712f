/*
 * Converts a connector manifest between the SDK model and the gRPC contract, in both directions.
 * ToGrpc turns null text fields into empty strings and builds the connector lists with the client
 * and service connector info mappers. FromGrpc copies the scalars unchanged, then adds each
 * converted connector to the new manifest's own collections.
 */
using System.Linq;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Mappers;

public class ConnectorManifestMapper
{
    /// <summary>
    /// Every string field except TargetFramework is coalesced to empty. Both connector collections
    /// must be non-null here, since Select throws on a null source.
    /// </summary>
    public Contracts.ConnectorManifest ToGrpc(PriraTor.Connectors.Manifest.ConnectorManifest input)
    {
        return new Contracts.ConnectorManifest
        {
            CompanyName = input.CompanyName ?? string.Empty,
            ProductName = input.ProductName ?? string.Empty,
            LegalCopyright = input.LegalCopyright ?? string.Empty,
            AssemblyVersion = input.AssemblyVersion ?? string.Empty,
            FileVersion = input.FileVersion ?? string.Empty,
            FileSize = input.FileSize,
            TargetFramework = input.TargetFramework,

            ClientConnectors = input.ClientConnectors.Select(ClientConnectorInfoMapper.ToGrpc).ToList(),
            ServiceConnectors = input.ServiceConnectors.Select(ServiceConnectorInfoMapper.ToGrpc).ToList()
        };
    }

    public PriraTor.Connectors.Manifest.ConnectorManifest FromGrpc(Contracts.ConnectorManifest input)
    {
        var result = new PriraTor.Connectors.Manifest.ConnectorManifest
        {
            CompanyName = input.CompanyName,
            ProductName = input.ProductName,
            LegalCopyright = input.LegalCopyright,
            AssemblyVersion = input.AssemblyVersion,
            FileVersion = input.FileVersion,
            FileSize = input.FileSize,
            TargetFramework = input.TargetFramework
        };

        // A null incoming collection becomes an empty one, so the loop runs zero times and the
        // result keeps no client connectors.
        foreach (var item in input.ClientConnectors ?? new())
        {
            result.ClientConnectors.Add(ClientConnectorInfoMapper.FromGrpc(item));
        }

        foreach (var item in input.ServiceConnectors ?? new())
        {
            result.ServiceConnectors.Add(ServiceConnectorInfoMapper.FromGrpc(item));
        }

        return result;
    }
}
