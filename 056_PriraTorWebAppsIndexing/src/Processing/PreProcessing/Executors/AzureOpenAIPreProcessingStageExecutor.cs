/*
 * Runs an Azure OpenAI chat completion for one file in a pre-processing pipeline and stores the
 * reply as metadata on that file. Execute checks the configured external connection and, for a
 * built-in connection, the app credit quota. It then reads the placeholders in the instructions
 * and prompt to decide whether to send the whole PDF text, each page as its own message, or no
 * document text at all. Text comes from the subject file when it is a PDF, otherwise from a
 * generated artefact found by getFileStream. Templates and the API key are expanded by a
 * FilterHelper, the reply is committed as metadata, and token usage on a built-in connection is
 * charged back to the quota.
 */
using System.ClientModel;
using System.Text;
using System.Text.RegularExpressions;
using Azure.AI.OpenAI;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections.ExternalConnections;
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.AppCredit.Throughput;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.Extensions;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Serialization.Json;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.SDK.FileManagement.Bundle.ArtifactManagement;
using PriraTor.WebApps.Serialization.Readers;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Util.Filter.Runtime;
using Microsoft.Extensions.Logging;
using OpenAI.Chat;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors;

/// <summary>
/// Pipeline stage executor bound to AzureOpenAIStage configuration; each call to Execute handles a
/// single file named by the context's FileId.
/// </summary>
public class AzureOpenAIPreProcessingStageExecutor : PreProcessorStageExecutorBase<AzureOpenAIStage>
{
    private readonly IFileStorageRepository _fileRepository;
    private readonly SettingsManager _settingsManager;
    /// <summary>
    /// Created per instance rather than injected; buildFilter asks it for a fresh default context
    /// builder on every call.
    /// </summary>
    private readonly FilterContextBuilderFactory _filterContextBuilderFactory = new();
    private readonly IStageResolverHelper _stageResolver;
    private readonly IEncryptionHelper _encryptionHelper;
    private readonly IAppCreditQuotaFacade _appCreditQuotaFacade;
    private readonly ILogger<AzureOpenAIPreProcessingStageExecutor> _logger;
    /// <summary>
    /// Parses the JSON object extracted from a model reply into a metadata tree; used only when
    /// ParseResponseAsJson is set.
    /// </summary>
    private readonly ITypeReader<IMetaDataItem> _typeReader = new JsonMetadataRawItemReader();

    public AzureOpenAIPreProcessingStageExecutor(
        IFileStorageRepository fileRepository,
        IStageResolverHelper stageResolver,
        SettingsManager settingsManager,
        IEncryptionHelper encryptionHelper,
        IAppCreditQuotaFacade appCreditQuotaFacade,
        ILogger<AzureOpenAIPreProcessingStageExecutor> logger) {
        _fileRepository = fileRepository;
        _stageResolver = stageResolver;
        _settingsManager = settingsManager;
        _encryptionHelper = encryptionHelper;
        _appCreditQuotaFacade = appCreditQuotaFacade;
        _logger = logger;
    }

