/*
 * Runs the built connector host as its own dotnet process and checks it end to end. The test first
 * starts a gRPC server that records log messages, then passes that server's bound port, the id of
 * a sleeping process as the parent, and a connector assembly path to the host as command-line
 * arguments. It polls the recorded messages for the host's start line, reads the port from it, and
 * asks a code-first client on that port for the manifest. Killing the sleeping process must then
 * end the host.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Text.RegularExpressions;
using Grpc.Core;
using PriraTor.ConnectorHost.Shared;
using PriraTor.ConnectorHost.Shared.ApplicationServices;
using PriraTor.ConnectorHost.Shared.ApplicationServices.Contracts;
using PriraTor.ConnectorHost.Shared.ConnectorHostServices;
using ProtoBuf.Grpc;
using ProtoBuf.Grpc.Server;
using Client_GrpcClientFactory = ProtoBuf.Grpc.Client.GrpcClientFactory;

namespace Connectors.Tests.ConnectorHost;

/// <summary>
/// Starts the connector host program from its own output folder as its parent does (the README's way): the test
/// serves the application's logger service on the port the host is given, and a sleeping process stands for the parent.
/// </summary>
public sealed class ProgramTests
{
    [Fact]
    public async Task Host_started_by_its_parent_logs_its_port_serves_the_connector_there_and_ends_with_the_parent()
    {
        var logger = new RecordingLoggerService();
        // Port 0 lets the system pick a free port, so the server is started before the arguments
        // are built and BoundPort is read from it.
        var application = new Server { Ports = { new ServerPort("127.0.0.1", 0, ServerCredentials.Insecure) } };
        application.Services.AddCodeFirst(logger);
        application.Start();
        using var parent = Process.Start("sleep", "120");
        var arguments = CommandLineArguments.FromOptions(new ConnectorHostOptions
        {
            AssemblyPath = typeof(PriraTor.Connectors.CsvCreator.Client.Connector).Assembly.Location,
            ParentProcessId = parent.Id,
            ReadyEventWaitHandleName = "ready",
            PortMemoryMapFileName = "port",
            ApplicationPort = application.Ports.First().BoundPort
        });
        var test_output = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
        // test_output.Parent.Name is reused as the configuration folder, so the host is taken from
        // the same build configuration as the tests; the five Parent steps climb from the test
        // output folder to the folder that holds the host project.
        var host_dll = Path.Combine(test_output.Parent!.Parent!.Parent!.Parent!.Parent!.FullName, "222_PriraTorConnectorHost", "bin",
            test_output.Parent.Name, "net10.0-windows", "PriraTor.ConnectorHost.dll");
        using var host = Process.Start(new ProcessStartInfo("dotnet", $"\"{host_dll}\" {arguments}") { RedirectStandardError = true })!;
        try
        {
            var started = () => logger.Messages.FirstOrDefault(m => m.StartsWith("Connector host started on port"));
            // Polls every 100 ms for at most 300 rounds, about 30 seconds, and stops early if the
            // host has died; the assert message then shows the host's standard error, or the
            // logged lines if it is still running.
            for (var waited = 0; started() is null && !host.HasExited && waited < 300; waited++)
                await Task.Delay(100);
            Assert.True(started() is not null, host.HasExited ? await host.StandardError.ReadToEndAsync() : string.Join("\n", logger.Messages));

            // The port is the trailing digits of the start line, e.g. "Connector host started on
            // port 50123" gives 50123.
            var channel = new Channel($"localhost:{Regex.Match(started()!, @"\d+$").Value}", ChannelCredentials.Insecure);
            var manifest = Client_GrpcClientFactory.CreateGrpcService<IConnectorHostService>(channel).GenerateManifest();
            Assert.True(manifest.IsSuccess, manifest.ErrorInfo?.Message);
            Assert.Contains(manifest.Value!.ClientConnectors, connector => connector.Id == "CSV Creator");
            await channel.ShutdownAsync();

            parent.Kill();
            // WaitForExit returns false if the host is still running after 20 seconds, which fails
            // the test.
            Assert.True(host.WaitForExit(20_000));
        }
        finally
        {
            // Runs even after a failed assert, so neither the host nor the sleep process outlives
            // the test.
            if (!host.HasExited) host.Kill();
            if (!parent.HasExited) parent.Kill();
            await application.ShutdownAsync();
        }
    }

    /// <summary>
    /// Logger service served to the host: messages go into a concurrent queue because gRPC calls
    /// arrive on server threads while the test polls it, and IsEnabled reports every level as
    /// enabled.
    /// </summary>
    private sealed class RecordingLoggerService : ILoggerService
    {
        public ConcurrentQueue<string> Messages { get; } = new();

        public Task LogMessage(LogMessageRequest request, CallContext context = default)
        {
            Messages.Enqueue(request.Message);
            return Task.CompletedTask;
        }

        public Task<IsLogLevelEnabledResult> IsEnabled(IsLogLevelEnabledRequest request) => Task.FromResult(new IsLogLevelEnabledResult { IsEnabled = true });
    }
}
