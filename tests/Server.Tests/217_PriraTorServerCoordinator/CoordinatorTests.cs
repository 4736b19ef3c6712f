using System.Diagnostics;
using System.Text;
using PriraTor.Grpc;
using Server.Tests.Common;

namespace Server.Tests.Coordinator;

/// <summary>
/// Runs the coordinator program from a copy of its output folder, where a script stands in for the
/// server executable the coordinator starts beside itself (PriraTor.Console.exe). The test process
/// serves the worker's gRPC service on the worker port, as the server does when started as a worker.
/// </summary>
public sealed class CoordinatorTests : IDisposable
{
    private readonly string _folder = Directory.CreateTempSubdirectory("coordinator-").FullName;
    private Process? _coordinator;

    public void Dispose()
    {
        Programs.Stop(_coordinator);
        foreach (var line in StartedWorkers())
        {
            try { Process.GetProcessById(line.Pid).Kill(); } catch (ArgumentException) { }
        }
        Directory.Delete(_folder, true);
    }

    [Fact]
    public async Task Coordinator_starts_the_worker_with_its_ports_restarts_it_and_asks_it_over_grpc_to_end()
    {
        // Instance 2 of the routing service: the ports are instance 1's from the config file plus 2.
        var base_port = FreeBasePort();
        var coordinator_port = base_port + 2;
        var worker_port = base_port + 3;
        CopyCoordinator(base_port, "exec sleep 60");

        var worker = new FakeWorkerService(() => KillStartedWorkers());
        var worker_server = new GrpcServer<IWorkerService>(worker_port, worker);
        worker_server.Start();
        try
        {
            var output = new StringBuilder();
            _coordinator = Programs.Start(Path.Combine(_folder, "PriraTor.Server.Coordinator"), "-Instance 2", output, _folder);

            Assert.True(Programs.WaitUntil(() => StartedWorkers().Count == 1, TimeSpan.FromSeconds(20)), output.ToString());
            var first = StartedWorkers()[0];
            Assert.Matches($@"^-SpawnWorker {coordinator_port} {worker_port} {_coordinator.Id} Global\\[0-9a-f-]{{36}} -Instance 2$", first.Arguments);

            // The coordinator serves its own gRPC service on the coordinator port.
            var coordinator_client = new GrpcClient<ICoordinatorService>(coordinator_port);
            coordinator_client.Connect();
            coordinator_client.Service.HeartBeat();
            coordinator_client.Disconnect();

            // A worker that ends is started again, with a new ready-event name.
            Process.GetProcessById(first.Pid).Kill();
            Assert.True(Programs.WaitUntil(() => StartedWorkers().Count == 2, TimeSpan.FromSeconds(20)), output.ToString());
            var second = StartedWorkers()[1];
            Assert.NotEqual(first.Pid, second.Pid);
            Assert.NotEqual(first.Arguments, second.Arguments);

            // Stopping the coordinator asks the worker over gRPC to end, and the worker is not started again.
            Process.Start("kill", $"-TERM {_coordinator.Id}")!.WaitForExit();
            Assert.True(_coordinator.WaitForExit(20000), output.ToString());
            Assert.Equal(1, worker.KillCalls);
            Assert.Equal(0, _coordinator.ExitCode);
            Assert.Equal(2, StartedWorkers().Count);
        }
        finally
        {
            await worker_server.Shutdown();
        }
    }

    [Fact]
    public void Integration_service_without_its_own_ports_takes_the_routing_ports_plus_500_and_the_instance_offset()
    {
        var base_port = FreeBasePort();
        CopyCoordinator(base_port, "exec sleep 60");

        var output = new StringBuilder();
        _coordinator = Programs.Start(Path.Combine(_folder, "PriraTor.Server.Coordinator"), "-Service Integration -Instance 2", output, _folder);

        Assert.True(Programs.WaitUntil(() => StartedWorkers().Count == 1, TimeSpan.FromSeconds(20)), output.ToString());
        Assert.StartsWith($"-SpawnWorker {base_port + 502} {base_port + 503} {_coordinator.Id} ", StartedWorkers()[0].Arguments);
        Assert.EndsWith(" -Service Integration -Instance 2", StartedWorkers()[0].Arguments);
    }

    [Fact]
    public void A_worker_that_keeps_failing_is_started_seven_times_within_a_minute_then_the_coordinator_stops()
    {
        var base_port = FreeBasePort();
        CopyCoordinator(base_port, "exit 1");

        var output = new StringBuilder();
        _coordinator = Programs.Start(Path.Combine(_folder, "PriraTor.Server.Coordinator"), "", output, _folder);

        var ended = _coordinator.WaitForExit(30000);
        // Waits for the end of the redirected output as well.
        _coordinator.WaitForExit();
        Assert.True(ended, output.ToString());
        Assert.Equal(7, StartedWorkers().Count);
        Assert.Contains("Too many worker restarts, stopping Coordinator", output.ToString());
    }

