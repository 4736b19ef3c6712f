/*
 * Drives one upload action of one integration instance through the integration services client: it
 * fetches the default field template, asks the service for custom fields, and uploads a single
 * document. Each request carries the client authorisation from the options, or a new empty
 * ClientAuthorisation when none are given, plus the instance's connection settings mapped by a
 * SettingValueMapper built once in the constructor. An upload task is created, given its file
 * content, started, and then polled until its status reaches an awaiting state, after which the
 * task is read again by id.
 */
using PriraTor.IntegrationServices.Client;
using PriraTor.WebApps.Integrations.Abstractions;
using PriraTor.WebApps.Integrations.Authentication;
using PriraTor.WebApps.Integrations.Upload;

namespace PriraTor.WebApps.Integrations.BRILELIN.Actions;

internal class UploadActionProvider : IIntegrationUploadActionProvider
{
    private readonly IIntegrationInstance _instance;
    private readonly string _actionId;
    private readonly IIntegrationServicesClient _client;
    private readonly SettingValueMapper _settingValueMapper;
    private readonly IntegrationOptions? _options;

    public UploadActionProvider(
        IIntegrationInstance instance,
        string actionId,
        IIntegrationServicesClient client,
        IntegrationOptions? options)
    {
        _instance = instance;
        _actionId = actionId;
        _client = client;
        _options = options;

        // The mapper is derived from the same options once, so every request this provider makes
        // maps settings the same way.
        _settingValueMapper = SettingValueMapper.FromOptions(options);
    }

    /// <summary>
    /// The client calls run in a fixed order: create, send content, start, wait, read back; each
    /// call after creation relies on the Id the service assigned to the created task.
    /// </summary>
    public async Task<UploadTask?> UploadDocument(
        UploadDefaultPropertiesTemplate configuration,
        UploadFileInfo fileInfo,
        CancellationToken cancellationToken)
    {
        var file = new UploadFile
        {
            Name = fileInfo.Name,
            Size = fileInfo.Length,
            Type = UploadFileTypes.UserCreated,
        };

        // Template fields are split on IsUserCustom: user-added ones go to CustomFields and the
        // rest to BuiltinFields, each list keeping the template's order.
        var uploadFields = new UploadTask
        {
            BuiltinFields = configuration.Fields.Where(x => !x.IsUserCustom).Select(UploadFieldMapper.Map).ToArray(),
            ClientAuthorisation = ClientAuthorisationMapper.Map(_options?.ClientAuthorisation ?? new ClientAuthorisation()),
            ConnectionSettings = _settingValueMapper.MapAsSettings(_instance.Connection.Settings),
            UploadSettings = configuration.Settings,
            CustomFields = configuration.Fields.Where(x => x.IsUserCustom).Select(UploadFieldMapper.Map).ToArray(),
            Files = [file],
            IntegrationId = _instance.Type.Id,
            ActionId = _actionId,
        };

        var uploadTask = await _client.CreateUploadTaskAsync(task: uploadFields, cancellationToken: cancellationToken).ConfigureAwait(false);

        await _client.UploadTaskFileAsync(uploadTask.Id!.Value, fileInfo.Name, content: fileInfo.Stream, cancellationToken: cancellationToken).ConfigureAwait(false);

        await _client.StartUploadTaskAsync(uploadTask.Id!.Value, cancellationToken: cancellationToken);


        // Returns once polling sees an awaiting status; the task handed back to the caller comes
        // from the by-id read below.
        await WaitForResult(uploadTask, cancellationToken);

        return await _client.GetUploadTaskByIdAsync(uploadTask.Id!.Value, cancellationToken: cancellationToken);
    }

