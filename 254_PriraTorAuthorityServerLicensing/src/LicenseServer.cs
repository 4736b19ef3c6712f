/*
 * Runs a line-based TCP license server as a hosted service. It starts a background loop once the
 * host reports the application as started, then uses the server settings it reads at that point.
 * Each pass of the loop accepts waiting connections, polls every client for one bracketed command
 * and dispatches it to a LicensePoolManager. That manager comes from a fresh DI scope each time,
 * and every pass also sweeps zombie clients on a timer. Stopping cancels a shared token source,
 * which ends the loop, disconnects all sockets and shuts the license pool down.
 */
using System.Diagnostics;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Licensing.Net;
using PriraTor.AuthorityServer.Settings.Models;
using PriraTor.AuthorityServer.Settings.Models.Extensions;

using PriraTor.Licensing.Models;
using PriraTor.Primitives.Extensions;

using Newtonsoft.Json;


namespace PriraTor.AuthorityServer.Licensing
{

    public class LicenseServer: IHostedService, IDisposable
    {
        /// <summary>
        /// Position matters: a name's index is cast straight to ServerCommands, so both lists must
        /// keep the same order and length (for example, "marco" at index 7 becomes Test).
        /// </summary>
        internal static String[] COMMAND_NAMES = { "grab", "heartbeat", "release", "serverinfo", "getfile", "listclients", "setcount", "marco" };

        internal enum ServerCommands { Grab, Heartbeat, Release, ServerInfo, GetFile, ListClients, SetCount, Test };

        private readonly ILogger<LicenseServer> _logger;
        private readonly IHostApplicationLifetime _appLifetime;
        private readonly IServiceProvider _serviceProvider;

        /// <summary>
        /// The one token shared by StopAsync, Dispose and the background loop; cancelling it is
        /// what ends ExecuteAsync.
        /// </summary>
        private readonly CancellationTokenSource _stoppingCts = new CancellationTokenSource();

        private readonly AuthorityServerInfo _serverInfo;
        private readonly IAppFolders _appFolders;

        private NonBlockingTextTcpSocketServer? _textTcpServer = null;
        private ServerSettings? _serverSettings = null;

        /// <summary>
        /// Stays null until ApplicationStarted fires, which is how StopAsync detects a stop without
        /// a start.
        /// </summary>
        private Task? _executingTask;
        private Boolean _isDisposed;

        /// <summary>
        /// Measured with a Stopwatch in the main loop, so the sweep runs on the first pass after 30
        /// seconds have elapsed, within about 100 ms of the loop's sleep.
        /// </summary>
        private static readonly TimeSpan CLEANUP_POLLING_INTERVAL = TimeSpan.FromSeconds(30);


        public LicenseServer(ILogger<LicenseServer> logger, IHostApplicationLifetime app_lifetime, 
            IServiceProvider service_provider, 
            AuthorityServerInfo server_info, IAppFolders app_folders)
        {
            _logger = logger;
            _appLifetime = app_lifetime;
            _serviceProvider = service_provider;


            _serverInfo = server_info;
            _appFolders = app_folders;
        }

        public Task StartAsync(CancellationToken cancellation_token)
        {
            // The server loop is deferred until the host has fully started, so StartAsync returns
            // at once and does not delay other hosted services.
            _appLifetime.ApplicationStarted.Register(OnApplicationStarted);

            return Task.CompletedTask;
        }

        public async Task StopAsync(CancellationToken cancellation_token)
        {

            // Stop called without start
            if (_executingTask == null)
            {
                return;
            }

            try
            {
                _stoppingCts.Cancel();
            }
            finally
            {
                // Waits for the loop to finish, unless the host's own stop token is cancelled
                // first; Timeout.Infinite means only that token can end the delay early.
                await Task.WhenAny(_executingTask, Task.Delay(Timeout.Infinite, cancellation_token));
            }
        }

        private void OnApplicationStarted()
        {
            // Must be set before the task below runs, because ExecuteAsync and GetServerInfo read
            // the port and scheme from _serverSettings.
            _serverSettings = _serviceProvider.GetService<ServerSettings>();
            _executingTask = Task.Run(async () => {


                await ExecuteAsync(_stoppingCts.Token);

            }, _stoppingCts.Token);
        }