    [Fact]
    public void The_real_server_is_started_as_the_worker_and_restarted_when_it_stops_at_its_licence_check()
    {
        var base_port = FreeBasePort();
        var common_data = Directory.CreateDirectory(Path.Combine(_folder, "CommonData")).FullName;
        CopyCoordinator(base_port, "exit 1");
        // PriraTor.Console.exe is the server's own apphost (094), run from its output folder.
        var worker = Path.Combine(_folder, "PriraTor.Console.exe");
        File.Delete(worker);
        File.CreateSymbolicLink(worker, Path.Combine(Programs.OutputFolder("094_part", "net10.0-windows"), "PriraTor.Console"));

        var output = new StringBuilder();
        _coordinator = Programs.Start(Path.Combine(_folder, "PriraTor.Server.Coordinator"), $"-Instance 2 -CommonData {common_data} -Debug", output, _folder);

        // Each worker is the server in worker mode; without a licence it ends with 1, and the
        // coordinator starts it again until it gives up.
        var ended = _coordinator.WaitForExit(120_000);
        // Waits for the end of the redirected output as well.
        _coordinator.WaitForExit();
        var text = output.ToString();
        Assert.True(ended, text);
        var starts = System.Text.RegularExpressions.Regex.Matches(text,
            $@"Starting process '[^']*PriraTor\.Console\.exe' with arguments '-SpawnWorker {base_port + 2} {base_port + 3} {_coordinator.Id} Global\\[0-9a-f-]{{36}} -Instance 2 -CommonData {System.Text.RegularExpressions.Regex.Escape(common_data)} -Debug'");
        Assert.Equal(7, starts.Count);
        // Each start ran the server itself (instance 2's server name), which logged its command line
        // and ended at the licence check.
        Assert.Equal(7, System.Text.RegularExpressions.Regex.Matches(text, @"Command line: '[^']*PriraTor\.Console\.dll -SpawnWorker ").Count);
        Assert.Equal(7, System.Text.RegularExpressions.Regex.Matches(text, @"Your PriraTor Server2 is not currently licensed\.").Count);
        Assert.Contains("Too many worker restarts, stopping Coordinator", text);
    }

    private void CopyCoordinator(int base_port, string worker_ending)
    {
        var output_folder = Programs.OutputFolder("217_PriraTorServerCoordinator", "net10.0");
        foreach (var file in Directory.GetFiles(output_folder, "*", SearchOption.AllDirectories))
        {
            var target = Path.Combine(_folder, Path.GetRelativePath(output_folder, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target)!);
            File.Copy(file, target);
        }
        File.SetUnixFileMode(Path.Combine(_folder, "PriraTor.Server.Coordinator"), (UnixFileMode)0b111_101_101);

        var config = Path.Combine(_folder, "PriraTor.Server.Coordinator.dll.config");
        File.WriteAllText(config, File.ReadAllText(config)
            .Replace("key=\"coordinatorPort\" value=\"32390\"", $"key=\"coordinatorPort\" value=\"{base_port}\"")
            .Replace("key=\"workerPort\" value=\"32391\"", $"key=\"workerPort\" value=\"{base_port + 1}\""));

        // The stand-in server: notes its process id and arguments, then waits or fails.
        var worker = Path.Combine(_folder, "PriraTor.Console.exe");
        File.WriteAllText(worker, "#!/bin/sh\nprintf '%s %s\\n' \"$$\" \"$*\" >> \"$(dirname \"$0\")/workers.txt\"\n" + worker_ending + "\n");
        File.SetUnixFileMode(worker, (UnixFileMode)0b111_101_101);
    }

    private List<(int Pid, string Arguments)> StartedWorkers()
    {
        var file = Path.Combine(_folder, "workers.txt");
        if (!File.Exists(file))
        {
            return [];
        }
        return File.ReadAllLines(file)
            .Where(line => line.Contains(' '))
            .Select(line => (int.Parse(line[..line.IndexOf(' ')]), line[(line.IndexOf(' ') + 1)..]))
            .ToList();
    }

    private void KillStartedWorkers()
    {
        foreach (var line in StartedWorkers())
        {
            try { Process.GetProcessById(line.Pid).Kill(); } catch (ArgumentException) { }
        }
    }

    /// <summary>
    /// A base port whose four ports from it on are free.
    /// </summary>
    private static int FreeBasePort()
    {
        for (var attempt = 0; attempt < 50; attempt++)
        {
            var port = Random.Shared.Next(20000, 60000);
            if (Enumerable.Range(port, 4).All(IsFree))
            {
                return port;
            }
        }
        throw new InvalidOperationException("No free ports");
    }

    private static bool IsFree(int port)
    {
        try
        {
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, port);
            listener.Start();
            listener.Stop();
            return true;
        }
        catch (System.Net.Sockets.SocketException)
        {
            return false;
        }
    }

    private sealed class FakeWorkerService(Action on_kill) : IWorkerService
    {
        private int _killCalls;

        public int KillCalls => _killCalls;

        public ServiceIdQueryResult ServiceIdQuery() => new() { Value = "worker" };

        public void Kill()
        {
            Interlocked.Increment(ref _killCalls);
            on_kill();
        }
    }
}