    public async Task<UploadDefaultPropertiesTemplate> GetUploadDefaultPropertiesTemplate(
        CancellationToken cancellationToken)
    {
        var response = await _client.GetDefaultPropertiesAsync(
            _instance.Type.Id,
            _actionId,
            request: new GetDefaultUploadPropertiesRequest
            {
                ClientAuthorisation = ClientAuthorisationMapper.Map(_options?.ClientAuthorisation ?? new ClientAuthorisation()),
                ConnectionSettings = _settingValueMapper.Map(_instance.Connection.Settings),
            }, cancellationToken: cancellationToken).ConfigureAwait(false);

        // A non-success status throws here, so a template is only built from a successful
        // response; a missing BuiltinFields list becomes an empty array, and Templates is always
        // empty.
        IntegrationThrowHelper.ThrowIfNotSuccess(response.StatusCode, response.Errors);

       return new UploadDefaultPropertiesTemplate
        {
            InstanceId = _instance.Id,
            AllowUserFields = response.AllowUserToAddFields,
            Settings = response.UploadSettings,
            Fields = response.BuiltinFields?.Select(UploadFieldMapper.Map)?.ToArray() ?? [],
            FieldTypes = response.FieldTypes,
            Templates = [],
        };
    }

    public async Task<CustomFieldDefaultProperties> PopulateCustomFields(GetCustomUploadFieldsOptions options, CancellationToken cancellationToken)
    {
        var request = new UpdateUploadPropertiesRequest
        {
            ClientAuthorisation = ClientAuthorisationMapper.Map(_options?.ClientAuthorisation ?? new ClientAuthorisation()),
            GetCustomUploadFields = true,
            BuiltinFields = options.Fields?.Select(UploadFieldMapper.Map)?.ToArray() ?? [],
            ConnectionSettings = _settingValueMapper.Map(_instance.Connection.Settings),
        };

        // Unlike the template call, status and errors are not checked here but passed back in the
        // result for the caller to inspect.
        var response = await _client.UpdatePropertiesAsync(_instance.Type.Id, _actionId, request: request, cancellationToken: cancellationToken).ConfigureAwait(false);

        if (response is null)
        {
            throw new NullReferenceException("Custom upload fields response is null");
        }

        return new CustomFieldDefaultProperties
        {
            CustomFields = response.CustomFields?.Select(UploadFieldMapper.Map).ToArray(),
            Errors = response.Errors?.ToArray(),
            InteractiveAuthorisationRequired = response.InteractiveAuthorisationRequired,
            StatusCode = response.StatusCode,
        };
    }

    /// <summary>
    /// Field-value browsing is not offered; every call throws NotSupportedException.
    /// </summary>
    public Task<BrowseUploadFieldValueResult> BrowseUploadFieldValue(BrowseUploadFieldValueOptions options, CancellationToken cancellationToken)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Polls with Polly, retrying forever while IsUploadTaskRunning is true and waiting 100 ms
    /// times the attempt number between polls (100 ms, 200 ms, 300 ms, and so on); only the
    /// cancellation token ends it early.
    /// </summary>
    private async Task<UploadTask> WaitForResult(UploadTask task, CancellationToken cancellationToken)
    {
        DateTime? lastChecked = null;

        return await Polly.Policy.HandleResult<UploadTask>(IsUploadTaskRunning)
            .WaitAndRetryForeverAsync(retryAttempt => TimeSpan.FromMilliseconds(100 * retryAttempt))
            .ExecuteAsync(async ct =>
            {
                // The first poll passes no lower bound; if the previous poll ran at time T, the
                // next asks for tasks after T minus 30 seconds, so successive windows overlap.
                var returnList = await _client.GetUploadTasksAsync(after: lastChecked?.Subtract(TimeSpan.FromSeconds(30)), cancellationToken: ct);
                lastChecked = DateTime.UtcNow;
                // If the task is absent from the list, null comes back, which the predicate treats
                // as still running.
                return returnList.FirstOrDefault(t => t.Id == task.Id)!;
            }, cancellationToken);
    }

    /// <summary>
    /// Returns false, ending the polling, only for AwaitingImport, AwaitingPostProcess and
    /// AwaitingValidation; every other status, and null, keeps polling.
    /// </summary>
    private static bool IsUploadTaskRunning(UploadTask uploadTask)
    {
        if (uploadTask is null)
        {
            return true;
        }

        if (uploadTask?.StatusCode is UploadTaskStatus.AwaitingImport or UploadTaskStatus.AwaitingPostProcess or UploadTaskStatus.AwaitingValidation)
        {
            return false;
        }

        return true;
    }

}
