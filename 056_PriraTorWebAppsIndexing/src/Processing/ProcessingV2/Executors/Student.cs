/*
 * Calls an external HTTP endpoint as one stage of file processing and turns the reply into
 * metadata for the stage result. Execute either sends one request per attachment or builds a
 * single request. That request's body is a filtered template, an attachment template, or the
 * file's metadata written as XML, JSON or CSV. Each URL, header and template passes through a
 * FilterHelper that buildContext assembles from the user profile, stage context, file metadata,
 * settings, action, stages and read-model item; only headers also see decrypted connection
 * passwords. A non-success reply throws with the response text; otherwise the reply becomes parsed
 * JSON metadata or one "response" item.
 */
namespace PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Http;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using Administration.Infrastructure.Models;
    using Account.Profile;
    using Administration.Pages;
    using Administration.Pages.Indexing;
    using Administration.Pages.Indexing.Processing;
    using Common;
    using Domain.Commands.ProcessorV2;
    using FileManagement;
    using Indexing.Services;
    using PriraTor.WebApps.Metadata;
    using PriraTor.WebApps.Metadata.Values;
    using Microsoft.Extensions.Logging;
    using Bundle;
    using Encryption;
    using Indexing.Domain;
    using Administration.Infrastructure.Filters;
    using ReadModel;
    using ReadModel.Dtos;
    using Administration.Infrastructure.Models.Connections;
    using Indexing.Processing.Processing;
    using PriraTor.WebApps.Metadata.Serialization.Json;
    using System.IO;
    using PriraTor.WebApps.Serialization.Readers;
    using Util.Filter;
    using Util.Filter.Data;
    using Util.Filter.Runtime;
    using Microsoft.EntityFrameworkCore;
    using ApiEndpointProcessorStage = Administration.Pages.Indexing.Processing.ApiEndpointProcessorStage;
    using FilterHelper = Util.Filter.FilterHelper;

    /// <summary>
    /// Lets the stage's action be referenced from filter templates, as used by buildContext when it
    /// chains AddAction.
    /// </summary>
    public static class ActionMetadataExtension
    {
        /// <summary>
        /// A null action adds nothing and hands back the same builder, so the fluent chain in
        /// buildContext keeps going when no action is found.
        /// </summary>
        public static FilterContextBuilder AddAction(this FilterContextBuilder context, IActionConfiguration? action)
        {
            if (action == null)
            {
                return context;
            }

            // The action appears as an object member named "action" with three string fields:
            // alias, id (converted to text) and name.
            var data = new FilterObjectData("action", new List<FilterPrimitive<string>>
            {
                new FilterPrimitive<string>("alias", action.Alias),
                new FilterPrimitive<string>("id", action.Id.ToString()),
                new FilterPrimitive<string>("name", action.Name),
            });

            return context.AddMember(data);
        }
    }

    public class ApiEndpointProcessorStageV2Executor
        : StageExecutorBase<ApiEndpointProcessorStage>
    {
        /// <summary>
        /// Parses response text into metadata when ParseResponseAsJson is set; both readers are
        /// created per executor instance rather than injected.
        /// </summary>
        private readonly ITypeReader<IMetaDataItem> _typeReader = new JsonMetadataRawItemReader();
        /// <summary>
        /// Serializes the file's metadata for the "metadataBodyJson" body type.
        /// </summary>
        private readonly JsonMetadataReader _jsonMetadataReader = new JsonMetadataReader();
        private readonly IProfileService _profileService;
        private readonly IActionLocator _actionLocator;
        private readonly SettingsModel _settingsModel;
        private readonly IFileStorageRepository _fileStorage;
        private readonly IndexingReadContext _indexingReadContext;
        private readonly ILogger<ApiEndpointProcessorStageV2Executor> _logger;
        private readonly IEncryptionHelper _encryptionHelper;
        private readonly IIndexingMetadataOutputStrategy _metadataOutput;
        private readonly IPageLocator _pageLocator;

        public ApiEndpointProcessorStageV2Executor(
            IProfileService profileService,
            IActionLocator actionLocator,
            SettingsModel settingsModel,
            IFileStorageRepository fileStorage,
            IndexingReadContext indexingReadContext,
            ILogger<ApiEndpointProcessorStageV2Executor> logger,
            IEncryptionHelper encryptionHelper,
            IIndexingMetadataOutputStrategy metadataOutput,
            IPageLocator pageLocator)
        {
            _profileService = profileService;
            _actionLocator = actionLocator;
            _settingsModel = settingsModel;
            _fileStorage = fileStorage;
            _indexingReadContext = indexingReadContext;
            _logger = logger;
            _encryptionHelper = encryptionHelper;
            _metadataOutput = metadataOutput;
            _pageLocator = pageLocator;
        }

        /// <summary>
        /// Builds the request line and headers only; callers set the content afterwards. Two filter
        /// helpers are built: one without passwords for the URL, and one with decrypted passwords
        /// used only for header keys and values. Each buildContext call re-reads the profile, file
        /// and item.
        /// </summary>
        private async Task<HttpRequestMessage> CreateMessage(
            ApiEndpointProcessorStage configuration,
            ProcessorStageV2Context context)
        {
            var message = new HttpRequestMessage();

            var filter = await buildContext(context);
            var passwordFilterMethod = await buildContext(context, true);

            // The processed endpoint text must form an absolute URI, or the Uri constructor throws
            // before any request is made.
            message.RequestUri = new Uri((string)await filter.Process(configuration.EndpointUrl));

            // Only these four exact upper-case names are mapped; any other value leaves the method
            // HttpRequestMessage starts with, which is GET.
            switch (configuration.HttpMethod)
            {
                case "PUT":
                    message.Method = System.Net.Http.HttpMethod.Put;
                    break;
                case "DELETE":
                    message.Method = System.Net.Http.HttpMethod.Delete;
                    break;
                case "POST":
                    message.Method = System.Net.Http.HttpMethod.Post;
                    break;
                case "GET":
                    message.Method = System.Net.Http.HttpMethod.Get;
                    break;
            }

            _logger.LogInformation("Building request with method {0} for uri {1}", message.Method, message.RequestUri);

            foreach (var header in configuration.Headers)
            {
                // The check runs on the raw configured text, before filtering, so a header whose
                // template is empty is skipped even if it would expand to something.
                if (string.IsNullOrEmpty(header.Key) || string.IsNullOrEmpty(header.Value))
                {
                    _logger.LogWarning("A header has a null/empty key or value. Skipping");
                    continue;
                }

                _logger.LogInformation("Adding header with key {0}", header.Key);

                // TryAddWithoutValidation skips header format checks on the processed key and
                // value.
                message.Headers.TryAddWithoutValidation(
                    (string)await passwordFilterMethod.Process(header.Key),
                    (string)await passwordFilterMethod.Process(header.Value));
            }

            return message;
        }

        /// <summary>
        /// Runs the stage. The per-attachment body type returns early with one response item per
        /// attachment. Other body types send one request and shape its reply. Status is
        /// CompleteAwaitingIndex when configuration.Index is set, otherwise Complete.
        /// </summary>
        public override async Task<ProcessorStageV2Result> Execute(
            ApiEndpointProcessorStage configuration,
            ProcessorStageV2Context context,
            CancellationToken cancellationToken)
        {
            // One client per stage run, disposed when Execute returns; the per-attachment path
            // reuses it for every request.
            using var httpClient = new HttpClient();
            // Only the custom-body branch below uses this password-free helper.
            var filter = await buildContext(context);

            if (configuration.BodyType == "perAttachmentRequest")
            {
                var rawResult = await handlePerAttachmentRequest(
                    context,
                    configuration,
                    httpClient);
                return new ProcessorStageV2Result
                {
                    Metadata = rawResult,
                    Status = configuration.Index ? ResultStatus.CompleteAwaitingIndex : ResultStatus.Complete,
                };
            }

            var message = await CreateMessage(configuration, context);

            // These four body types are serialized by populateComplexBody; anything else is
            // treated as a template whose BodyType doubles as the content media type.
            if (configuration.BodyType == "attachmentTemplate" || 
                configuration.BodyType == "metadataBodyXml" || 
                configuration.BodyType == "metadataBodyJson" ||
                configuration.BodyType == "metadataBodyCsv")
            {
                await populateComplexBody(message, context, configuration);
            }
            else
            {
                _logger.LogInformation("Building custom body content");
                _logger.LogDebug("Raw Body: {0}", configuration.Body);
                var processedBody = await filter.Process(configuration.Body);
                _logger.LogDebug("Processed Body: {0}", processedBody);
                // The configured BodyType string, such as a media type name, becomes the
                // Content-Type of the request.
                message.Content = new StringContent(processedBody.Result, Encoding.UTF8, configuration.BodyType);
            }

            _logger.LogInformation("Attempting to send request");
            var response = await httpClient.SendAsync(message);

            _logger.LogInformation($"Response status code: {response.StatusCode}");

            // On failure the exception message is the response body, so the endpoint's error text
            // is what callers see.
            if (!response.IsSuccessStatusCode)
            {
                _logger.LogInformation("Non success error code detected, throwing.");
                throw new Exception(
                    await response.Content.ReadAsStringAsync());
            }

            var responseValue = await response.Content.ReadAsStringAsync();
            _logger.LogInformation("Response value: {0}", responseValue);

            if (configuration.ParseResponseAsJson)
            {
                // A null reply is read as an empty stream rather than passed to the encoder.
                using var ms = new MemoryStream(Encoding.UTF8.GetBytes(responseValue ?? ""));
                var metadata = _typeReader.Read(ms);

                // An object's child items become the collection and a collection is used as is;
                // any other item kind falls through and is wrapped as the single entry.
                switch (metadata)
                {
                    case ObjectMetadataItem o:
                        return new ProcessorStageV2Result
                        {
                            Metadata = new MetadataCollection(o.ToList()),
                            Status = configuration.Index ? ResultStatus.CompleteAwaitingIndex : ResultStatus.Complete,
                            StageName = configuration.Alias
                        };
                    case CollectionMetadataItem c:
                        return new ProcessorStageV2Result
                        {
                            Metadata = new MetadataCollection(c),
                            Status = configuration.Index ? ResultStatus.CompleteAwaitingIndex : ResultStatus.Complete,
                            StageName = configuration.Alias
                        };
                    // A scalar reply is renamed so that name and id both read "response", matching
                    // the plain-text case below.
                    case SingleMetadataItem s:
                        s.Name = "response";
                        s.Id = "response";
                        break;
                }

                return new ProcessorStageV2Result
                {
                    Metadata = new MetadataCollection(null)
                    {
                        metadata
                    },
                    StageName = configuration.Alias,
                    Status = configuration.Index ? ResultStatus.CompleteAwaitingIndex : ResultStatus.Complete
                };
            }

            // Without JSON parsing the whole reply text is stored unchanged under the name
            // "response".
            return new ProcessorStageV2Result
            {
                Metadata = new MetadataCollection(null)
                {
                    new SingleMetadataItem("response", responseValue)
                },
                StageName = configuration.Alias,
                Status = configuration.Index ? ResultStatus.CompleteAwaitingIndex : ResultStatus.Complete
            };
        }

        /// <summary>
        /// Sends one request per attachment, each with fresh URL and headers from CreateMessage.
        /// The body is the Body template filtered with that attachment in context. Replies are
        /// named by 1-based position: two attachments give "response1" and "response2". A file with
        /// no attachments sends nothing and returns an empty collection. Requests already sent are
        /// not undone if a later one fails.
        /// </summary>
        private async Task<IMetadataCollection> handlePerAttachmentRequest(
            ProcessorStageV2Context context,
            ApiEndpointProcessorStage configuration,
            HttpClient client)
        {
            var metadataResult = new MetadataCollection(null);
            var file = _fileStorage.Get(context.FileId);

            var attachmentCount = 0;
            foreach (var attachment in file.Attachments)
            {
                attachmentCount++;
                try
                {
                    var message = await CreateMessage(
                        configuration,
                        context);

                    _logger.LogInformation("Writing body for attachment {0}", attachmentCount);

                    var body =
                        (string)await (await buildContext(context, attachment: attachment)).Process(configuration.Body);

                    // The placeholder is replaced after filtering, so it has to pass through the
                    // filter as literal text to be substituted here.
                    if (body.Contains("{attachmentData}"))
                    {
                        using var attachmentStream = attachment.Open();
                        using var ms = new MemoryStream();
                        attachmentStream.CopyTo(ms);
                        // The whole attachment is copied into memory and Base64-encoded, so the
                        // body grows to about four thirds of the attachment's size.
                        var encodedAttachment = Convert.ToBase64String(ms.ToArray());

                        body = body.Replace("{attachmentData}", encodedAttachment);
                    }

                    // Per-attachment bodies are always sent as JSON, regardless of BodyType.
                    message.Content = new StringContent(
                        body,
                        Encoding.UTF8,
                        "application/json");

                    var response = await client.SendAsync(message);

                    _logger.LogInformation($"Response status code: {response.StatusCode}");

                    if (!response.IsSuccessStatusCode)
                    {
                        _logger.LogInformation("Non success error code detected, throwing.");
                        throw new Exception(
                            await response.Content.ReadAsStringAsync());
                    }

                    var responseValue = await response.Content.ReadAsStringAsync();
                    _logger.LogInformation("Response: {0}", responseValue);

                    metadataResult.Add(
                        new SingleMetadataItem("response" + attachmentCount.ToString(), responseValue));
                }
                catch (Exception ex)
                {
                    // Logs which attachment failed and rethrows, so the remaining attachments are
                    // not sent and Execute fails.
                    _logger.LogError(ex,
                        "An error occurred while processing attachment {0}", attachmentCount);
                    throw;
                }
            }

            return metadataResult;
        }

        /// <summary>
        /// Sets the request content for the four structured body types; each case reads the file
        /// once via _fileStorage.
        /// </summary>
        private async Task populateComplexBody(
            HttpRequestMessage message,
            ProcessorStageV2Context context,
            ApiEndpointProcessorStage configuration)
        {
            var file = _fileStorage.Get(context.FileId);

            switch (configuration.BodyType)
            {
                // Each attachment's body comes from the Body template filtered with that
                // attachment, plus the same {attachmentData} Base64 substitution used per request.
                case "attachmentTemplate":
                    var bodyTemplate = configuration.Body;
                    var stringBuilder = new StringBuilder();
                    var attachmentCount = 0;
                    // Brackets are written only when there are several attachments; a single
                    // attachment's body is sent bare.
                    if (file.Attachments.Count > 1)
                    {
                        stringBuilder.AppendLine("[");
                    }
                    foreach (var attachment in file.Attachments)
                    {
                        // attachmentCount rises twice per pass, so the comma is written before
                        // every attachment after the first. With three attachments the text is
                        // "[", body1, ",body2", ",body3", "]", each on its own line.
                        if (file.Attachments.Count > 1 && attachmentCount > 1)
                        {
                            stringBuilder.Append(",");
                        }

                        attachmentCount++;
                        var body = (string)await (await buildContext(context, attachment: attachment)).Process(bodyTemplate);
                        if (body.Contains("{attachmentData}"))
                        {
                            using var attachmentStream = attachment.Open();
                            using var ms = new MemoryStream();
                            attachmentStream.CopyTo(ms);
                            var encodedAttachment = Convert.ToBase64String(ms.ToArray());

                            body = body.Replace("{attachmentData}", encodedAttachment);
                        }

                        stringBuilder.AppendLine(body);
                        attachmentCount++;
                    }
                    if (file.Attachments.Count > 1)
                    {
                        stringBuilder.AppendLine("]");
                    }
                    message.Content = new StringContent(stringBuilder.ToString(), Encoding.UTF8, "application/json");
                    break;
                // The XML is produced by the metadata output strategy under the name
                // "metadata.xml". The page lookup uses "as", so a page that is not an
                // IIndexingPage is passed as null.
                case "metadataBodyXml":
                    using (var ms = new MemoryStream())
                    {
                        await buildContext(context);
                        var page = _pageLocator.GetPage(context.PageId) as IIndexingPage;
                        await _metadataOutput.Write(file, page, context, ms,
                            "metadata.xml");
                        var metadataBody = System.Text.Encoding.UTF8.GetString(ms.ToArray());

                        message.Content = new StringContent(metadataBody, Encoding.UTF8, "text/xml");
                    }

                    break;
                // JSON is the file's stored metadata serialized directly, without going through
                // the output strategy.
                case "metadataBodyJson":
                    using (var ms = new MemoryStream())
                    {
                        await buildContext(context);
                        _pageLocator.GetPage(context.PageId);
                        _jsonMetadataReader.Write(file.Metadata, ms);
                        var metadataBody = System.Text.Encoding.UTF8.GetString(ms.ToArray());

                        message.Content = new StringContent(metadataBody, Encoding.UTF8, "application/json");
                    }

                    break;
                // CSV also goes through the output strategy; the two trailing arguments are passed
                // as null.
                case "metadataBodyCsv":
                    using (var ms = new MemoryStream())
                    {
                        await buildContext(context);
                        var page = _pageLocator.GetPage(context.PageId) as IIndexingPage;
                        await _metadataOutput.WriteCsv(file, page, context, ms, null, null);
                        var metadataBody = System.Text.Encoding.UTF8.GetString(ms.ToArray());

                        message.Content = new StringContent(metadataBody, Encoding.UTF8, "text/csv");
                    }

                    break;
                // Execute only routes the four handled types here, so this branch guards against
                // any other caller value.
                default:
                    throw new InvalidOperationException("Unsupported body type");
            }
        }

        /// <summary>
        /// Assembles the filter context in a fixed chain: defaults, user summary, stage metadata,
        /// file metadata, global placeholders, frontends, action, stages and the read-model item.
        /// Passwords and an attachment are appended only on request. Every call hits the profile
        /// service, file storage and database again.
        /// </summary>
        private async Task<FilterHelper> buildContext(ProcessorStageV2Context context,
            bool includePasswords = false, IAttachment? attachment = null)
        {
            var user = await _profileService.GetSummary(context.UserId);
            var file = _fileStorage.Get(context.FileId);
            var ctxBuilder = new FilterContextBuilderFactory()
                .Default()
                .AddUser(user)
                .AddMetadata(context.Metadata)
                .AddFileMetadata(file.Metadata)
                .AddGlobalPlaceholders(_settingsModel)
                .AddFrontends(context.Frontends, getActionFrontends(context))
                .AddAction(_actionLocator.For(context.ActionId))
                .AddStages(context.Stages)
                .AddItem(await GetItem(context.ItemId), _settingsModel);

            if (includePasswords)
            {
                ctxBuilder.AddPasswords(getPasswords());
            }

            if (attachment != null)
            {
                ctxBuilder.AddAttachment(attachment);
            }

            return new FilterHelper(ctxBuilder.Build());
        }

        /// <summary>
        /// Reads the item without change tracking, loading its Queue and File; an unknown id yields
        /// null, which is passed on to AddItem.
        /// </summary>
        private async Task<ItemDto> GetItem(Guid itemId)
        {
            return await _indexingReadContext.Items
                .AsNoTracking()
                .Include(i => i.Queue)
                .Include(i => i.File)
                .FirstOrDefaultAsync(y => y.Id == itemId);
        }

        /// <summary>
        /// Stores with an empty value are skipped; the rest are decrypted on every call and exposed
        /// under each store's Name.
        /// </summary>
        private List<FilterPrimitive<string>> getPasswords()
        {
            return _settingsModel.ConnectionPasswordStores
                .Where(p => !string.IsNullOrEmpty(p.Value))
                .Select(y => new FilterPrimitive<string>(
                    y.Name,
                    _encryptionHelper.Decrypt(y.Value)))
                .ToList();
        }

        /// <summary>
        /// Returns null when no action is found for the context's action id, because of the
        /// null-conditional access.
        /// </summary>
        private IEnumerable<IFrontEnd> getActionFrontends(ProcessorStageV2Context context)
        {
            return _actionLocator.For(context.ActionId)?.Frontends;
        }
    }
}
