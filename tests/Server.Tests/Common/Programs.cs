using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Server.Tests.Common;

/// <summary>
/// Finds the programs under test in their own output folders and starts processes for the tests.
/// </summary>
internal static class Programs
{
    /// <summary>
    /// The output folder of a part's project, in the configuration the tests were built in.
    /// </summary>
    public static string OutputFolder(string part_folder, string target_framework)
    {
        var test_output = new DirectoryInfo(AppContext.BaseDirectory);
        var configuration = test_output.Parent!.Name;
        var root = test_output;
        while (!File.Exists(Path.Combine(root.FullName, "Backend.sln")))
        {
            root = root.Parent ?? throw new InvalidOperationException("Backend.sln not found above " + AppContext.BaseDirectory);
        }
        return Path.Combine(root.FullName, part_folder, "bin", configuration, target_framework);
    }

    /// <summary>
    /// The dotnet host the tests run under (the SDK hands its path to child processes).
    /// </summary>
    public static string DotnetHost =>
        Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") is { Length: > 0 } path ? path : "dotnet";

    /// <summary>
    /// A port that is free now, taken below Linux's ephemeral range (32768 and up): a port that bind(0) hands out
    /// there can be taken by the outgoing connections of the tests running beside these before the started program
    /// binds it ("address already in use").
    /// </summary>
    public static int FreePort()
    {
        for (var port = Random.Shared.Next(20000, 32000); ; port++)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            try
            {
                listener.Start();
                listener.Stop();
                return port;
            }
            catch (SocketException)
            {
            }
        }
    }

    public static Process Start(string file_name, string arguments, StringBuilder output, string? working_directory = null)
    {
        var info = new ProcessStartInfo(file_name, arguments)
        {
            UseShellExecute = false,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            WorkingDirectory = working_directory ?? Environment.CurrentDirectory,
        };
        if (Path.GetDirectoryName(DotnetHost) is { Length: > 0 } dotnet_root)
        {
            info.Environment["DOTNET_ROOT"] = dotnet_root;
        }
        var process = Process.Start(info)!;
        DataReceivedEventHandler append = (_, e) =>
        {
            lock (output)
            {
                output.AppendLine(e.Data);
            }
        };
        process.OutputDataReceived += append;
        process.ErrorDataReceived += append;
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
        return process;
    }

    public static void Stop(Process? process)
    {
        if (process is null)
        {
            return;
        }
        try
        {
            if (!process.HasExited)
            {
                process.Kill(true);
                process.WaitForExit(5000);
            }
        }
        catch (InvalidOperationException)
        {
        }
        process.Dispose();
    }

    /// <summary>
    /// Polls until the condition holds or the time is up; returns whether it held.
    /// </summary>
    public static bool WaitUntil(Func<bool> condition, TimeSpan timeout)
    {
        var stopwatch = Stopwatch.StartNew();
        while (stopwatch.Elapsed < timeout)
        {
            if (condition())
            {
                return true;
            }
            Thread.Sleep(100);
        }
        return condition();
    }
}
