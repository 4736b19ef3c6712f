/*
 * Runs a command against an upload-capable integration as a file-to-file exchange: the JSON input
 * file is deserialized into TInput and its passwords decrypted, the subclass's OnExecuteAsync
 * runs, and the TOutput has its passwords encrypted before being written as indented JSON to the
 * output file. Execute returns false only when the integration is not found; other failures
 * propagate as exceptions. The integration context is built with a null window and null progress
 * objects, so nothing is shown to a user.
 */
using PriraTor.Core.Common;
using PriraTor.Core.Integrations;
using PriraTor.IntegrationServices.Commands;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System.Text;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.IntegrationServices.Commands;


/// <summary>
/// Encapsulates file handling logic for IO Communication between the master and plugin services.
/// </summary>
abstract class UploadCommandBase<TInput, TOutput> : IUploadCommand
    where TInput : ICommandInputOutput<TInput>
    where TOutput : ICommandInputOutput<TOutput>
{
    protected readonly AppContext _appContext;
    private readonly IntegrationManager _integrationManager;
    private readonly ILogger _logger;

    protected UploadCommandBase(AppContext app_context, IntegrationManager integration_manager, ILogger logger)
    {
        _appContext = app_context;
        _integrationManager = integration_manager;
        _logger = logger;
    }

    /// <summary>
    /// The output file is created before the input is read, so a failure while reading or executing
    /// leaves an empty output file behind.
    /// </summary>
    public bool Execute(string integration_id, string input_file, string output_file)
    {
        // Returns before any file is opened, so with an unknown ID neither file is touched.
        if (!_integrationManager.IntegrationExistsFiltered(integration_id, IntegrationFilters.SupportsUploadDocument))
        {
            _logger.LogWarning("Cannot find integration '{integration}'", integration_id);

            return false;
        }

        var placeholder_replacer = Placeholders.PlaceholderReplacerFactory.CreateSession(
            new Common.Identity.UserSessionDetailsAdaptor(_appContext),
            PriraTor.Core.ServerIdentificationFromSettings.Instance.Create(_appContext.AppConfig.ServerSettings),
            _logger);

        var integration_context = new IntegrationContext(_appContext, new NullWindowReference(), new Abstractions.Progress.NullItemProgressFactory(_logger), placeholder_replacer, true);

        var integration = _integrationManager.GetIntegration(_appContext, integration_id, integration_context, IntegrationFilters.SupportsUploadDocument);

        _logger.LogInformation("Opening command input file stream '{input}'", input_file);

        using var input_stream = new FileStream(input_file, FileMode.Open, FileAccess.Read, FileShare.Read);

        _logger.LogInformation("Opening command output file stream '{output}'", output_file);

        using var output_stream = new FileStream(output_file, FileMode.Create, FileAccess.Write, FileShare.Read);

        var input = ReadInputFile(input_stream);

        _logger.LogInformation("Executing command");

        // Task.Run runs the async work on a thread-pool thread and this call blocks until it ends;
        // the token is default, so the command cannot be cancelled.
        var output = Task.Run(() => OnExecuteAsync(integration, integration_context, input, default)).GetAwaiter().GetResult();

        WriteOutputFile(output_stream, output);

        return true;
    }
    
    private TInput ReadInputFile(Stream stream)
    {
        using var streamReader = new StreamReader(stream, Encoding.UTF8);
        using var jsonReader = new JsonTextReader(streamReader);

        var serializer = new JsonSerializer()
        {
            Formatting = Formatting.Indented,
        };

        _logger.LogInformation("Deserialising command input as type '{type}'", typeof(TInput).Name);

        var result = serializer.Deserialize<TInput>(jsonReader);

        _logger.LogInformation("Decrypting password values");

        return result!.DecryptPasswords();     
    }

    private void WriteOutputFile(Stream stream, TOutput value)
    {
        using var streamWriter = new StreamWriter(stream, Encoding.UTF8);
        using var jsonWriter = new JsonTextWriter(streamWriter);

        _logger.LogInformation("Encrypting password values");

        // The object returned by EncryptPasswords, not the one passed in, is what gets serialized.
        value = value.EncryptPasswords();

        var serializer = new JsonSerializer()
        {
            Formatting = Formatting.Indented,
        };

        _logger.LogInformation("Serialising command output as type '{type}'", typeof(TOutput).Name);
        serializer.Serialize(jsonWriter, value);
    }

    /// <summary>
    /// Implementations receive input with passwords already decrypted and return output that the
    /// base encrypts; an exception thrown here propagates out of Execute and no output is
    /// serialized.
    /// </summary>
    protected abstract Task<TOutput> OnExecuteAsync(IIntegrationWrapper integration, IntegrationContext context, TInput input, CancellationToken cancellation_token);
}
