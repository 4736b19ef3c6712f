namespace PriraTor.Server.Coordinator
{
    /// <summary>
    /// Constructs the command-line arguments for the Worker, which allows the Coordinator
    /// to tell the Worker what ports it should listen on and provies the ports the Coordinator
    /// itself listens on.
    /// </summary>
    internal sealed class WorkerProcessArgumentsFactory
    {
        private readonly ServerPorts _ports;
        private readonly ProcessIdQuery _processIdQuery;
        private readonly ArgumentStringQuery _argumentStringQuery;

        public WorkerProcessArgumentsFactory(ServerPorts ports, ProcessIdQuery process_id_query, ArgumentStringQuery argument_string_query)
        {
            _ports = ports;
            _processIdQuery = process_id_query;
            _argumentStringQuery = argument_string_query;
        }

        public string Create(string ready_event_wait_handle_name)
        {
            // The coordinator's own arguments go last, so the worker sees the same instance and
            // service options.
            return $"-SpawnWorker {_ports.CoordinatorPort} {_ports.WorkerPort} {_processIdQuery.Query()} {ready_event_wait_handle_name} {_argumentStringQuery.Query()}";
        }
    }
}
