/*
 * Runs the console program as a child process, each time with a temporary common data folder. It
 * checks the exit code and output for help, service type, instance, an unknown option, service
 * maintenance and a plain start that stops without a licence. Other tests call Program,
 * ArgumentParser and StartupCommon directly to check key generation, temp folder redirection and
 * option parsing. Run collects output through Programs.Start and returns it with the exit code.
 */
using System.Diagnostics;
using System.Text;
using PriraTor.Core.StartupAndExit;
using PriraTor.Environment.CommandLine;
using Server.Tests.Common;

namespace Server.Tests.Console;

/// <summary>
/// Starts the routing server console (094, PriraTor.Console) from its own output folder. Each run
/// points the common data folder at a temporary folder (-CommonData, a shared option that picks no
/// mode) so nothing is written under /usr/share. No licence is installed, so a server start ends
/// where the code ends it without one.
/// </summary>
public sealed class ConsoleTests : IDisposable
{
    /// <summary>
    /// Each test instance has its own folder, which Dispose deletes with its contents, so runs
    /// never share a config file or logs.
    /// </summary>
    private readonly string _commonData = Directory.CreateTempSubdirectory("console-data-").FullName;

    public void Dispose() => Directory.Delete(_commonData, true);

    private static string Executable => Path.Combine(Programs.OutputFolder("094_part", "net10.0-windows"), "PriraTor.Console");

    /// <summary>
    /// Waits up to 60 seconds. If the process is still running, the assert fails and shows the
    /// output collected so far.
    /// </summary>
    private (int ExitCode, string Output) Run(string arguments)
    {
        var output = new StringBuilder();
        using var process = Programs.Start(Executable, arguments, output, _commonData);
        var ended = process.WaitForExit(60_000);
        // The builder is read only under its lock, since output may still be arriving.
        lock (output)
        {
            Assert.True(ended, "the console did not end: " + output);
        }
        // The untimed WaitForExit also waits for redirected output to be fully delivered, so the
        // text read next is complete.
        process.WaitForExit();
        lock (output)
        {
            return (process.ExitCode, output.ToString());
        }
    }

    [Fact]
    public void GenerateAppKey_gives_sixteen_characters_without_nul_that_follow_the_build()
    {
        // Main registers the code-page provider before it makes the key (the key is Windows-1252 text).
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        // The same name and number must give the same key and a different number a different key,
        // as the asserts below check.
        var key = Program.GenerateAppKey("PriraTor", 0);

        Assert.Equal(16, key.Length);
        Assert.DoesNotContain('\0', key);
        Assert.Equal(key, Program.GenerateAppKey("PriraTor", 0));
        Assert.NotEqual(key, Program.GenerateAppKey("PriraTor", 1));
    }

    [Fact]
    public void Without_mode_options_the_routing_server_starts_initialises_its_settings_and_stops_without_a_licence()
    {
        var (exit_code, output) = Run($"-CommonData \"{_commonData}\" -Debug");

        // Exit code 1 with the licence message shows that the start went through config setup and
        // the settings check before stopping.
        Assert.Equal(1, exit_code);
        Assert.Contains($"Common Data Folder = '{_commonData}'", output);
        Assert.Contains("Initialising new config file", output);
        Assert.Contains("Checking server settings", output);
        // Server mode of the routing service: the server's own name, and the licence is missing.
        Assert.Contains("Your PriraTor Server is not currently licensed.", output);
        Assert.Contains("*Application Exited*", output);
        // The run creates its Logs folder inside the given common data folder.
        Assert.True(Directory.Exists(Path.Combine(_commonData, "Logs")));
    }

    [Fact]
    public void Help_lists_the_options_and_ends_with_zero()
    {
        var (exit_code, output) = Run("-?");

        Assert.Equal(0, exit_code);
        Assert.Contains("-RunOnce", output);
        Assert.Contains("-InstallService", output);
        Assert.Contains("-CommonData", output);
        // Help ends the start before any config file is made.
        Assert.DoesNotContain("Initialising new config file", output);
    }

    [Fact]
    public void Service_option_picks_the_integration_server_and_rejects_an_unknown_type()
    {
        // The Integration type changes the server name shown in the licence message. "-s" is the
        // short form used below for an unknown type.
        var (integration_exit, integration_output) = Run($"-Service Integration -CommonData \"{_commonData}\" -Debug");
        Assert.Equal(1, integration_exit);
        Assert.Contains("Your PriraTor Integration Server is not currently licensed.", integration_output);

        var (bad_exit, bad_output) = Run($"-s Bogus -CommonData \"{_commonData}\"");
        Assert.Equal(1, bad_exit);
        Assert.Contains("Invalid Service Type: Bogus", bad_output);
        // An invalid type stops the start before the licence check is reached.
        Assert.DoesNotContain("not currently licensed", bad_output);
    }

