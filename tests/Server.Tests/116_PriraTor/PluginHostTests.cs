/*
 * Runs the plug-in host as a separate dotnet process and follows it through its whole life. The
 * test serves the logger service over gRPC, starts a sleeping process as the parent, and hands
 * both to the host on its command line. It reads the host's log messages to learn the port the
 * host serves on, asks the host's plug-in service for the test plug-in's manifest, then ends the
 * parent and expects the host to exit. Both processes are kept in fields so Dispose can stop them
 * when an assertion fails part way.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;
using Grpc.Net.Client;
using PriraTor.Grpc;
using PriraTor.PluginHost.Shared;
using PriraTor.PluginHost.Shared.ApplicationServices;
using PriraTor.PluginHost.Shared.ApplicationServices.Contracts;
using PriraTor.PluginHost.Shared.PluginHostServices;
using ProtoBuf.Grpc;
using ProtoBuf.Grpc.Client;
using Server.Tests.Common;

namespace Server.Tests.PluginHost;

/// <summary>
/// Starts the plug-in host program as the server would for a plug-in: the test serves the application's
/// logger service on the port the host is given, and a sleeping process stands for the host's parent.
/// </summary>
public sealed class PluginHostTests : IDisposable
{
    private Process? _parent;
    private Process? _host;

    public void Dispose()
    {
        Programs.Stop(_host);
        Programs.Stop(_parent);
    }

    [Fact]
    public async Task Host_connects_back_serves_the_plugin_and_ends_when_its_parent_ends()
    {
        var application_port = Programs.FreePort();
        var logger_service = new RecordingLoggerService();
        // The port is chosen before the server starts, because the same number goes into the
        // host's ApplicationPort option.
        var application_server = new GrpcServer<ILoggerService>(application_port, logger_service);
        application_server.Start();
        try
        {
            var output = new StringBuilder();
            // The sleep keeps the parent alive longer than the test needs. Its ending, and not any
            // timeout, is what should make the host exit later.
            _parent = Programs.Start("sleep", "120", output);
            var arguments = CommandLineArguments.FromOptions(new PluginHostOptions
            {
                AssemblyPath = Path.Combine(AppContext.BaseDirectory, "Server.Tests.TestPlugin.dll"),
                ParentProcessId = _parent.Id,
                ReadyEventWaitHandleName = "ready",
                PortMemoryMapFileName = "port",
                ApplicationPort = application_port,
            });
            var host_dll = Path.Combine(Programs.OutputFolder("116_PriraTor", "net10.0-windows"), "PriraTor.PluginHost.dll");
            // The host is run through the dotnet host from its build output. The DLL path is
            // quoted in case it contains spaces.
            _host = Programs.Start(Programs.DotnetHost, $"\"{host_dll}\" {arguments}", output);

            // The host logs through the application's logger service, and tells the port it serves on.
            Assert.True(Programs.WaitUntil(() => logger_service.Messages.Any(m => m.Contains("Client started on port")), TimeSpan.FromSeconds(30)),
                output + string.Join("\n", logger_service.Messages));
            Assert.Contains("Connected to application services", logger_service.Messages);
            // The port is the run of digits at the end of the first "Client started on port"
            // message. For example, "Client started on port 50123" gives 50123.
            var host_port = int.Parse(Regex.Match(logger_service.Messages.First(m => m.Contains("Client started on port")), @"\d+$").Value);

            // The plug-in service reads the plug-in assembly and answers with its manifest.
            using (var channel = GrpcChannel.ForAddress($"http://localhost:{host_port}"))
            {
                var manifest = channel.CreateGrpcService<IPluginService>().GenerateManifest();
                // The error message is passed so that a failed call shows the host's reason in the
                // test output.
                Assert.True(manifest.IsSuccess, manifest.ErrorInfo?.Message);
                Assert.Equal("Server.Tests.TestPlugin.TestPlugin", manifest.Value.Plugin.TypeName);
                Assert.True(manifest.Value.Plugin.SupportsUpload);
                Assert.False(manifest.Value.Plugin.SupportsJobImport);
            }

            // Ending the parent is the step under test. Clearing the field stops Dispose from
            // stopping it a second time. The host then has 20 seconds to notice and exit.
            Programs.Stop(_parent);
            _parent = null;
            Assert.True(_host.WaitForExit(20000), output.ToString());
        }
        finally
        {
            // Shutdown runs in finally so the server's port is freed even when an assertion above
            // fails.
            await application_server.Shutdown();
        }
    }

    private sealed class RecordingLoggerService : ILoggerService
    {
        /// <summary>
        /// A concurrent queue is used because gRPC calls arrive on server threads while the test
        /// polls. Messages returns a snapshot array, so the test's LINQ queries never enumerate a
        /// collection that is still changing.
        /// </summary>
        private readonly ConcurrentQueue<string> _messages = new();

        public IReadOnlyCollection<string> Messages => _messages.ToArray();

        public Task LogMessage(LogMessageRequest request, CallContext context = default)
        {
            _messages.Enqueue(request.Message);
            return Task.CompletedTask;
        }

        public Task<IsLogLevelEnabledResult> IsEnabled(IsLogLevelEnabledRequest request)
        {
            // Every level is answered as enabled, so a level check never holds back a message on
            // this side.
            return Task.FromResult(new IsLogLevelEnabledResult { IsEnabled = true });
        }
    }
}
