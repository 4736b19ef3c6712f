/*
 * Sets up a pair of gRPC endpoints for one test. One is a local server answering the application
 * services the connector host calls back into; the other is the host's own server, started for one
 * connector assembly through the same CreateServer the host program uses. The host gets a channel
 * to the first server and a cancellation source, and tests reach it through Client<T>. Dispose
 * cancels that source and waits for both sides to shut down.
 */
using Grpc.Core;
using PriraTor.ConnectorHost.Shared.ApplicationServices;
using PriraTor.ConnectorHost.Shared.ApplicationServices.Contracts;
using ProtoBuf.Grpc;
using ProtoBuf.Grpc.Server;
using Client_GrpcClientFactory = ProtoBuf.Grpc.Client.GrpcClientFactory;

namespace Connectors.Tests.ConnectorHost;

/// <summary>
/// Plays the parent process: serves the application services the host calls back on 127.0.0.1,
/// starts the host's server for one connector assembly the way its Program does, and hands out
/// clients of the host's services.
/// </summary>
public sealed class ConnectorHostFixture : IDisposable
{
    private readonly Server _applicationServer;
    private readonly Channel _applicationChannel;
    private readonly CancellationTokenSource _cts = new();
    private readonly PriraTor.ConnectorHost.GrpcServer _hostServer;
    private readonly Channel _hostChannel;

    public ConnectorHostFixture(string assembly_path)
    {
        // Port 0 lets the operating system choose a free port, which BoundPort reports once Start
        // has run.
        _applicationServer = new Server { Ports = { new ServerPort("127.0.0.1", 0, ServerCredentials.Insecure) } };
        // Code-first registration serves the one instance under every service interface it
        // implements.
        _applicationServer.Services.AddCodeFirst(new ApplicationServices(LocalSettings));
        _applicationServer.Start();

        _applicationChannel = new Channel($"127.0.0.1:{_applicationServer.Ports.First().BoundPort}", ChannelCredentials.Insecure);

        // The cancellation source is shared with the host, so either Dispose or the host itself
        // can cancel it; the out value is discarded.
        _hostServer = PriraTor.ConnectorHost.Program.CreateServer(assembly_path, _applicationChannel, _cts, out _);
        _hostServer.Start();

        // The host picks its own port, read back from Port after Start.
        _hostChannel = new Channel($"localhost:{_hostServer.Port}", ChannelCredentials.Insecure);
    }

    /// <summary>
    /// Starts empty per fixture; the host's Get calls read from it and its Set calls write into it.
    /// </summary>
    public Dictionary<string, string> LocalSettings { get; } = new();

    /// <summary>
    /// True once the shared source is cancelled, by Dispose or by the host.
    /// </summary>
    public bool Stopped => _cts.IsCancellationRequested;

    /// <summary>
    /// Each call builds a new code-first client proxy over the one host channel.
    /// </summary>
    public T Client<T>() where T : class => Client_GrpcClientFactory.CreateGrpcService<T>(_hostChannel);

    public void Dispose()
    {
        // Cancelling first asks the host to stop, then the host, both channels and the application
        // server go down in that order. Each wait is capped at ten seconds, and a timed-out Wait
        // returns false instead of throwing.
        _cts.Cancel();
        _hostServer.WaitForShutdown().Wait(TimeSpan.FromSeconds(10));
        _hostChannel.ShutdownAsync().Wait(TimeSpan.FromSeconds(10));
        _applicationChannel.ShutdownAsync().Wait(TimeSpan.FromSeconds(10));
        _applicationServer.ShutdownAsync().Wait(TimeSpan.FromSeconds(10));
    }

    private sealed class ApplicationServices(Dictionary<string, string> local_settings)
        : ILoggerService, ILocalSettingService, IDocumentCombinerService, IReplacePlaceholderService
    {
        /// <summary>
        /// Messages are dropped, yet IsEnabled reports every level as on.
        /// </summary>
        public Task LogMessage(LogMessageRequest request, CallContext context = default) => Task.CompletedTask;

        public Task<IsLogLevelEnabledResult> IsEnabled(IsLogLevelEnabledRequest request) => Task.FromResult(new IsLogLevelEnabledResult { IsEnabled = true });

        /// <summary>
        /// An unknown key answers with an empty string, not an error; the value converts into a
        /// successful Result.
        /// </summary>
        public Result<string> Get(GetLocalSettingRequest request) => local_settings.TryGetValue(request.Key, out var value) ? value : string.Empty;

        public Result<bool> Set(SetLocalSettingRequest request)
        {
            local_settings[request.Key] = request.Value;
            return true;
        }

        /// <summary>
        /// The exception converts into a failed Result, so every merge request fails.
        /// </summary>
        public Result<bool> MergeDocuments(MergeDocumentsRequest request) => new InvalidOperationException("No document combiner in this parent");

        /// <summary>
        /// The text comes back unchanged, placeholders included.
        /// </summary>
        public Result<string> ReplacePlaceholders(ReplacePlaceholdersRequest request) => request.InputText;
    }
}