    /// <summary>
    /// Missing connection settings throw, while an exhausted quota, an empty prompt or a reply
    /// without JSON return an error result instead of throwing. On success it returns the next
    /// stage from the resolver.
    /// </summary>
    public override async Task<PreProcessorStageExecutionResult> Execute(
        PreProcessorStageContext context,
        AzureOpenAIStage configuration,
        CancellationToken cancellationToken) {
        if (configuration.ExternalConnectionId == null) {
            throw new Exception("No External connection configured");
        }

        // Looks the connection up in the cached settings by id; getClient repeats this same lookup
        // later.
        var externalConnection =
            _settingsManager.Cached.ExternalConnections.FirstOrDefault(y => y.Id == configuration.ExternalConnectionId);
        if (externalConnection == null) {
            throw new Exception("Unable to find external connection");
        }

        // can only use consumer if the external connection is built-in then we can check quota
        if (externalConnection is AzureOpenAIBuiltInExternalConnection) {
            // The quota check runs before any file is read or the service is called, so an
            // exhausted quota costs nothing and returns an error result rather than throwing.
            if (await _appCreditQuotaFacade.CanProcess() == false) {
                _logger.LogWarning("App credit quota has been reached");
                return new PreProcessorStageExecutionResult(context.StageId) {
                    NextStage = null,
                    External = false,
                    Splits = false,
                    IsError = true
                };
            }
        }

        // Only get document text and not a single page if needed
        string? textLayer = "none";
        // The subjectText pattern also matches the per-page placeholder, because [^}]* swallows
        // "PerPage". For example, a prompt of "{{ subjectTextPerPage }}" matches both patterns,
        // and the negated per-page test below is what sends it to the "multiple" branch.
        var matchText = "{{\\s*subjectText[^}]*}}";
        var matchTextPerPage = "{{\\s*subjectTextPerPage[^}]*}}";
        string? documentText = null;
        // Whole-document mode needs the subjectText placeholder in either template and no per-page
        // placeholder in the prompt. A per-page placeholder in the instructions alone still
        // selects this mode.
        if ((Regex.Match(configuration.Instructions, matchText).Success ||
             Regex.Match(configuration.Prompt, matchText).Success) &&
            !Regex.Match(configuration.Prompt, matchTextPerPage).Success) {
            documentText = getDocumentText(context);
            // Null only when getFileStream found no readable subject; an empty string from a PDF
            // without a text layer carries on and may produce an empty prompt below.
            if (documentText == null) {
                return skipResult(context);
            }
            textLayer = "regular";
        }
        else if (Regex.Match(configuration.Prompt, matchTextPerPage).Success) {
            textLayer = "multiple";
        }
        else {
            _logger.LogInformation("Skipping parsing subject since placeholder '{{subjectText}}' isn't present");
        }

        // Metadata is included but passwords are not. In per-page mode documentText is null, so
        // subjectText expands to an empty string.
        var filterHelper = buildFilter(context, false, true, documentText);

        _logger.LogInformation("Model: {0}", configuration.Model);
        _logger.LogInformation("Instructions: {0}", configuration.Instructions);
        _logger.LogInformation("Prompt: {0}", configuration.Prompt);

        // Called outside the try block, so a missing connection or bad endpoint propagates without
        // the error log written by the catch.
        var client = await getClient(context, configuration);
        var instructions = await filterHelper.Process(configuration.Instructions);
        var prompt = string.Empty;

        // In per-page mode the prompt template is never expanded or sent; the pages and the
        // instructions form the whole request.
        if (textLayer != "multiple") {
            prompt = (string)await filterHelper.Process(configuration.Prompt);

            _logger.LogInformation("Prompt length: {0}", prompt.Length);

            // An empty expanded prompt is treated as an error rather than a skip, since sending
            // only the instructions would give a meaningless answer.
            if (string.IsNullOrEmpty(prompt)) {
                _logger.LogWarning("Prompt is empty, returning error result. Perhaps there is no text layer?");

                return new PreProcessorStageExecutionResult(context.StageId) {
                    NextStage = null,
                    External = false,
                    Splits = false,
                    IsError = true
                };
            }
        }

        var message = prompt;
        try {
            // Truncation applies only when TokenCount is above 1. It always counts with the
            // gpt-35-turbo encoding, whatever model is configured.
            if (configuration.TokenCount != null && configuration.TokenCount > 1) {
                var tokenCount = configuration.TokenCount.Value;
                var tokenizer = Microsoft.ML.Tokenizers.TiktokenTokenizer.CreateForModel("gpt-35-turbo");
                if (tokenizer.CountTokens(message) > tokenCount) {
                    // we have exceeded the token count so we need to truncate the message
                    var charCount = tokenizer.GetIndexByTokenCount(message, tokenCount, out _, out _);
                    _logger.LogWarning("Truncating open ai message as it exceeds token limit of: {0}",
                        configuration.TokenCount);
                    message = message[..charCount];
                }
            }

            // For Azure OpenAI the model value is used as the deployment name on the endpoint.
            var openAiClient = client.GetChatClient(configuration.Model);

            var openAiOptions = new ChatCompletionOptions();
            // JSON object mode asks the service for a JSON reply; the reply is still searched with
            // a regex below rather than parsed whole.
            if (configuration.ParseResponseAsJson) {
                openAiOptions.ResponseFormat = ChatResponseFormat.CreateJsonObjectFormat();
            }

            var openAiMessages = new List<ChatMessage>();
            if (textLayer == "multiple") {
                openAiMessages.Add(new SystemChatMessage(
                    "You are a helpful assistant that reads multi-page documents and answers instructions based on the entire content. Each page is in an individual message and has '<Start Page #>' and '<End Page #>' to mark the start and end of the page. Please retain all information until the final instruction is received"));
                // ToList enumerates the lazy iterator fully, so its file stream is closed before
                // any request is sent.
                var pages = getDocumentTextByPage(context).ToList();
                // No page is read when the subject is not a PDF and has no converted artefact.
                if (!pages.Any()) {
                    return skipResult(context);
                }
                foreach (var page in pages) {
                    openAiMessages.Add(new UserChatMessage(page));
                }

                // The instructions go last as a user message, so the model sees every page before
                // the task.
                openAiMessages.Add(new UserChatMessage("Using the above content, " + (string)instructions));
            }
            else {
                openAiMessages.Add(new SystemChatMessage((string)instructions));
                openAiMessages.Add(new UserChatMessage(message));
            }

            var openAiResponse = await openAiClient.CompleteChatAsync(openAiMessages, openAiOptions, cancellationToken);
            var result = openAiResponse.Value;
            // Only the first content part of the reply is used; an empty content list throws and
            // is logged and rethrown by the catch.
            var responseContent = result.Content[0].Text;

            _logger.LogInformation("Result: {0}", responseContent);
            if (configuration.ParseResponseAsJson) {
                // try extract the json from the response
                var regex =
                    new Regex(
                        @"\{(?:[^{}]|(?<Open>{)|(?<-Open>}))*\}(?(Open)(?!))"); // this is required to match the first '{' and last '}' otherwise we will get partial json matches
                var matches = regex.Matches(responseContent);

                if (matches.Count == 0) {
                    _logger.LogError("No JSON object found in response");
                    return new PreProcessorStageExecutionResult(context.StageId) {
                        NextStage = null,
                        External = false,
                        Splits = false,
                        IsError = true
                    };
                }

                // Only the first balanced object is read; any later objects in the reply are
                // ignored.
                using var memStream = new MemoryStream(Encoding.UTF8.GetBytes(matches[0].Value ?? ""));

                var collection = _typeReader.Read(memStream);
                await applyCollectionMetadata(context, configuration, collection);
            }
            else {
                // The raw reply text becomes one value under the target id, tagged with the stage
                // name and this executor as its source.
                var singleMetadata = new SingleMetadataItem(configuration.TargetMetadataId, responseContent.ToString());
                singleMetadata.AddAttribute("source", configuration.Name);
                singleMetadata.AddAttribute("sourceType", "AzureOpenAIPreProcessingStageExecutor");
                await applySingleMetadata(context, configuration, singleMetadata);
            }
            
            _logger.LogInformation("Input tokens: {0}", result.Usage.InputTokenCount);
            _logger.LogInformation("Output tokens: {0}", result.Usage.OutputTokenCount);
            _logger.LogInformation("Total tokens: {0}", result.Usage.TotalTokenCount);
            if (externalConnection is AzureOpenAIBuiltInExternalConnection) {
                // Tokens are priced at fixed rates. For example, 1000 input and 500 output tokens
                // give 0.21 + 0.205 = 0.415, which is passed to incrementQuota as a decimal.
                var inputCost = result.Usage.InputTokenCount * 0.00021d;
                var outputCost = result.Usage.OutputTokenCount * 0.00041;
                _logger.LogInformation("Input App Credit consumption: {0}", inputCost);
                _logger.LogInformation("Output App Credit consumption: {0}", outputCost);
                var calculatedCost = inputCost + outputCost;
                _logger.LogInformation("Calculated App Credit consumption total: {0}", calculatedCost);
                await incrementQuota(context, configuration, (decimal)calculatedCost);
            }
        }
        catch (Exception e) {
            _logger.LogError(e, "An error occurred");
            throw;
        }

        // If we have a next stage we can use auto next with no wait because the next stage will indicate execution is pending.
        return new PreProcessorStageExecutionResult(context.StageId) {
            NextStage = _stageResolver.GetNextStage(context, false),
            External = false,
            IsIndexed = false,
            Splits = false,
            IsError = false
        };
    }

