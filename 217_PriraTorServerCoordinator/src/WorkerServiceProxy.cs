/*
 * Owns the worker process and the gRPC client used to reach it. The worker executable is expected
 * in the same directory as the coordinator's own executable. The client is created lazily on first
 * use and dropped on Kill, so a later call reconnects.
 */
using PriraTor.Grpc;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System.Diagnostics;
using System.IO;

namespace PriraTor.Server.Coordinator
{
    internal class WorkerServiceProxy : IWorkerService
    {
        private readonly ILogger<WorkerServiceProxy> _logger;
        private readonly ServerPorts _ports;
        private GrpcClient<IWorkerService> _client;
        private readonly WorkerProcess _workerProcess;

        public WorkerServiceProxy(ServerPortsQuery ports_query,
            ProcessIdQuery process_id_query,
            ArgumentStringQuery argument_string_query,
            IHostApplicationLifetime application_lifetime,
            ILogger<WorkerServiceProxy> logger)
        {
            _logger = logger;
            // Ports are read here, so a port configuration error surfaces as soon as the proxy is
            // resolved from the container.
            _ports = ports_query.Query();

            var exe_path = Path.Combine(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName), @"PriraTor.Console.exe");
            
            var arguments_factory = new WorkerProcessArgumentsFactory(_ports, process_id_query, argument_string_query);
            _workerProcess = new WorkerProcess(exe_path, arguments_factory, application_lifetime, _logger);
        }

        public ServiceIdQueryResult ServiceIdQuery()
        {
            // Starts the worker first if it is not running, then reuses or opens the client.
            return ConnectedClientOrThrow().Service.ServiceIdQuery();
        }

        public void Kill()
        {
            // Restarting is disabled before the worker is told to exit, so its Exited event
            // neither restarts it nor stops the coordinator.
            _workerProcess.PreventRestarting();
            if (_workerProcess.IsRunning)
            {
                // The worker's own Kill call is sent over gRPC; the process is not killed locally
                // here.
                ClientOrNewConnection()?.Service.Kill();
            }

            DisconnectClient();
        }

        private void DisconnectClient()
        {
            _client?.Disconnect();
            _client = null;
        }

        private GrpcClient<IWorkerService> ConnectedClientOrThrow()
        {
            Start();

            return ClientOrNewConnection();
        }

        private GrpcClient<IWorkerService> ClientOrNewConnection()
        {
            if (_client is null)
            {
                _client = new GrpcClient<IWorkerService>(_ports.WorkerPort);
                _client.Connect();
            }

            return _client;
        }

        public void Start()
        {
            _workerProcess.Start();
        }
    }
}