        private async Task ExecuteAsync(CancellationToken cancellation_token)
        {
            try
            {
                _textTcpServer = new NonBlockingTextTcpSocketServer("", _serverSettings.LicenseServerPort);

                // From here on, any exception that escapes to the outer catch ends the service for
                // good, and the pool shutdown below is skipped.
                _textTcpServer.Listen(32);
                _logger.LogInformation("TCP license server now listening on port {0}", _serverSettings.LicenseServerPort);

                var interval_watch = Stopwatch.StartNew();

                while (cancellation_token.IsCancellationRequested == false)
                {

                    try
                    {

                        // ConnectPendingClients returns a client index, or -1 when nothing is
                        // waiting, so the loop below accepts every queued connection in one pass.
                        int client_index = _textTcpServer.ConnectPendingClients();

                        while (client_index > -1)
                        {
                            client_index = _textTcpServer.ConnectPendingClients();
                        }

                        for (int i = 0; i < _textTcpServer.ClientCount; ++i)
                        {
                            // A zero timeout makes this a non-blocking check; each client
                            // contributes at most one message per pass.
                            if (_textTcpServer.Client(i).PollReceive(0, out string response))
                            {
                                ProcessClientMessage(i, response);
                            }
                        }

                        if (interval_watch.Elapsed > CLEANUP_POLLING_INTERVAL)
                        {
                            KillZombieClients();

                            interval_watch.Restart();
                        }



                        // The sleep is skipped once cancellation is requested so the loop can exit
                        // at once; Task.Delay is not given the token, so a stop arriving mid-sleep
                        // waits up to 100 ms.
                        if (cancellation_token.IsCancellationRequested == false)
                        {
                            // Let's not hammer the CPU
                            await Task.Delay(100);
                        }

                    }
                    catch (Exception ex)
                    {
                        // Catching per iteration keeps one faulty message or client from stopping
                        // the server; the loop just continues with the next pass.
                        _logger.LogError(ex, ex.Message);
                    }
                }

                _logger.LogInformation("TCP license server shutting down");

                _textTcpServer.Disconnect();

                // Remove any remaining licenses, preserving licensing count
                using (var scope = _serviceProvider.CreateScope())
                {
                    // The manager is resolved and disposed inside its own scope, so Shutdown runs
                    // on an instance that is released right afterwards.
                    using (LicensePoolManager pool_manager = scope.ServiceProvider.GetRequiredService<LicensePoolManager>())
                    {
                        pool_manager.Shutdown();
                    }
                }

            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.Message);
            }
        }

