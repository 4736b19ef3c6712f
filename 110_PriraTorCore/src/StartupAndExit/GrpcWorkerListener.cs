/*
 * Runs as the background service of a worker process controlled by a coordinator process. On start
 * it attaches to the coordinator by process id and stops the host if that process cannot be found
 * or later exits. It then starts a gRPC server that exposes this object as the worker service and,
 * on Windows, signals a named ready event. Finally it waits until the host stops and shuts the
 * server down. ServiceIdQuery and Kill are the calls the server answers.
 */
using PriraTor.Grpc;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

#nullable enable

namespace PriraTor.Core.StartupAndExit
{
    internal class GrpcWorkerListener : BackgroundService, IWorkerService
    {
        private readonly int _coordinatorPort;
        private readonly int _workerPort;
        private readonly IHostApplicationLifetime _applicationLifetime;
        private readonly ILogger _logger;
        /// <summary>
        /// A fresh identifier per instance, returned by ServiceIdQuery, so separate worker
        /// instances report different ids.
        /// </summary>
        private readonly Guid _serviceId;
        private readonly GrpcClient<ICoordinatorService> _coordinatorService;
        private readonly int _coordinatorProcessId;
        private readonly string _readyEventWaitHandleName;
        
        public GrpcWorkerListener(GrpcWorkerListenerOptions options, IHostApplicationLifetime application_lifetime, ILogger<GrpcWorkerListener> logger)
        {
            _coordinatorPort = options.CoordinatorPort;
            _workerPort = options.WorkerPort;
            _applicationLifetime = application_lifetime;
            _logger = logger;
            _serviceId = Guid.NewGuid();
            _coordinatorService = new GrpcClient<ICoordinatorService>(_coordinatorPort);
            _coordinatorProcessId = options.CoordinatorProcessId;
            _readyEventWaitHandleName = options.ReadyEventWaitHandleName;
        }
        
        protected override async Task ExecuteAsync(CancellationToken stopping_token)
        {
            _logger.LogInformation("Attaching to Coordinator");
            var process = GetCoordinatorProcessOrDefault();
            if (process != null)
            {
                // Exited is only raised when EnableRaisingEvents is true.
                process.EnableRaisingEvents = true;
                process.Exited += CoordinatorProcess_Exited;
            }
            else
            {
                _logger.LogWarning("Unable to attach to Coordinator Process {process_id} it may have already exited, stopping worker", _coordinatorProcessId);
                _applicationLifetime.StopApplication();
                // Returning here means the gRPC server is never started and the ready event is
                // never set.
                return;
            }
            
            // This object is passed as the service implementation, so incoming calls land on
            // ServiceIdQuery and Kill below.
            var worker_server = new GrpcServer<IWorkerService>(_workerPort, this);

            // Named wait handles exist only on Windows; elsewhere the coordinator (217) does not
            // wait for the ready event, so the worker just starts its server.
            if (!OperatingSystem.IsWindows())
            {
                _logger.LogInformation("Starting GRPC server");
                worker_server.Start();
                _logger.LogInformation("Started GRPC server");
            }
            else
            using (var event_wait_handle = EventWaitHandle.OpenExisting(_readyEventWaitHandleName))
            {
                // OpenExisting throws if no event with that name exists, in which case the server
                // is not started.
                try
                {
                    _logger.LogInformation("Starting GRPC server");
                    worker_server.Start();
                    _logger.LogInformation("Started GRPC server");
                }
                finally
                {
                    // Setting the event in finally releases a waiting coordinator even when Start
                    // throws; the exception still propagates.
                    event_wait_handle.Set();
                }
            }
            
            try
            {
                // Continuations run asynchronously, so the rest of ExecuteAsync does not run
                // inline on the thread that fires the cancellation callback.
                var tcs = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
                // If the token is already cancelled, Register runs the callback at once and the
                // await completes immediately.
                using (stopping_token.Register(() => tcs.SetResult(null!)))
                {
                    await tcs.Task;
                }
            }
            finally
            {
                // Runs on cancellation or on any exception, so the server is always shut down once
                // started.
                _logger.LogInformation("Stopping GRPC server");
                await worker_server.Shutdown();
                _logger.LogInformation("Stopped GRPC server");
            }
        }

        /// <summary>
        /// Raised on a thread-pool thread when the coordinator ends; StopApplication cancels
        /// stopping_token and leads to the shutdown in ExecuteAsync.
        /// </summary>
        private void CoordinatorProcess_Exited(object? sender, EventArgs e)
        {
            _logger.LogWarning("Coordinator Process has exited unexpectedly, stopping worker");
            _applicationLifetime.StopApplication();
        }

        private System.Diagnostics.Process? GetCoordinatorProcessOrDefault()
        {
            // An id of 0 is treated as not supplied.
            if (_coordinatorProcessId == 0)
            {
                _logger.LogWarning("Invalid Coordinator Process ID {process_id} provided", _coordinatorProcessId);
                return null;
            }

            try
            {
                // GetProcessById throws when no process has this id; the catch turns that into
                // null.
                return System.Diagnostics.Process.GetProcessById(_coordinatorProcessId);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return null;
            }
        }

        public ServiceIdQueryResult ServiceIdQuery()
        {
            _logger.LogInformation("GRPC: Service Id Query ('{id}')", _serviceId);
            return new ServiceIdQueryResult { Value = $"{_serviceId}" };
        }

        /// <summary>
        /// Requests a graceful host stop instead of ending the process directly, so the server
        /// shutdown in ExecuteAsync still runs.
        /// </summary>
        public void Kill()
        {
            _logger.LogInformation("GRPC: Kill requested");
            _applicationLifetime.StopApplication();
        }
    }

    internal record GrpcWorkerListenerOptions(int CoordinatorPort, int WorkerPort, int CoordinatorProcessId, string ReadyEventWaitHandleName);
}
