// Stand-in for the Kiota.Builder library (the OpenAPI client generator), which no registry here
// serves as a library. It keeps the members that GenerateTypeScriptClientCommand calls and hands
// the generation to the Kiota command-line tool, which NuGet serves as the dotnet tool
// Microsoft.OpenApi.Kiota ("kiota" on the PATH, or under ~/.dotnet/tools).
using System.Diagnostics;
using Kiota.Builder.Configuration;
using Microsoft.Extensions.Logging;

namespace Kiota.Builder
{
    /// <summary>
    /// Runs client generation by starting the kiota command-line tool as a child process, whereas
    /// the real Kiota.Builder library generates the client in-process; GenerationConfiguration
    /// supplies the command's arguments, and its defaults match the library's.
    /// </summary>
    public enum GenerationLanguage
    {
        CSharp,
        Java,
        TypeScript,
        PHP,
        Python,
        Go,
        Ruby,
        Dart,
        HTTP,
    }

    public class KiotaBuilder
    {
        private readonly ILogger<KiotaBuilder> _logger;
        private readonly GenerationConfiguration _configuration;

        /// <summary>
        /// The HttpClient and use_kiota_config are ignored in this stub; the library uses the
        /// client to download OpenAPI descriptions.
        /// </summary>
        public KiotaBuilder(ILogger<KiotaBuilder> logger, GenerationConfiguration configuration, HttpClient client, bool use_kiota_config = false)
        {
            _logger = logger;
            _configuration = configuration;
        }

        /// <summary>
        /// Runs "kiota generate" with the configuration; true when the tool succeeded.
        /// </summary>
        public async Task<bool> GenerateClientAsync(CancellationToken cancellation_token = default)
        {
            var arguments = new List<string>
            {
                "generate",
                "--openapi", _configuration.OpenAPIFilePath,
                "--language", _configuration.Language.ToString().ToLowerInvariant(),
                "--output", _configuration.OutputPath,
                "--namespace-name", _configuration.ClientNamespaceName,
                "--class-name", _configuration.ClientClassName,
            };
            if (_configuration.CleanOutput) arguments.Add("--clean-output");
            if (_configuration.ClearCache) arguments.Add("--clear-cache");

            var start_info = new ProcessStartInfo(FindTool())
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            foreach (var argument in arguments) start_info.ArgumentList.Add(argument);
            // Generation needs nothing from the network; offline mode skips the tool's release check.
            start_info.Environment["KIOTA_OFFLINE_ENABLED"] = "true";

            Process process;
            try
            {
                process = Process.Start(start_info) ?? throw new InvalidOperationException("kiota did not start");
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                throw new InvalidOperationException("The Kiota tool is not installed: dotnet tool install -g Microsoft.OpenApi.Kiota", ex);
            }

            using (process)
            {
                var output = process.StandardOutput.ReadToEndAsync(cancellation_token);
                var error = process.StandardError.ReadToEndAsync(cancellation_token);
                await process.WaitForExitAsync(cancellation_token);
                _logger.LogInformation("{Output}", await output);
                if (process.ExitCode != 0)
                {
                    _logger.LogError("kiota failed ({ExitCode}): {Error}", process.ExitCode, await error);
                    throw new InvalidOperationException($"kiota generate failed with exit code {process.ExitCode}");
                }
                // This stub always returns true when the tool succeeds, whereas the library
                // returns false when it skips a generation because the description has not
                // changed.
                return true;
            }
        }

        private static string FindTool()
        {
            var home_tool = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), ".dotnet", "tools", OperatingSystem.IsWindows() ? "kiota.exe" : "kiota");
            return File.Exists(home_tool) ? home_tool : "kiota";
        }
    }
}

namespace Kiota.Builder.Configuration
{
    public class GenerationConfiguration
    {
        public string OpenAPIFilePath { get; set; } = "openapi.yaml";
        public GenerationLanguage Language { get; set; } = GenerationLanguage.CSharp;
        public string OutputPath { get; set; } = "./output";
        public string ClientNamespaceName { get; set; } = "ApiSdk";
        public string ClientClassName { get; set; } = "ApiClient";
        public bool CleanOutput { get; set; }
        public bool ClearCache { get; set; }
    }
}
