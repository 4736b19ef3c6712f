// Missing from the shipped part: the gRPC server of the host's services (as the connector host's GrpcServer
// in 222): code-first services on loopback, at a port the operating system chooses.
using System.Linq;
using System.Threading.Tasks;
using Grpc.Core;
using Grpc.Core.Interceptors;
using Microsoft.Extensions.Logging;
using ProtoBuf.Grpc.Server;

namespace PriraTor.PluginHost
{
    internal sealed class GrpcServer
    {
        private readonly Server _server;

        public GrpcServer(ILogger logger, params object[] services)
        {
            _server = new Server();

            // Port 0 asks the OS for any free port, so the real port is only known after Start.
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

        public int Port { get; private set; }

        public void Start()
        {
            _server.Start();
            Port = _server.Ports.First().BoundPort;
        }

        public void Stop()
        {
            // Starts shutdown without waiting for it; WaitForShutdown observes when it completes.
            _ = _server.ShutdownAsync();
        }

        public async Task WaitForShutdown()
        {
            await _server.ShutdownTask.ConfigureAwait(false);
        }
    }
}