    /// <summary>
    /// Builds a non-error skip result that still advances to the next stage, so a file without a
    /// readable document does not block the pipeline.
    /// </summary>
    private PreProcessorStageExecutionResult skipResult(PreProcessorStageContext context) {
        return new PreProcessorStageExecutionResult(context.JobId) {
            NextStage = _stageResolver.GetNextStage(context, false),
            External = false,
            IsIndexed = false,
            Splits = false,
            IsError = false,
            IsSkip = true
        };
    }


    /// <summary>
    /// This is a lazy iterator. The file stream stays open until enumeration finishes or is
    /// abandoned, and the finally block then disposes it. Callers should enumerate it fully, as
    /// Execute does. It yields nothing when the subject has no PDF to read.
    /// </summary>
    private IEnumerable<string> getDocumentTextByPage(PreProcessorStageContext context) {
        // Because the method is an iterator, this log line and the file open run on the first
        // MoveNext, not when the method is called.
        _logger.LogInformation("Getting subject file text layer");

        Stream? subjectFileStream = null;
        try {
            subjectFileStream = getFileStream(context.FileId);

            if (subjectFileStream == null) {
                yield break;
            }

            var document = new Aspose.Pdf.Document(subjectFileStream);

            foreach (var page in document.Pages) {
                var text = DocumentExtensions.GetDocumentText(page).Item2;

                var sb = new StringBuilder();
                // Each page is wrapped in markers that match the system message, e.g. "<Start Page
                // 3 >", the page text, then "<End Page 3 >", each on its own line.
                sb.Append("<Start Page ").Append(page.Number).AppendLine(" >");
                sb.AppendLine(text);
                sb.Append("<End Page ").Append(page.Number).AppendLine(" >");

                yield return sb.ToString();
            }
        }
        finally {
            subjectFileStream?.Dispose();
        }
    }

