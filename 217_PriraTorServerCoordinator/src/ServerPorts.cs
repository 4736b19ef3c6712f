namespace PriraTor.Server.Coordinator
{
    /// <summary>
    /// Port pair for the coordinator and worker. It is valid only when both ports are positive and
    /// different, and empty when both are zero, as when no config keys exist.
    /// </summary>
    internal class ServerPorts
    {
        public int CoordinatorPort { get; init; }

        public int WorkerPort { get; init; }

        public bool IsValid => CoordinatorPort > 0 && WorkerPort > 0 && CoordinatorPort != WorkerPort;

        public bool IsEmpty => CoordinatorPort == 0 && WorkerPort == 0;
    }
}
