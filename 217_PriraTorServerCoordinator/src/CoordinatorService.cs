/*
 * Runs as the host's background service. It starts a gRPC server on the coordinator port, launches
 * the worker process through the proxy, then waits until the host signals shutdown. Teardown runs
 * in reverse through nested finally blocks, so the worker is killed before the gRPC server is shut
 * down. Any exception along the way, including one from startup, sets a failure exit code through
 * the notifier and is then rethrown.
 */
using PriraTor.Grpc;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using System;
using System.Threading;
using System.Threading.Tasks;
using ILogger = Microsoft.Extensions.Logging.ILogger;

namespace PriraTor.Server.Coordinator
{
    internal sealed class CoordinatorService(
        ServerPortsQuery ports_query,
        WorkerServiceProxy worker_service_proxy,
        InstanceNumberQuery instance_number_query,
        INotifyBackgroundServiceFailure service_failure_notifier,
        ILogger<CoordinatorService> logger) : BackgroundService
    {
        /// <summary>
        /// Port and instance number are resolved when the service is constructed. A port
        /// configuration error therefore surfaces before ExecuteAsync and its failure handling run.
        /// </summary>
        private readonly int _coordinatorPort = ports_query.Query().CoordinatorPort;
        private readonly WorkerServiceProxy _workerService = worker_service_proxy;
        private readonly int _instanceNumber = instance_number_query.Query();
        private GrpcServer<ICoordinatorService> _server;
        private readonly INotifyBackgroundServiceFailure _serviceFailureNotifier = service_failure_notifier;
        private readonly ILogger _logger = logger;

        protected override async Task ExecuteAsync(CancellationToken stopping_token)
        {
            try
            {
                _logger.LogInformation("GRPC Server Starting (instance {instance})", _instanceNumber);
                
                // The gRPC handler gets a null logger, so its heartbeat and restart entries are
                // discarded.
                var service = new CoordinatorGrpcService(NullLogger.Instance);

                _server = new GrpcServer<ICoordinatorService>(_coordinatorPort, service);
                _server.Start();

                _logger.LogInformation("GRPC Server Started (instance {instance})", _instanceNumber);

                try
                {
                    _logger.LogInformation("Proxy starting (instance {instance})", _instanceNumber);

                    _workerService.Start();

                    _logger.LogInformation("Proxy started (instance {instance})", _instanceNumber);

                    try
                    {
                        // The task completes only when the stopping token fires. Asynchronous
                        // continuations keep the shutdown steps from running inline on the thread
                        // that cancels the token.
                        var tcs = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);

                        using var registration = stopping_token.Register(() =>
                        {
                            tcs.SetResult(null);
                        });

                        await tcs.Task;
                    }
                    finally
                    {
                        _logger.LogInformation("Shutting down worker process (instance {instance})", _instanceNumber);

                        _workerService.Kill();
                    }
                }
                finally
                {
                    _logger.LogInformation("Shutting down GRPC server (instance {instance})", _instanceNumber);

                    await _server.Shutdown();
                }
            }
            catch
            {
                _serviceFailureNotifier.Notify();
                throw;
            }
        }
    }
}
