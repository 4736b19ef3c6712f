/*
 * Starts the worker executable, hands it a fresh named event and, on Windows, waits up to 30
 * seconds for that event. When the process exits on its own, the Exited handler starts it again.
 * Once the restart counter shows more than six starts in the last 60 seconds, the whole
 * application is asked to stop instead. Kill and PreventRestarting clear the restart flag first,
 * so an exit caused by the coordinator is neither restarted nor treated as a crash.
 */
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Diagnostics;
using System.Threading;

namespace PriraTor.Server.Coordinator
{
    /// <summary>
    /// Wraps the Worker process. Also supports restarting the Worker process if it is 
    /// closed, unless the process is closed by the Coordinator. Finally, monitors if
    /// Workers are restarting all of a sudden which could indicate a crash, whereby the
    /// Coordinator will shut itself down.
    /// </summary>
    internal class WorkerProcess
    {
        private readonly string _exePath;
        private readonly WorkerProcessArgumentsFactory _argumentsFactory;
        private readonly IHostApplicationLifetime _applicationLifetime;
        private readonly ILogger _logger;
        private Process _process;
        private bool _restartExitedProcess;
        private readonly RestartCounter _restartCounter;

        public WorkerProcess(string exe_path,
            WorkerProcessArgumentsFactory arguments_factory,
            IHostApplicationLifetime application_lifetime,
            ILogger logger)
        {
            _exePath = exe_path;
            _argumentsFactory = arguments_factory;
            _applicationLifetime = application_lifetime;
            _logger = logger;
            // The limit is six starts per 60 seconds. A seventh start inside one minute makes
            // TooManyRestarts true, so the exit after it stops the coordinator instead of
            // restarting the worker.
            _restartCounter = new RestartCounter(6, 60);
        }

        public bool Start()
        {
            // A worker that is still running is left alone, and the call reports false.
            if (!IsHalted)
            {
                return false;
            }

            // A new GUID on each start keeps the event name unique, so a signal from an earlier
            // worker cannot satisfy this wait. The Global prefix makes the name visible across
            // sessions.
            var event_name = $"Global\\{Guid.NewGuid()}";
            var arguments = _argumentsFactory.Create(event_name);

            _restartExitedProcess = true;
            _process?.Dispose();

            _logger.LogInformation("Starting process '{worker_exe:l}' with arguments '{arguments:l}'", _exePath, arguments);

            _process = new Process();
            _process.StartInfo.FileName = _exePath;
            _process.StartInfo.Arguments = arguments;
            _process.StartInfo.UseShellExecute = false;
            _process.EnableRaisingEvents = true;
            _process.Exited += Process_Exited;
            _process.StartInfo.CreateNoWindow = true;

            // The count is taken before the process starts, so the very first start also counts
            // toward the limit.
            _restartCounter.Increment();

            _process.Start();

            // Named events exist on Windows only: elsewhere the start goes on without the ready signal.
            if (!OperatingSystem.IsWindows())
            {
                return true;
            }

            // The constructor opens the event if the worker has already created it, so a quick
            // worker's signal is not lost. After at most 30 seconds the method returns true either
            // way.
            using var wait_handle = new EventWaitHandle(false, EventResetMode.ManualReset, event_name, out var _);

            _logger.LogInformation("Waiting for worker process ready signal. EventName={EventName:l}", event_name);
            wait_handle.WaitOne(TimeSpan.FromSeconds(30));
            _logger.LogInformation("Ready signal received");

            return true;
        }

        private void Process_Exited(object sender, EventArgs e)
        {
            // Runs on a thread-pool thread when the process exits. With the restart flag cleared,
            // neither branch runs.
            if (ShouldRestart())
            {
                Start();
            }
            else if(ShouldStop())
            {
                _logger.LogWarning("Too many worker restarts, stopping Coordinator");
                _applicationLifetime.StopApplication();
            }
        }

        private bool ShouldRestart()
        {
            return _restartExitedProcess && !_restartCounter.TooManyRestarts;
        }

        private bool ShouldStop()
        {
            return _restartExitedProcess && _restartCounter.TooManyRestarts;
        }

        public bool Kill()
        {
            PreventRestarting();

            if (IsRunning)
            {
                _process.Kill();
                return true;
            }

            return false;
        }

        public bool IsHalted => _process?.HasExited ?? true;

        public bool IsRunning => _process?.HasExited == false;

        public void PreventRestarting()
        {
            _restartExitedProcess = false;
        }
    }
}
