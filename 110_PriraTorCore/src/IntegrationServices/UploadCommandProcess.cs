/*
 * Runs an upload command out of process. The input is serialised to a JSON file with passwords
 * encrypted, and PriraTor.exe from the application folder is started with the command, integration
 * id and file paths as arguments. After it exits, the JSON output file is read back and its
 * passwords are decrypted. Timeout and the three file paths are set on the instance before a Run
 * call, and unset paths fall back to new temporary files. Failures are logged and rethrown, and an
 * exceeded timeout surfaces as TimeoutException.
 */
using System.Diagnostics;
using System.Text;
using PriraTor.Core.Common;
using PriraTor.IntegrationServices.Commands;
using PriraTor.IntegrationServices.Commands.Input;
using PriraTor.IntegrationServices.Commands.Output;
using PriraTor.IntegrationServices.Plugins;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using ILogger = Microsoft.Extensions.Logging.ILogger;

namespace PriraTor.Core.IntegrationServices;

internal class UploadCommandProcess : IUploadCommandProcess
{
    private readonly ILogger _logger;

    public UploadCommandProcess(ILogger logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Milliseconds to wait for the child process. Zero or a negative value waits without limit.
    /// </summary>
    public int Timeout { get; set; }

    public string LogFilePath { get; set; }

    public string InputFilePath { get; set; }

    public string OutputFilePath { get; set; }

    /// <summary>
    /// The command name string is passed to the child as the -UploadTask value, and the output file
    /// is deserialised as the matching output type.
    /// </summary>
    public UpdatePropertiesCommandOutput RunUpdatePropertiesCommand(string integration_id, UpdatePropertiesCommandInput input) => RunCommand<UpdatePropertiesCommandInput, UpdatePropertiesCommandOutput>(
        integration_id,
        "UpdateProperties",
        input);

    public UploadDocumentCommandOutput RunUploadDocumentCommand(string integration_id, UploadDocumentCommandInput input) => RunCommand<UploadDocumentCommandInput, UploadDocumentCommandOutput>(
        integration_id,
        "UploadDocument",
        input);

    private TOutput RunCommand<TInput, TOutput>(string integration_id, string command, TInput input) where TInput : ICommandInputOutput<TInput> where TOutput : ICommandInputOutput<TOutput>
    {
        // Execute a command by creating an PriraTor process that targets the specified overrides.
        // Input, output and log files are exchanged via temporary files.
        try
        {
            // Each empty path is replaced by a new zero-length temporary file. The properties
            // themselves are not changed, so the next run creates new temporary files again.
            string input_file_path = InputFilePath;
            if (string.IsNullOrEmpty(input_file_path))
            {
                input_file_path = Path.GetTempFileName();
            }

            string output_file_path = OutputFilePath;
            if (string.IsNullOrEmpty(output_file_path))
            {
                output_file_path = Path.GetTempFileName();
            }

            string log_file_path = LogFilePath;
            if (string.IsNullOrEmpty(log_file_path))
            {
                log_file_path = Path.GetTempFileName();
            }

            // FileMode.Create truncates an existing file. The using blocks close the file before
            // the child starts, so the data is flushed and the exclusive lock from FileShare.None
            // is released.
            using (FileStream fs = new(input_file_path, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
            {
                using (StreamWriter writer = new(fs, Encoding.UTF8))
                {
                    using JsonWriter json_writer = new JsonTextWriter(writer);
                    _logger.LogInformation("Encrypting password values");
                    // The value returned by EncryptPasswords is what gets serialised.
                    input = input.EncryptPasswords();
                    JsonSerializer json_serialiser = new() { Formatting = Formatting.Indented };
                    _logger.LogInformation("Serialising command input as type '" + typeof(TInput).Name + "'");
                    json_serialiser.Serialize(json_writer, input);
                }
            }

            // Returns false only when a positive timeout elapses before the process exits. The
            // output file is read only after the process has exited.
            if (RunAndWaitForExit(integration_id, command, input_file_path, output_file_path, log_file_path, Timeout))
            {
                using (FileStream fs = new(output_file_path, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    using (StreamReader reader = new(fs, Encoding.UTF8))
                    {
                        using JsonReader json_reader = new JsonTextReader(reader);

                        JsonSerializer json_serialiser = new() { Formatting = Formatting.Indented };
                        _logger.LogInformation("Deserialising command output as type '" + typeof(TOutput).Name + "'");
                        TOutput result = json_serialiser.Deserialize<TOutput>(json_reader) !;
                        _logger.LogInformation("Decrypting password values");
                        // Password values in the deserialised output are decrypted before the
                        // result is returned.
                        return result.DecryptPasswords();
                    }
                }
            }

            // Reached only when the wait ran out before the process exited.
            throw new TimeoutException("Upload command took too long to complete");
        }
        catch (Exception e)
        {
            // Logs every failure, including serialisation, process start and the timeout, then
            // rethrows the original exception.
            _logger.LogError("{ex}", e);
            throw;
        }
    }

    /// <summary>
    /// Starts the child and waits for it to exit. Returns true if it exited, or false if a positive
    /// timeout ran out first.
    /// </summary>
    private bool RunAndWaitForExit(string integration_id, string command, string input_file_path, string output_file_path, string log_file_path, int timeout)
    {
        var info = new ProcessStartInfo();
        info.FileName = Path.Combine(ApplicationInstance.ApplicationFolders.ApplicationPath, "PriraTor.exe");
        // Each argument is a separate list entry, so the runtime quotes paths that contain spaces.
        // Each flag is followed directly by its value.
        foreach (string argument in new[] { "-UploadTask", command, "-UploadIntegration", integration_id, "-UploadInputFile", input_file_path, "-UploadOutputFile", output_file_path, "-LogFilePath", log_file_path })
        {
            // A null value becomes an empty string, so each flag keeps its value slot.
            info.ArgumentList.Add(argument ?? string.Empty);
        }

        _logger.LogInformation($"Starting process: {info.FileName} {string.Join(" ", info.ArgumentList)}");

        var process = Process.Start(info) !;

        if (timeout > 0)
        {
            _logger.LogInformation($"Waiting for exit (timeout = {timeout}ms)");

            // With timeout 30000 this waits at most 30 seconds and returns false if the process is
            // still running.
            return process.WaitForExit(timeout);
        }

        _logger.LogInformation("Waiting for exit (no timeout)");

        process.WaitForExit();

        return true;
    }
}
