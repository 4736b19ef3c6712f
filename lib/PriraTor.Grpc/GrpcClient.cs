// PriraTor.Grpc: the project's own gRPC library, not among the shipped parts. GrpcClient is written from
// its callers (WorkerServiceProxy in 217, GrpcWorkerListener in 110).
using Grpc.Net.Client;
using ProtoBuf.Grpc.Client;

namespace PriraTor.Grpc
{
    /// <summary>
    /// A client of the code-first service that a GrpcServer serves on 127.0.0.1 at the given port.
    /// </summary>
    public sealed class GrpcClient<TService> where TService : class
    {
        private readonly int _port;
        private GrpcChannel _channel;

        public GrpcClient(int port)
        {
            _port = port;
        }

        /// <summary>
        /// The service proxy; null until Connect. Its calls go over the channel as they are made.
        /// </summary>
        public TService Service { get; private set; }

        public void Connect()
        {
            _channel = GrpcChannel.ForAddress($"http://127.0.0.1:{_port}");
            Service = _channel.CreateGrpcService<TService>();
        }

        public void Disconnect()
        {
            _channel?.Dispose();
            _channel = null;
            Service = null;
        }
    }
}
