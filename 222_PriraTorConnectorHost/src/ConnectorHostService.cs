using PriraTor.Connectors.Manifest;
using PriraTor.ConnectorHost.Shared.ConnectorHostServices;
using PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;
using PriraTor.ConnectorHost.Shared.ConnectorHostServices.Mappers;
using Microsoft.Extensions.Logging;
using ProtoBuf.Grpc;

namespace PriraTor.ConnectorHost;

/// <summary>
/// The host's own service: the manifest of the connector assembly it was started for, and Kill,
/// which stops the server through the token the program waits on.
/// </summary>
internal sealed class ConnectorHostService : IConnectorHostService
{
    private readonly string _assemblyPath;
    private readonly CancellationTokenSource _cts;
    private readonly ILogger _logger;

    public ConnectorHostService(string assembly_path, CancellationTokenSource cts, ILogger logger)
    {
        _assemblyPath = assembly_path;
        _cts = cts;
        _logger = logger;
    }

    public Result<Shared.ConnectorHostServices.Contracts.ConnectorManifest> GenerateManifest()
    {
        try
        {
            var manifest = new ConnectorAssembly(_assemblyPath, _logger).GenerateManifest();

            return new ConnectorManifestMapper().ToGrpc(manifest);
        }
        catch (Exception ex)
        {
            return ErrorInfo.FromException(ex);
        }
    }

    public void Kill(CallContext context = default)
    {
        _logger.LogInformation("Kill requested");

        _cts.Cancel();
    }
}