    /// <summary>
    /// Reads every page of the PDF subject and joins the page texts with no separator. It returns
    /// null when no subject stream exists and disposes the stream in all cases.
    /// </summary>
    private string? getDocumentText(PreProcessorStageContext context) {
        _logger.LogInformation("Getting subject file text layer");

        Stream? subjectFileStream = null;
        try {
            subjectFileStream = getFileStream(context.FileId);

            if (subjectFileStream == null) {
                return null;
            }

            var document = new Aspose.Pdf.Document(subjectFileStream);
            var text = new StringBuilder();
            foreach (var page in document.Pages) {
                var pageText = DocumentExtensions.GetDocumentText(page).Item2;
                text.Append(pageText);
            }

            return text.ToString();
        }
        finally {
            subjectFileStream?.Dispose();
        }
    }

    /// <summary>
    /// Returns an open stream that the caller owns and must dispose; both callers do so in a
    /// finally block. A subject whose name ends in ".pdf" in any case, e.g. "Report.PDF", is opened
    /// directly.
    /// </summary>
    private Stream? getFileStream(Guid fileId) {
        var file = _fileRepository.Get(fileId);
        IArtefact? pdfSubject = null;
        if (!string.Equals(Path.GetExtension(file.Subject.File.Info.Name), ".pdf", StringComparison.InvariantCultureIgnoreCase)) {
            _logger.LogInformation("Unable to find supported subject file");
            // if the current document is not in a supported format, we need to search for the parsed artefact
            pdfSubject = file.Artefacts
                .Where(y =>
                    getGeneratedParent(file, y) == file.Id &&
                    y.Info.Type != "http://norvetra.prirator.com.au/bundle/artefacts/type/thumbnail")
                .FirstOrDefault();
            if (pdfSubject == null) {
                _logger.LogWarning("Unable to find supported subject file artefact. Skipping stage");
                // unable to find an accepted subject file
                return null;
            }
        }

        Stream? subjectFileStream = null;
        if (pdfSubject != null) {
            subjectFileStream = pdfSubject.Open();
        }
        else {
            subjectFileStream = file.Subject.Open();
        }

        _logger.LogInformation("subject found for extraction");

        return subjectFileStream;
    }