    [Fact]
    public void Unknown_option_is_reported_and_the_start_goes_on()
    {
        // The argument parser (167) reports unknown options but does not fail the parse.
        var (exit_code, output) = Run($"-NoSuchOption -CommonData \"{_commonData}\" -Debug");

        Assert.Equal(1, exit_code);
        Assert.Contains("Unknown Argument '-NoSuchOption' found", output);
        Assert.Contains("not currently licensed", output);
    }

    [Fact]
    public void Instance_option_names_the_server_instance_and_without_a_number_ends_the_start()
    {
        // The instance number is added to the server name, giving "Server2".
        var (exit_code, output) = Run($"-Instance 2 -CommonData \"{_commonData}\" -Debug");
        Assert.Equal(1, exit_code);
        Assert.Contains("Your PriraTor Server2 is not currently licensed.", output);

        // With no number, "-Instance" is followed by another option, and the start ends before a
        // config file is made.
        var (no_number_exit, no_number_output) = Run($"-Instance -CommonData \"{_commonData}\" -Debug");
        Assert.Equal(1, no_number_exit);
        Assert.DoesNotContain("Initialising new config file", no_number_output);
    }

    [Theory]
    [InlineData("-InstallService")]
    [InlineData("-UninstallService Integration")]
    [InlineData("-UpdateServiceDesc Routing \"A description\"")]
    public void Maintenance_runs_the_windows_service_steps_and_the_fallback_log_shows_their_failure(string option)
    {
        var (exit_code, output) = Run($"{option} -fallbacklog -CommonData \"{_commonData}\"");

        // Each maintenance option ends with 1 without reaching the licence check.
        Assert.Equal(1, exit_code);
        // The service control manager (advapi32) exists only on Windows; the code logs the
        // failure and the fallback log prints it.
        Assert.Contains("DllNotFoundException", output);
        Assert.Contains("advapi32", output);
        Assert.DoesNotContain("not currently licensed", output);
    }

    [Fact]
    public void TempFolder_option_moves_the_temp_path_and_the_instance_temp_folder_into_the_folder()
    {
        var temp = Path.Combine(_commonData, "temp");
        // SharedArguments adds its options to the parser, so it must exist before Parse runs.
        var parser = new ArgumentParser("General Options", false, Microsoft.Extensions.Logging.Abstractions.NullLogger.Instance);
        var shared = new SharedArguments(parser);
        parser.Parse(new[] { "-TempFolder", temp });
        // The option changes process-wide temp settings. So TMP, TEMP and TMPDIR are saved and
        // restored in finally, and the instance temp folder is refreshed so later tests get the
        // usual path.
        var saved = new[] { "TMP", "TEMP", "TMPDIR" }.ToDictionary(name => name, Environment.GetEnvironmentVariable);
        // Application info is set first, since TempFolder is taken from the application instance.
        PriraTor.Core.Common.ApplicationInstance.SetApplicationInfo("PriraTor", PriraTor.Core.Common.ExecutableInfo.GetCurrent());
        try
        {
            Assert.True(StartupCommon.ProcessSharedCommandLineArguments(shared, new PriraTor.Core.Common.AppContext(), Microsoft.Extensions.Logging.Abstractions.NullLogger.Instance));
            Assert.Equal(temp, Path.TrimEndingDirectorySeparator(Path.GetTempPath()));
            // The instance temp folder must be a direct child of the given folder.
            Assert.Equal(temp, Path.GetDirectoryName(PriraTor.Core.Common.ApplicationInstance.TempFolder));
        }
        finally
        {
            foreach (var (name, value) in saved)
                Environment.SetEnvironmentVariable(name, value);
            PriraTor.Core.Common.ApplicationInstance.RefreshTempFolderLocation();
        }
    }

    [Fact]
    public void Spawn_worker_and_run_once_are_parsed_with_their_values()
    {
        var parser = new ArgumentParser("General Options", false, Microsoft.Extensions.Logging.Abstractions.NullLogger.Instance);
        var server_arguments = new ServerConsoleArguments(parser);
        var command_line_only = new ServerCommandLineOnlyArguments(parser);
        var shared = new SharedArguments(parser);

        // "-SpawnWorker" takes the four following tokens as its values. The other options are
        // shared among the three argument sets on one parser.
        var result = parser.Parse(new[] { "-SpawnWorker", "5001", "5002", "77", "Global\\ready", "-RunOnce", "-WithoutWorker", "-CommonData", "/data" });

        // No exceptions means every token was claimed by one of the three argument sets.
        Assert.Empty(result.Exceptions);
        Assert.True(server_arguments.RunOnce.Provided);
        Assert.True(server_arguments.SpawnWorker.Provided);
        Assert.Equal(new[] { "5001", "5002", "77", "Global\\ready" }, server_arguments.SpawnWorker.Values);
        Assert.True(command_line_only.WithoutWorker.Provided);
        // Service was not given, so it stays unprovided while the other options are set.
        Assert.False(command_line_only.Service.Provided);
        Assert.Equal("/data", Assert.Single(shared.CommonData.Values));
    }
}
