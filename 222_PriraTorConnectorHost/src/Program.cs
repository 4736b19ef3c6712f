using System.Diagnostics;
using System.IO.MemoryMappedFiles;
using Grpc.Core;
using Microsoft.Extensions.Logging;
using PriraTor.ConnectorHost.Client;
using PriraTor.ConnectorHost.Shared;
using PriraTor.ConnectorHost.Shared.ApplicationServices;
using Client_GrpcClientFactory = ProtoBuf.Grpc.Client.GrpcClientFactory;

namespace PriraTor.ConnectorHost;

/// <summary>
/// The connector host process, started by its parent with the arguments CommandLineArguments
/// writes: it serves the connectors of one assembly over gRPC on a loopback port, reaches the
/// parent's application services on ApplicationPort, hands its own port back through the named
/// memory map and sets the named ready event (on Windows; elsewhere it logs the port), and stops
/// when the parent exits or Kill is called.
/// </summary>
internal static class Program
{
    private static async Task Main(string[] args)
    {
        var options = CommandLineArguments.ToOptions(args);

        using var cts = new CancellationTokenSource();

        var parent_process = Process.GetProcessById(options.ParentProcessId);
        parent_process.EnableRaisingEvents = true;
        parent_process.Exited += (s, e) => cts.Cancel();

        var channel = new Channel($"localhost:{options.ApplicationPort}", ChannelCredentials.Insecure);

        var server = CreateServer(options.AssemblyPath, channel, cts, out var logger);

        // Named events and memory maps exist on Windows only: elsewhere the parent learns the port from the
        // "Connector host started" log message it receives.
        if (!OperatingSystem.IsWindows())
        {
            server.Start();
            logger.LogInformation("Connector host started on port {port}", server.Port);
        }
        else using (var ready_event_wait_handle = EventWaitHandle.OpenExisting(options.ReadyEventWaitHandleName))
        {
            try
            {
                server.Start();
                logger.LogInformation("Connector host started on port {port}", server.Port);

                // The port is written as a four-byte int at offset zero.
                using var port_memory_mapped_file = MemoryMappedFile.OpenExisting(options.PortMemoryMapFileName, MemoryMappedFileRights.Write);
                using var port_memory_mapped_view_accessor = port_memory_mapped_file.CreateViewAccessor(0, 0, MemoryMappedFileAccess.Write);
                port_memory_mapped_view_accessor.Write(0, server.Port);
            }
            finally
            {
                // Set even when start-up fails, so the parent never waits forever.
                ready_event_wait_handle.Set();
            }
        }

        await server.WaitForShutdown().ConfigureAwait(false);
    }

    /// <summary>
    /// Creates the host's services over the parent's application services and the server that
    /// serves them; cancelling the token stops the server.
    /// </summary>
    internal static GrpcServer CreateServer(string assembly_path, ChannelBase application_channel, CancellationTokenSource cts, out ILogger logger)
    {
        var logger_service = Client_GrpcClientFactory.CreateGrpcService<ILoggerService>(application_channel);
        var local_setting_service = Client_GrpcClientFactory.CreateGrpcService<ILocalSettingService>(application_channel);
        var document_combiner_service = Client_GrpcClientFactory.CreateGrpcService<IDocumentCombinerService>(application_channel);
        var replace_placeholder_service = Client_GrpcClientFactory.CreateGrpcService<IReplacePlaceholderService>(application_channel);

        logger = new LoggerClientAdapter(logger_service);

        var connector_factory = new ConnectorFactory(assembly_path,
                                                     new ConnectorServiceCollectionFactory(document_combiner_service, local_setting_service),
                                                     logger);
        var context_factory = new ConnectorContextFactory(replace_placeholder_service, logger);
        var connector_invoker = new ConnectorInvoker(connector_factory, context_factory);

        var server = new GrpcServer(logger,
                                    new ConnectorHostService(assembly_path, cts, logger),
                                    new ConnectorService(connector_factory, context_factory, logger),
                                    new JobImportDocumentService(connector_invoker, logger),
                                    new JobOutputDocumentService(connector_invoker, logger),
                                    new KfiBrowseService(connector_invoker, logger),
                                    new UploadDocumentService(connector_invoker, logger));

        cts.Token.Register(server.Stop);

        return server;
    }
}