    /// <summary>
    /// Finds which item an artefact was generated from using its slash-separated name. A single
    /// segment such as "scan.pdf" belongs to the file itself. For "a/b/c.pdf" the parent is the
    /// attachment named "a/b", whose Info.Id is parsed as a Guid. Null means no such attachment,
    /// and Guid.Parse throws if the id is not a Guid.
    /// </summary>
    private static Guid? getGeneratedParent(IFile file, IArtefact attachment) {
        var naming = attachment.Info.Name.Split('/').ToList();
        if (naming.Count == 1) {
            return file.Id;
        }

        var parentName = string.Join('/', naming.Take(naming.Count - 1));
        var parentAttachment = file.Attachments.FirstOrDefault(a => a.Info.Name == parentName);
        if (parentAttachment?.Info.Id != null) {
            return Guid.Parse(parentAttachment.Info.Id);
        }

        return null;
    }

    /// <summary>
    /// Replaces any existing value under the target id, with spaces removed by RemoveSpaces, and
    /// commits straight away. OverwriteValues is not consulted for single replies.
    /// </summary>
    private async Task applySingleMetadata(
        PreProcessorStageContext context,
        AzureOpenAIStage configuration,
        SingleMetadataItem metadata) {
        var file = _fileRepository.Get(context.FileId);

        var id = configuration.TargetMetadataId.RemoveSpaces();
        file.Metadata[id] = metadata;

        await _fileRepository.Commit();
    }

    /// <summary>
    /// Renames the parsed root to the target id and tags every child, or the single item itself,
    /// with the stage name and this executor as source. Other metadata types pass through
    /// unchanged.
    /// </summary>
    private void applySourceInfo(PreProcessorStageContext context, AzureOpenAIStage configuration, IMetaDataItem metadata) {
        switch (metadata) {
            case ObjectMetadataItem objectCollection: {
                    objectCollection.Name = configuration.TargetMetadataId;
                    objectCollection.Id = configuration.TargetMetadataId;
                    foreach (var item in objectCollection) {
                        item.Attributes.Add(new MetaDataItemAttribute("source", configuration.Name));
                        item.Attributes.Add(new MetaDataItemAttribute("sourceType", nameof(AzureOpenAIPreProcessingStageExecutor)));
                    }
                    break;
                }
            case CollectionMetadataItem collection: {
                    collection.Name = configuration.TargetMetadataId;
                    collection.Id = configuration.TargetMetadataId;
                    foreach (var item in collection) {
                        item.Attributes.Add(new MetaDataItemAttribute("source", configuration.Name));
                        item.Attributes.Add(new MetaDataItemAttribute("sourceType", nameof(AzureOpenAIPreProcessingStageExecutor)));
                    }
                    break;
                }
            case SingleMetadataItem single: {
                    single.Name = configuration.TargetMetadataId;
                    single.Id = configuration.TargetMetadataId;
                    single.Attributes.Add(new MetaDataItemAttribute("source", configuration.Name));
                    single.Attributes.Add(new MetaDataItemAttribute("sourceType", nameof(AzureOpenAIPreProcessingStageExecutor)));
                    break;
                }
        }
    }

    /// <summary>
    /// Stores a parsed JSON reply, first stamping source info on it, then committing once at the
    /// end.
    /// </summary>
    private async Task applyCollectionMetadata(
        PreProcessorStageContext context,
        AzureOpenAIStage configuration,
        IMetaDataItem metadata) {
        var file = _fileRepository.Get(context.FileId);

        applySourceInfo(context, configuration, metadata);

        // With OverwriteValues set, each top-level key of an object reply replaces the value of
        // the same id on the file; collections are merged and any other item replaces the target
        // id.
        if (configuration.OverwriteValues) {
            // need to break it down into separate items and overwrite existing values
            switch (metadata) {
                // A value matching IMetadataCollection is merged here before the object case is
                // considered.
                case IMetadataCollection collection:
                    file.Metadata.Merge(collection);
                    break;
                case ObjectMetadataItem objectCollection: {
                        // because the metadata collection has an id every time which results in a new set it ends in an invalid object
                        foreach (var obj in objectCollection) {
                            file.Metadata[obj.Id] = obj;
                        }

                        break;
                    }
                default:
                    file.Metadata[configuration.TargetMetadataId] = metadata;
                    break;
            }
        }
        else {
            switch (metadata) {
                case IMetadataCollection objectCollection:
                    file.Metadata.Merge(objectCollection);
                    break;
                case ObjectMetadataItem objectCollection: {
                        // because the metadata collection has an id every time which results in a new set it ends in an invalid object
                        foreach (var obj in objectCollection) {
                            // Without overwrite, a key is written only when the file holds no
                            // value for it and the reply does. For example, an existing non-empty
                            // "title" is kept, while an empty "author" is filled from the reply.
                            var currentMetadataItem = file.Metadata[obj.Id];
                            // If there is no current metadata item & there is a value
                            var metadataItem = obj;
                            if (!currentMetadataItem.MetadataHasValue() && metadataItem.MetadataHasValue()) {
                                file.Metadata[obj.Id] = obj;
                            }
                        }

                        break;
                    }
                default:
                    file.Metadata[configuration.TargetMetadataId] = metadata;
                    break;
            }
        }

        await _fileRepository.Commit();
    }

