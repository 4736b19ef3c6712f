// Written for the build: the hosted service that runs every registered ITimerAction (resource lock
// cleanup, timed ID counter resets) first after TimerInitialPeriodSeconds and then every
// TimerPeriodSeconds, each run in its own service scope.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using PriraTor.AuthorityServer.Services;

namespace PriraTor_Authority.Services
{
    /// <summary>
    /// Holds the two intervals in seconds, fixed at construction; TimerManager clamps them each
    /// time it reads them.
    /// </summary>
    public class TimerManagerConfiguration
    {
        public TimerManagerConfiguration(int period_seconds, int initial_period_seconds)
        {
            PeriodSeconds = period_seconds;
            InitialPeriodSeconds = initial_period_seconds;
        }

        public int PeriodSeconds { get; }
        public int InitialPeriodSeconds { get; }
    }

    public class TimerManager : BackgroundService
    {
        private readonly IServiceScopeFactory _scopeFactory;
        private readonly TimerManagerConfiguration _configuration;
        private readonly ILogger<TimerManager> _logger;

        public TimerManager(IServiceScopeFactory scope_factory, TimerManagerConfiguration configuration, ILogger<TimerManager> logger)
        {
            _scopeFactory = scope_factory;
            _configuration = configuration;
            _logger = logger;
        }

        /// <summary>
        /// Waits the initial period once, then alternates a run of all actions with a wait of one
        /// period until the host stops. Because the wait starts after a run ends, runs never
        /// overlap and the schedule drifts by each run's duration. Cancellation during either delay
        /// ends the method quietly through the empty catch.
        /// </summary>
        protected override async Task ExecuteAsync(CancellationToken stopping_token)
        {
            try
            {
                // A negative initial period is treated as 0, so -5 starts the first run at once.
                await Task.Delay(TimeSpan.FromSeconds(Math.Max(0, _configuration.InitialPeriodSeconds)), stopping_token);
                while (!stopping_token.IsCancellationRequested)
                {
                    await RunActionsAsync(stopping_token);
                    // The period is clamped to at least one second, so 0 or a negative value
                    // cannot make the loop run without a pause.
                    await Task.Delay(TimeSpan.FromSeconds(Math.Max(1, _configuration.PeriodSeconds)), stopping_token);
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        /// <summary>
        /// Creates one scope per run, so scoped dependencies of the actions are fresh for each run
        /// and disposed after it. Actions run one after another in registration order. A failing
        /// action is logged and the rest still run, but cancellation is not caught here and ends
        /// the run.
        /// </summary>
        internal async Task RunActionsAsync(CancellationToken cancellation_token)
        {
            using var scope = _scopeFactory.CreateScope();
            foreach (var action in scope.ServiceProvider.GetServices<ITimerAction>())
            {
                try
                {
                    _logger.LogDebug("Running timer action '{Name}'", action.Name);
                    await action.ExecuteAsync(cancellation_token);
                }
                catch (Exception ex) when (ex is not OperationCanceledException)
                {
                    _logger.LogError(ex, "Timer action '{Name}' failed", action.Name);
                }
            }
        }
    }
}
