// PriraTor.Grpc: the project's own gRPC library, not among the shipped parts. GrpcServer is written from
// its callers (CoordinatorService in 217, GrpcWorkerListener in 110).
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using ProtoBuf.Grpc.Server;

namespace PriraTor.Grpc
{
    /// <summary>
    /// Serves one code-first service object on 127.0.0.1 at the given port (HTTP/2 without TLS).
    /// </summary>
    public sealed class GrpcServer<TService> where TService : class
    {
        private readonly int _port;
        private readonly TService _service;
        private WebApplication _app;

        public GrpcServer(int port, TService service)
        {
            _port = port;
            _service = service;
        }

        /// <summary>
        /// Returns once the port is bound; a port in use throws.
        /// </summary>
        public void Start()
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.ConfigureKestrel(options =>
                options.Listen(IPAddress.Loopback, _port, listen => listen.Protocols = HttpProtocols.Http2));
            builder.Services.AddCodeFirstGrpc();
            builder.Services.AddSingleton(_service);

            _app = builder.Build();
            _app.MapGrpcService<TService>();
            _app.StartAsync().GetAwaiter().GetResult();
        }

        public async Task Shutdown()
        {
            var app = _app;
            _app = null;
            if (app is not null)
            {
                await app.StopAsync().ConfigureAwait(false);
                await app.DisposeAsync().ConfigureAwait(false);
            }
        }
    }
}
