/*
 * Internal holder for a spawn flag, two ports, a process id and a wait handle name.
 */
namespace PriraTor.Core.Tools;

internal class SpawnWorkerOptions
{
    public bool SpawnWorker { get; set; }

    public int CoordinatorPort { get; set; }

    public int WorkerPort { get; set; }

    public int CoordinatorProcessId { get; set; }

    public string ReadyEventWaitHandleName { get; set; }
}
