using PriraTor.Environment.CommandLine;

namespace PriraTor.Core.StartupAndExit;

/// <summary>
/// The console command line arguments.
/// </summary>
internal class ServerConsoleArguments
{
    /// <summary>
    /// Gets the run once argument.
    /// </summary>
    public ArgumentDetails RunOnce { get; }

    /// <summary>
    /// Gets the SpawnWorker argument.
    /// </summary>
    public ArgumentDetails SpawnWorker { get; }

    public ServerConsoleArguments(ArgumentParser parser)
    {
        RunOnce = parser.AddSwitch("-RunOnce", "Run a single route and exit");

        // Passed to a spawned worker process. All four values are mandatory because the worker
        // needs them to contact its coordinator and signal that it is ready.
        SpawnWorker = parser.AddSwitch("-SpawnWorker", "", "", false)
                .WithMandatoryParameter("CoordinatorPort")
                .WithMandatoryParameter("WorkerPort")
                .WithMandatoryParameter("CoordinatorProcessId")
                .WithMandatoryParameter("ReadyEventWaitHandleName");
    }
}
