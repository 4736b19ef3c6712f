/*
 * Runs a plug-in host as a child of another process and ties its lifetime to that parent. It
 * connects back to the parent's gRPC services on localhost and builds one plug-in pipeline that
 * six services share: a factory, a scope factory and an invoker. It then serves those services
 * from its own gRPC server, reports the server's port and waits for shutdown. A single
 * cancellation token stops the server. The parent's exit cancels it, and PluginService is also
 * handed the token source.
 */
using PriraTor.PluginHost.Shared;
using System;
using System.IO.MemoryMappedFiles;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using PriraTor.PluginHost.Shared.ApplicationServices;
using Microsoft.Extensions.Logging;
using ProtoBuf.Grpc.Client;
using Client_GrpcClientFactory = ProtoBuf.Grpc.Client.GrpcClientFactory;
using Grpc.Core;


namespace PriraTor.PluginHost
{
    internal class Program
    {
        private static async Task Main(string[] args)
        {
            // Both calls must run before any window is created, or Windows Forms throws. Windows Forms
            // is there on Windows only: elsewhere the host runs without it (no plug-in dialogs).
            if (OperatingSystem.IsWindows())
            {
                InitialiseWindowsForms();
            }

            // The options carry the parent's process id, the application port and the plug-in
            // assembly path. On Windows they also carry the names of the ready event and the port
            // memory map.
            var options = CommandLineArguments.ToOptions(args);
            var cts = new CancellationTokenSource();

            try
            {
                var parentProcess = System.Diagnostics.Process.GetProcessById(options.ParentProcessId);
                if (parentProcess is null)
                {
                    throw new Exception($"Parent process not found: PID={options.ParentProcessId}");
                }
                // Without EnableRaisingEvents the Exited event never fires. Cancelling on exit
                // stops the server through the registration below, so the host ends with its
                // parent.
                parentProcess.EnableRaisingEvents = true;
                parentProcess.Exited += (s, e) =>
                {
                    cts.Cancel();
                };

                // All four client proxies below share this one plain-text channel to the parent's
                // port on localhost.
                var channel = new Grpc.Core.Channel($"localhost:{options.ApplicationPort}", Grpc.Core.ChannelCredentials.Insecure);

                var loggerService = Client_GrpcClientFactory.CreateGrpcService<ILoggerService>(channel);
                var adhocSettingService = Client_GrpcClientFactory.CreateGrpcService<IAdhocSettingService>(channel);
                var documentCombinerService = Client_GrpcClientFactory.CreateGrpcService<IDocumentCombinerService>(channel);
                var replacePlaceholderService = Client_GrpcClientFactory.CreateGrpcService<IReplacePlaceholderService>(channel);

                // Log calls go to the parent through its logger service, so host messages appear
                // on the parent's side.
                var logger = new LoggerClientAdapter(loggerService);
                logger.LogInformation("Connected to application services");

                var pluginFactory = new PluginFactory(options.AssemblyPath, logger);
                var pluginScopeFactory = new PluginScopeFactory(
                    adhocSettingService,
                    documentCombinerService,
                    replacePlaceholderService,
                    logger);
                // This one invoker is the only route from the six services to the plug-ins.
                var pluginInvoker = new PluginInvoker(pluginFactory, pluginScopeFactory, logger);
                var services = new object[]
                {
                    new PluginService(options.AssemblyPath, pluginInvoker, cts, logger),
                    new ImportService(pluginInvoker, logger),
                    new OutputService(pluginInvoker, logger),
                    new BrowseService(pluginInvoker, logger),
                    new ValidationService(pluginInvoker, logger),
                    new UploadService(pluginInvoker, logger),
                };

                var server = new GrpcServer(logger, services);

                // If the token is already cancelled, for example because the parent has already
                // exited, Stop runs at once during Register.
                cts.Token.Register(server.Stop);

                // Named events and memory maps exist on Windows only: elsewhere the parent learns the
                // port from the "Client started" log message it receives.
                if (!OperatingSystem.IsWindows())
                {
                    server.Start();
                    logger.LogInformation("Client started on port {port}", server.Port);
                }
                else using (var readyEventWaitHandle = EventWaitHandleAcl.OpenExisting(options.ReadyEventWaitHandleName, EventWaitHandleRights.Modify))
                {
                    // The finally releases the parent waiting on the ready event even when Start
                    // or the port write throws, so the parent is not left blocked.
                    try
                    {
                        server.Start();
                        logger.LogInformation("Client started on port {port}", server.Port);

                        // Signal the Application that we are ready
                        using (var portMemoryMappedFile = MemoryMappedFile.OpenExisting(options.PortMemoryMapFileName, MemoryMappedFileRights.Write))
                        {
                            // A size of 0 maps from offset 0 to the end of the map. The map must
                            // be large enough to hold server.Port at offset 0.
                            using (var portMemoryMappedViewAccessor = portMemoryMappedFile.CreateViewAccessor(0, 0, MemoryMappedFileAccess.Write))
                            {
                                portMemoryMappedViewAccessor.Write(0, server.Port);
                            }
                        }
                    }
                    finally
                    {
                        // The event is set only after the port is written, so a parent that reads
                        // the map once the event fires sees the port.
                        readyEventWaitHandle.Set();
                    }
                }

                // Returns once the server shuts down, for example after Stop runs through the
                // cancellation registration.
                await server.WaitForShutdown().ConfigureAwait(false);
            }
            finally
            {
                // Disposed only after the server has finished, so no late cancellation reaches a
                // disposed source.
                cts?.Dispose();
            }
        }

        /// <summary>
        /// Kept out of Main so that Main runs where the Windows Forms assembly can't be loaded.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void InitialiseWindowsForms()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
        }
    }
}