    /// <summary>
    /// Charges the computed consumption to this stage's id and type name, recorded against the
    /// context's page id.
    /// </summary>
    private async Task incrementQuota(
        PreProcessorStageContext context,
        AzureOpenAIStage configuration,
        decimal consumption) {
        _logger.LogInformation("Incrementing quota consumption: {0}", consumption);
        await _appCreditQuotaFacade.Process(configuration.Id, nameof(AzureOpenAIStage), consumption, context.Page.Id);
    }

    /// <summary>
    /// Each call builds a new context from the global placeholders, optional decrypted passwords,
    /// optional file metadata and a subjectText member. The member is always set, to an empty
    /// string when no text is passed.
    /// </summary>
    private FilterHelper buildFilter(
        PreProcessorStageContext context,
        bool includePasswords = false,
        bool includeMetadata = false,
        string? textLayer = null
    ) {
        var contextBuilder = _filterContextBuilderFactory.Default().AddGlobalPlaceholders(_settingsManager);

        if (includePasswords) {
            // connection passwords
            contextBuilder.AddPasswords(getPasswords());
        }

        if (includeMetadata) {
            // The file's metadata is registered twice, through both AddMetadata and
            // AddFileMetadata.
            var file = _fileRepository.Get(context.FileId);
            contextBuilder
                .AddMetadata(file.Metadata)
                .AddFileMetadata(file.Metadata);
        }

        contextBuilder.AddMember("subjectText", textLayer ?? string.Empty);

        return new FilterHelper(contextBuilder.Build());
    }

    /// <summary>
    /// Stores with a null or empty value are skipped; each remaining value is decrypted and exposed
    /// under its store name.
    /// </summary>
    private List<FilterPrimitive<string>> getPasswords() {
        return _settingsManager.Cached.ConnectionPasswordStores
            .Where(p => !string.IsNullOrEmpty(p.Value))
            .Select(y => new FilterPrimitive<string>(y.Name, _encryptionHelper.Decrypt(y.Value)))
            .ToList();
    }

    private async Task<AzureOpenAIClient> getClient(PreProcessorStageContext context, AzureOpenAIStage stage) {
        if (stage.ExternalConnectionId == null) {
            throw new KeyNotFoundException("No external connection configured");
        }

        var externalConnection = _settingsManager.Cached.ExternalConnections.FirstOrDefault(y =>y.Id == stage.ExternalConnectionId);

        if (externalConnection == null) {
            throw new KeyNotFoundException("No external connection found");
        }

        // Only connections implementing IAzureOpenAIExternalConnection can supply an endpoint and
        // key; any other type throws.
        if (externalConnection is not IAzureOpenAIExternalConnection azureOpenAi) {
            throw new InvalidCastException("Invalid external connection");
        }

        var apiKey = _encryptionHelper.Decrypt(azureOpenAi.ApiKey)!;
        
        // filter the api key to support parameters.
        apiKey = (string)await buildFilter(context, includePasswords:true).Process(apiKey);

        var endpoint = azureOpenAi.Endpoint;

        var apiKeyCredential = new ApiKeyCredential(apiKey);

        // new Uri throws if the stored endpoint is not an absolute URI.
        var apiClient = new AzureOpenAIClient(new Uri(endpoint), apiKeyCredential);

        return apiClient;
    }
}
