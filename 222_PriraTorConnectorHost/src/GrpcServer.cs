/*
 * Hosts the given code-first gRPC services on a loopback port chosen by the system, puts a logging
 * interceptor on every service, and reports the bound port after Start.
 */
using Grpc.Core;
using Grpc.Core.Interceptors;
using Microsoft.Extensions.Logging;
using ProtoBuf.Grpc.Server;

namespace PriraTor.ConnectorHost;

internal sealed class GrpcServer
{
    private readonly Server _server;

    public GrpcServer(ILogger logger, params object[] services)
    {
        _server = new Server();

        // Port 0 lets the system pick a free port, so Port holds 0 until Start reads the real one.
        _server.Ports.Add(new ServerPort("localhost", 0, ServerCredentials.Insecure));

        Interceptor[] interceptors =
        [
            new LoggingInterceptor(logger),
        ];

        foreach (var service in services)
        {
            _server.Services.AddCodeFirst(service, interceptors: interceptors);
        }
    }

    public int Port
    {
        get;
        private set;
    }

    public void Start()
    {
        _server.Start();

        Port = _server.Ports.First().BoundPort;
    }

    public void Stop()
    {
        _server.ShutdownAsync().ConfigureAwait(false);
    }

    public async Task WaitForShutdown()
    {
        await _server.ShutdownTask.ConfigureAwait(false);
    }
}
