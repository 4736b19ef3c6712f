/*
 * Resolves the coordinator and worker ports once per instance of this query and caches them.
 * Explicit config keys for the current service type and instance win. Otherwise the ports are
 * derived from instance-1 settings plus an offset, and anything still invalid raises
 * InvalidOperationException.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Configuration;

namespace PriraTor.Server.Coordinator
{
    /// <summary>
    /// Determines what ports the Coordinator, and by proxy the Worker process, should use. 
    /// The default ports can be overridden in the config file, and is different based off 
    /// the service type and an instance number (if applicable).
    /// </summary>
    internal class ServerPortsQuery
    {
        private readonly InstanceNumberQuery _instanceNumberQuery;
        private readonly ServiceTypeQuery _serviceTypeQuery;
        private readonly ILogger<ServerPortsQuery> _logger;
        private ServerPorts _serverPorts;

        public ServerPortsQuery(
            InstanceNumberQuery instance_number_query, 
            ServiceTypeQuery service_type_query,
            ILogger<ServerPortsQuery> logger)
        {
            _instanceNumberQuery = instance_number_query;
            _serviceTypeQuery = service_type_query;
            _logger = logger;
        }

        public ServerPorts Query()
        {
            // Instance number and service type both come from the shared command-line string, so
            // the cached pair holds for the life of this object.
            return _serverPorts ??= ServerPorts(_instanceNumberQuery.Query(), _serviceTypeQuery.Query());
        }

        private ServerPorts ServerPorts(int instance_number, AppServiceType app_service_type)
        {
            var ports = ReadPortSettingsFromConfig(instance_number, app_service_type);
            _logger.LogInformation("Ports read from config {read} for Instance {instance} of {service} Service", 
                !ports.IsEmpty, instance_number, app_service_type);

            // The fallback applies only when neither key exists for this instance. A config with
            // just one of the two keys is not empty, so it skips the fallback and fails validation
            // below.
            if (ports.IsEmpty)
            {
                // Routing instance 1 has nothing to derive from, so empty settings there fall
                // straight through to the exception.
                if (instance_number > 1 || app_service_type == AppServiceType.Integration)
                {
                    // Each instance above 1 moves both ports up by two, keeping one
                    // coordinator/worker pair per instance. For instance 3 the offset is 4.
                    var increment = (instance_number - 1) * 2;

                    if (app_service_type == AppServiceType.Integration)
                    {
                        if (instance_number > 1)
                        {
                            // For example, integration instance 3 with integration instance-1
                            // ports 6000 and 6001 yields 6004 and 6005.
                            ports = ReadPortSettingsFromConfig(1, app_service_type);
                            if (ports.IsValid)
                            {
                                var server_ports_integration = new ServerPorts
                                {
                                    CoordinatorPort = ports.CoordinatorPort + increment,
                                    WorkerPort = ports.WorkerPort + increment
                                };
                                ports = server_ports_integration;
                                return server_ports_integration;
                            }
                        }

                        // Without usable integration instance-1 ports, integration is placed 500
                        // above routing. Routing ports 5000 and 5001 give integration instance 1
                        // the ports 5500 and 5501, and integration instance 2 gets 5502 and 5503.
                        increment += 500;
                    }

                    // If the routing instance-1 ports are invalid too, the invalid pair is kept
                    // unchanged and triggers the exception below.
                    ports = ReadPortSettingsFromConfig(1, AppServiceType.Routing);
                    if (ports.IsValid)
                    {
                        ports = new ServerPorts
                        {
                            CoordinatorPort = ports.CoordinatorPort + increment,
                            WorkerPort = ports.WorkerPort + increment
                        };
                    }
                }
            }
            if (!ports.IsValid)
            {
                throw new InvalidOperationException($"Unable to read correct Coordinator ({ports.CoordinatorPort}) and/or Worker ({ports.WorkerPort}) ports for instance {instance_number} for service {app_service_type} from the configuration file");
            }

            return ports;
        }

        private static ServerPorts ReadPortSettingsFromConfig(int instance_number, AppServiceType app_service_type)
        {
            // Keys look like "workerPort", "workerPortBRILELIN" or "workerPortBRILELIN2"; instance 1 has no
            // numeric suffix.
            var numeric_suffix = instance_number > 1 ? instance_number.ToString() : string.Empty;
            var alpha_suffix = app_service_type == AppServiceType.Integration ? "BRILELIN" : string.Empty;

            var coordinator_port_setting = ConfigurationManager.AppSettings["coordinatorPort" + alpha_suffix + numeric_suffix];
            int coordinator_port;
            // A missing key gives null, which fails to parse but is tolerated and leaves the port
            // at 0. Only a present, non-numeric value throws here, while zero or negative numbers
            // are rejected later by IsValid.
            if (!int.TryParse(coordinator_port_setting, out coordinator_port) && !string.IsNullOrEmpty(coordinator_port_setting))
            {
                throw new InvalidOperationException("Coordinator Port of '" + coordinator_port_setting + "' is not a valid port number");
            }

            var worker_port_setting = ConfigurationManager.AppSettings["workerPort" + alpha_suffix + numeric_suffix];
            int worker_port;
            if (!int.TryParse(worker_port_setting, out worker_port) && !string.IsNullOrEmpty(worker_port_setting))
            {
                throw new InvalidOperationException("Worker Port of '" + worker_port_setting + "' is not a valid port number");
            }

            return new ServerPorts
            {
                CoordinatorPort = coordinator_port,
                WorkerPort = worker_port
            };
        }
    }
}