        private void KillZombieClients()
        {
            try
            {
                // A new scope gives a LicensePoolManager separate from those used by command
                // processing.
                using (var scope = _serviceProvider.CreateScope())
                {
                    var license_pool_manager = scope.ServiceProvider.GetRequiredService<LicensePoolManager>();

                    license_pool_manager.KillZombieClients();
                }
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Expects text shaped like "[name(args)]" and always answers "[name_ok(result)]" or
        /// "[name_fail(result)]". An empty message is treated as the client having closed, and that
        /// client is removed.
        /// </summary>
        private void ProcessClientMessage(int client_index, String received_text)
        {

            if (received_text.Length > 0)
            {
                Boolean found_command = false;
                String command_received_text = ExtractCommandName(received_text);

                ServerCommands command_received = ServerCommands.Grab;

                // The comparison ignores case, so "Grab", "GRAB" and "grab" all map to
                // ServerCommands.Grab.
                for (int command_index = 0; (command_index < COMMAND_NAMES.Length) && (found_command == false); command_index++)
                {
                    found_command = command_received_text.Equals(COMMAND_NAMES[command_index], StringComparison.InvariantCultureIgnoreCase);

                    if (found_command)
                    {
                        command_received = (ServerCommands)command_index;
                    }
                }

                Boolean is_command_success = false;
                String response_parameters = String.Empty;

                if (found_command)
                {
                    // Retrieve the client details.
                    ClientDetails client_details = TcpMessage.ReadClientDetails(received_text.Substring(command_received_text.Length + 2, received_text.Length - (command_received_text.Length + 4)));
                    // Look for optional parameters after client details
                    String[] optional_parameters = GetOptionalParameters(received_text.Substring(command_received_text.Length + 2, received_text.Length - (command_received_text.Length + 4)), client_details);

                    // process the incoming client command
                    (is_command_success, response_parameters) = ProcessClientCommand(client_details, command_received, optional_parameters);
                }
                else
                {
                    // A malformed frame yields an empty name, so the reply is "[_fail(Unknown
                    // Command)]".
                    response_parameters = "Unknown Command";
                }

                String command_response_text = is_command_success ? "ok" : "fail";

                _textTcpServer.Client(client_index).Send($"[{command_received_text}_{command_response_text}({response_parameters})]");

                _logger.LogDebug("{0}: {1}", client_index, received_text);
                _logger.LogDebug("{0}: {1}", client_index, $"[{command_received_text}_{command_response_text}({response_parameters})]");



            }
            else
            {
                _textTcpServer.DisconnectClient(client_index);

                _logger.LogInformation("Client {0} disconnected.", client_index);
            }
        }


        /// <summary>
        /// The pool is the source of truth: once a client with the same ID is found, its stored
        /// details replace the ones parsed from the request. Every command, even a failed one, then
        /// stamps LastCheck with the current UTC time on whichever object is used.
        /// </summary>
        private (Boolean, String) ProcessClientCommand(ClientDetails client_details, ServerCommands command_received, string[] optional_parameters)
        {

            using (var scope = _serviceProvider.CreateScope())
            {
                LicensePoolManager license_pool_manager = scope.ServiceProvider.GetRequiredService<LicensePoolManager>();

                // If client exists in license pool
                ClientDetails found_client_details = license_pool_manager.FindClientFromID(client_details.ID);

                Boolean is_client_connected = found_client_details != null;

                // If already connected, use the existing IDs
                if (is_client_connected)
                {
                    client_details = found_client_details; // replace details from TCP request with details from license pool
                }

                ((LicensingRequestModel)client_details).LastCheck = DateTimeOffset.UtcNow;

                Boolean is_command_success = true;
                string command_result = String.Empty;

                switch (command_received)
                {
                    case ServerCommands.Grab:
                        // Success is passed by ref so that GrabLicense can set it to false and
                        // report the failure in its returned text.
                        command_result = license_pool_manager.GrabLicense(is_client_connected, optional_parameters, client_details, ref is_command_success);
                        break;

                    case ServerCommands.Heartbeat:
                        if (is_client_connected)
                        {
                            _logger.LogInformation("Heartbeat message successful for client {0}", client_details.ID);

                            command_result = TcpMessage.WriteClientDetails(client_details);

                        }
                        else
                        {
                            _logger.LogWarning("Heartbeat message failed for client {0}", client_details.ID);

                            command_result = "Not Connected";
                            is_command_success = false;
                        }
                        break;

                    case ServerCommands.Release:
                        if (is_client_connected)
                        {
                            // The details are serialised before DisconnectClient runs, so the
                            // reply reflects the client as it was before release.
                            command_result = TcpMessage.WriteClientDetails(client_details);

                            license_pool_manager.DisconnectClient(client_details);
                        }
                        else
                        {
                            command_result = "Not Connected";
                            is_command_success = false;
                        }
                        break;

                    case ServerCommands.ServerInfo:
                        command_result = GetServerInfo();
                        break;


                    case ServerCommands.GetFile:
                        (LicenseKey? license_key, string pool_file_path) = license_pool_manager.GetFile(client_details, is_client_connected);
    
                            // An empty result here still counts as success, because
                            // is_command_success keeps its initial true.
                            command_result = license_key == null ? "" : TcpMessage.WriteLicenseKey(license_key);
                        break;

                    case ServerCommands.ListClients:
                        command_result = license_pool_manager.GetClientList();
                        break;

                    case ServerCommands.Test:
                        command_result = "polo";
                        break;
                }


                return (is_command_success, command_result);

            }

        }
        /// <summary>
        /// Returns an empty string whenever the brackets are missing or there is no "(", so for
        /// "[grab]" the name is "" and the command is unknown.
        /// </summary>
        private String ExtractCommandName(String command_text)
        {
            /*
             * Accepted commands are enclosed within [ ]
             * for example, "[ListClients(whatever)]", "ListClients" is extracted
             */

            string command_name = "";
            if (command_text.StartsWith("[") && command_text.EndsWith("]"))
            {
                int brace_index = command_text.IndexOf('(');

                if (brace_index > -1)
                {
                    // Starts after "[" and stops before "(", so "[ListClients(x)]" gives
                    // Substring(1, 11), which is "ListClients".
                    command_name = command_text.Substring(1, brace_index - 1);
                }
            }

            return command_name;
        }
        private String GetServerInfo()
        {

            Dictionary<String, String> server_info = new Dictionary<string, string>()
            {

                {"Server Name", _serverInfo.ServerNameWithDomain },
                {"Server data path", _appFolders.ServerDataPath},
                {"Pool data path", _appFolders.PoolDataPath},
                {"Log file", _appFolders.LogFilePath},
                {"License server port", _serverSettings.LicenseServerPort.ToString()},
                {"Web server scheme", _serverSettings.WebServerScheme()},
                {"Web server port", _serverSettings.WebServerPort.ToString()},

            };


            // Produces a single comma-separated line of quoted entries, for example "Server
            // Info","Server Name: host","License server port: 5000",…
            return "\"Server Info\"," + string.Join(",", server_info.Select(kvp => $"\"{kvp.Key}: {kvp.Value}\""));
        }


        /// <summary>
        /// The first five comma-separated fields are the client details that
        /// TcpMessage.ReadClientDetails parses. Anything after them is returned in order, so seven
        /// fields give a two-element array holding fields 5 and 6.
        /// </summary>
        private String[] GetOptionalParameters(String parameter_string, ClientDetails client_details)
        {
            const int NB_ARGUMENTS = 5;

            string[] client_info = parameter_string.SplitExtended(",", true, -1, StringComparison.CurrentCulture, '"').ToArray();

            // Math.Max keeps the size at zero when fewer than five fields arrive, so a short
            // request gives an empty array rather than a negative length.
            string[] optional_parameters = new String[Math.Max(0, client_info.Length - NB_ARGUMENTS)];

            int optional_parm_index = 0;
            for (int client_info_index = NB_ARGUMENTS; client_info_index < client_info.Length; ++client_info_index)
            {
                optional_parameters[optional_parm_index] = client_info[client_info_index];

                optional_parm_index++;
            }

            return optional_parameters;
        }

        /// <summary>
        /// Only cancels the shared token, which makes the background loop exit; the flag makes
        /// later calls do nothing.
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
            if (_isDisposed == false)
            {
                if (disposing)
                {
                    _stoppingCts.Cancel();
                }

                _isDisposed = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            // Dispose(true) has already done all the cleanup, so finalization is not needed.
            GC.SuppressFinalize(this);
        }
    }
}
