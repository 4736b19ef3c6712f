/*
 * Finds sensitive or configured text in a file's PDF content and records each hit as a located
 * zone in the file's metadata. Execute chooses one of four detection paths from the stage
 * configuration type: an Azure AI Language PII call, an HTTP analyze service behind a Presidio
 * connection, a local credit card scan, or configured text searches. Each path gets a PDF stream
 * from getFileStream and reads every page with GetDocumentText. It matches each hit's character
 * range to text fragments, and createPiiZone turns those into a row with bounding points in
 * inches. Results are stored on the file and committed through the file storage repository, and
 * the two service paths charge app credit when the connection is built in. buildContext supplies
 * the placeholder resolver used for the Azure key and for search texts.
 */
using System.Drawing;
using System.IO.Abstractions;
using Aspose.Pdf;
using Azure;
using Azure.AI.TextAnalytics;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections.ExternalConnections;
using PriraTor.WebApps.Administration.Infrastructure.Extensions;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Pages.Indexing.Classes;
using PriraTor.WebApps.Administration.Pages.Indexing.Extraction;
using PriraTor.WebApps.Administration.Pages.Indexing.IdentifyInfo;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.AppCredit.Throughput;
using PriraTor.WebApps.Extensions;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.FileManagement.Infrastructure.EF;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using PriraTor.WebApps.Indexing.Imaging;
using PriraTor.WebApps.Indexing.Imaging.Attributes;
using PriraTor.WebApps.Indexing.Processing.Providers;
using PriraTor.WebApps.Indexing.Processing.Shared.IdentifyInfo;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Session;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Util.Filter.Runtime;
using Microsoft.Extensions.Logging;
using IFile = PriraTor.WebApps.FileManagement.IFile;
using Newtonsoft.Json;
using System.Text.Json;
using System.Threading;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.Extraction.DocGenerationService;
using PriraTor.WebApps.Indexing.Processing.Shared.IdentifyInfo.IdentifiedObject;
using Microsoft.EntityFrameworkCore;
using Path = System.IO.Path;

namespace PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;

/// <summary>
/// Stage executor for IdentifyInfoProcessorStage. All state it holds is injected services, and each
/// call to Execute works only on the context and configuration passed in.
/// </summary>
public class IdentifyInfoProcessorStageV2Executor : StageExecutorBase<IdentifyInfoProcessorStage>
{
    private readonly IProfileService _profileService;
    private readonly IActionLocator _actionLocator;
    private readonly IFileStorageRepository _fileStorage;
    private readonly IEncryptionHelper _encryptionHelper;
    private readonly IAppCreditQuotaFacade _appCreditQuotaFacade;
    /// <summary>
    /// Supplies the cached external connections, password stores and global placeholders. Every
    /// lookup here reads the Cached snapshot.
    /// </summary>
    private readonly SettingsManager _settingsManager;
    /// <summary>
    /// Read-side EF context, used only by GetItem to load the indexing item for the filter context.
    /// </summary>
    private readonly IndexingReadContext _indexingReadContext;
    private readonly ILogger<IdentifyInfoProcessorStageV2Executor> _logger;

    public IdentifyInfoProcessorStageV2Executor(IProfileService profileService, IActionLocator actionLocator,
        IFileStorageRepository fileStorage, IEncryptionHelper encryptionHelper,
        IAppCreditQuotaFacade appCreditQuotaFacade,
        SettingsManager settingsManager, IndexingReadContext indexingReadContext,
        ILogger<IdentifyInfoProcessorStageV2Executor> logger)
    {
        _profileService = profileService;
        _actionLocator = actionLocator;
        _fileStorage = fileStorage;
        _encryptionHelper = encryptionHelper;
        _appCreditQuotaFacade = appCreditQuotaFacade;
        _settingsManager = settingsManager;
        _indexingReadContext = indexingReadContext;
        _logger = logger;
    }

    /// <summary>
    /// Dispatches on the runtime type of the inner configuration object. Each branch returns a
    /// Success result, or returns an empty Success result when no PDF stream is found.
    /// </summary>
    public override async Task<ProcessorStageV2Result> Execute(IdentifyInfoProcessorStage configuration,
        ProcessorStageV2Context context,
        CancellationToken cancellationToken)
    {
        switch (configuration.Configuration)
        {
            case IdentifyPresidioConfiguration presidioConfiguration:
                return await identifyPresidio(context, presidioConfiguration, configuration);
            case IdentifyAzureAiLanguageConfiguration azureAiLanguageConfiguration:
                return await identifyAzureLanguage(context, azureAiLanguageConfiguration, configuration);
            case IdentifyCreditCardConfiguration creditCardConfiguration:
                return await creditCardIdentifier(context, creditCardConfiguration, configuration);
            case IdentifyTextConfiguration textConfiguration:
                return await textIdentifier(context, textConfiguration, configuration);
            // An inner configuration of any other type, or a null one, throws, so a new identify
            // kind needs its own case here.
            default:
                throw new ArgumentOutOfRangeException(nameof(configuration));
        }
    }

    /// <summary>
    /// Azure AI Language path. It checks the connection and quota, resolves the API key, sends each
    /// non-empty page's text for PII recognition, and stores the zones under one collection on the
    /// file.
    /// </summary>
    private async Task<ProcessorStageV2Result> identifyAzureLanguage(ProcessorStageV2Context context,
        IdentifyAzureAiLanguageConfiguration configuration, IdentifyInfoProcessorStage stageConfiguration)
    {
        // Both a missing id and an id with no matching cached connection throw before any file is
        // opened.
        if (!configuration.ExternalConnectionId.HasValue)
        {
            throw new Exception("No External connection configured");
        }

        var externalConnection = _settingsManager.Cached.ExternalConnections.FirstOrDefault(y =>
            y.Id == configuration.ExternalConnectionId);
        
        if (externalConnection is null)
        {
            throw new Exception("Unable to find external connection");
        }

        // The quota pre-check covers only this built-in connection type. A user-supplied Azure
        // connection runs without checking credit.
        if (externalConnection is AzureAiLanguageBuiltInExternalConnection)
        {
            if (!await this._appCreditQuotaFacade.CanProcess())
            {
                _logger.LogWarning("App credit quota has been reached");

                throw new Exception("App credit quota has been reached");
            }
        }

        // The connection is used through the interface so built-in and custom Azure connections
        // share the same ApiKey and Endpoint reads.
        var connection = externalConnection as IAzureAiLanguageExternalConnection;

        var apiKey =
            this._encryptionHelper.Decrypt(connection.ApiKey);

        // Passwords are included here, so the decrypted key can be written as a placeholder that
        // resolves to a decrypted password store entry.
        var filterHelper = await buildContext(context, true);
        
        // The stored key is decrypted first and then passed through the filter, and the result is
        // used directly as the Azure key credential.
        var value = await filterHelper.Process(apiKey, false);

        var credentials = new AzureKeyCredential((string)value);
        var endpoint = new Uri(connection.Endpoint);

        Stream? stream = null;

        using var httpClient = new HttpClient();

        // Running total of characters sent to the service. Only pages with text add to it, and it
        // is the basis for the credit charge after the loop.
        decimal textLength = 0;

        try
        {
            var stageResult =
                new MetadataCollection();

            // Entities come as a semicolon-separated list. For example " Person; ;Email " becomes
            // ["Person", "Email"], and a null setting gives an empty list.
            var configuredEntities = configuration.Entities?.Split(";")
                .Select(y => y.Trim())
                .Where(y => !string.IsNullOrEmpty(y))
                .ToList();

            var categories =
                configuredEntities ?? new List<string>();

            _logger.LogInformation("Using entities: {0}", string.Join(",", categories));

            // A null stream means neither the subject nor any usable artefact is a PDF. The stage
            // then reports success with no metadata and no charge.
            stream = getFileStream(context.FileId);

            if (stream is null)
            {
                return new ProcessorStageV2Result
                {
                    Metadata = stageResult,
                    StageName = stageConfiguration.Alias,
                    Status = ResultStatus.Success
                };
            }


            // All zones from all pages go into this one collection, whose id defaults to
            // "identifiedInfo" when no target id is set.
            var detectionResult =
                new CollectionMetadataItem(string.IsNullOrEmpty(configuration.TargetMetadataId)
                    ? "identifiedInfo"
                    : configuration.TargetMetadataId);

            // Row counter shared across pages. It advances only when a zone is actually created,
            // so row ids stay consecutive within a run.
            int count = 1;

            var client = new TextAnalyticsClient(endpoint, credentials);

            var options = new RecognizePiiEntitiesOptions();

            // Each configured name is wrapped as a PiiEntityCategory without checking it. With no
            // names configured, the Default category is used instead.
            if (categories.Any())
            {
                categories.ForEach(y => options.CategoriesFilter.Add(new PiiEntityCategory(y)));
            }
            else
            {
                options.CategoriesFilter.Add(PiiEntityCategory.Default);
            }

            // The stream is read as a PDF whatever it came from. getFileStream is what ensures a
            // PDF subject or a chosen artefact.
            Aspose.Pdf.Document pdf = new Aspose.Pdf.Document(stream);

            foreach (var page in pdf.Pages)
            {
                // Returns the fragments with their character ranges in pageText, plus the page
                // text. Entity offsets from the service index into this same string.
                var (fragments, pageText) = page.GetDocumentText();

                if (!string.IsNullOrEmpty(pageText))
                {
                    // Charged length is measured before the call, so a page counts even if no
                    // entities come back.
                    textLength += pageText.Length;

                    PiiEntityCollection response = client.RecognizePiiEntities(pageText, options: options).Value;

                    _logger.LogInformation("Redacted Text: " + response.RedactedText);

                    if (response.Count == 0)
                    {
                        _logger.LogInformation("No entities were found.");
                    }
                    else
                    {
                        // Entities with the same text are kept only once per page, with the first
                        // one winning. The rest are sorted by position, so a repeated name on a
                        // page gives one zone.
                        var entities = response.DistinctBy(y => y.Text).OrderBy(y => y.Offset).ToList();

                        _logger.LogInformation($"Recognized {entities.Count} PII entit{(entities.Count > 1 ? "ies" : "y")}:");

                        foreach (var entity in entities)
                        {
                            _logger.LogInformation($"Text: {entity.Text}, Category: {entity.Category}, SubCategory: {entity.SubCategory}, " +
                                                   $"Confidence score: {entity.ConfidenceScore}");

                            // The range slice takes the exact matched characters. For example,
                            // offset 10 and length 5 gives pageText[10..15].
                            var selectedText = pageText[entity.Offset..(entity.Offset + entity.Length)];

                            // A fragment overlaps the entity when it ends after the start and
                            // starts before the end. For range [10,15), a fragment [0,10) is
                            // excluded and [12,20) is included.
                            var piiFragments = fragments.Where(frag =>
                                    frag.End > entity.Offset && frag.Start < entity.Offset + entity.Length)
                                .ToList();

                            // Category and score are stored as strings. The subcategory adds an
                            // extra field only when Azure returns one.
                            var zone = createPiiZone(stageConfiguration, count, page, selectedText, piiFragments,
                                entity.Category.ToString(), entity.ConfidenceScore.ToString(), subCategory: entity.SubCategory);

                            if (zone is null)
                            {
                                _logger.LogDebug("resulted zone is null");
                            }
                            else
                            {
                                detectionResult.Add(zone);
                                count++;
                            }
                        }
                    }
                }
            }

            // The file is loaded and committed only when at least one zone exists, so a run with
            // no hits leaves stored metadata alone.
            if (detectionResult.Count > 0)
            {
                _logger.LogInformation("Updating subject file");

                var file = _fileStorage.Get(context.FileId);

                // Storing the collection under its id replaces any earlier value under
                // that key. The file is only touched when at least one zone was found.
                file.Metadata[detectionResult.Id] = detectionResult;

                await _fileStorage.Commit();

                stageResult.Add(detectionResult);
            }
            
            // Credit is charged for any built-in connection, after storage. A failure earlier in
            // the try block skips the charge.
            if (externalConnection is IBuiltInSetting)
            {
                // The rate is per thousand characters of page text. For example, 5000 characters
                // gives 5 × 0.0021 = 0.0105.
                decimal word = textLength / 1000;
                decimal cost = (decimal)0.0021 * word;

                _logger.LogInformation("Calculated App Credit consumption total: {0}", cost);

                await incrementQuota(context, stageConfiguration, cost);
            }

            return new ProcessorStageV2Result
            {
                Metadata = stageResult,
                StageName = stageConfiguration.Alias,
                Status = ResultStatus.Success
            };
        }
        finally
        {
            // The stream is disposed on every exit, including the early return and exceptions. The
            // HttpClient is disposed by its using declaration.
            stream?.Dispose();
        }
    }

    /// <summary>
    /// Builds one row item for a hit: value, entity type, confidence and, when given, subcategory,
    /// each tagged with the same detection area. Returns null when there are no fragments or no
    /// usable box.
    /// </summary>
    private ObjectMetadataItem? createPiiZone(IdentifyInfoProcessorStage configuration, int count, Page page,
        string piiText, List<TextFragmentPosition> entityFragments, string entityType, string confidence, string? subCategory = null)
    {
        // Offsets that fall between fragments give an empty list. The hit is then dropped with a
        // warning, not stored without a location.
        if (entityFragments.Count() == 0)
        {
            _logger.LogWarning("unable to find fragments belonging to pii text {0}", piiText);

            return null;
        }

        double llX = 0;

        double llY = 0;

        double urX = 0;

        double urY = 0;

        // A single fragment may hold more text than the hit, so the hit's own segment is cut out
        // to get a tighter box.
        if (entityFragments.Count == 1)
        {
            var singleFragment = entityFragments.First().Fragment;

            // The position is the first IndexOf of the hit text inside the fragment, so a repeated
            // string inside one fragment always maps to its first occurrence.
            var textSegments = singleFragment.IsolateTextSegments(singleFragment.Text.IndexOf(piiText), piiText.Length);

            // Only the first isolated segment's rectangle is used. If no segments come back, all
            // coordinates stay zero and the zone is skipped below.
            if (textSegments.Any())
            {
                var firstSegment = textSegments.First();

                llX = firstSegment.Rectangle.LLX;
                llY = firstSegment.Rectangle.LLY;
                urX = firstSegment.Rectangle.URX;
                urY = firstSegment.Rectangle.URY;
            }
        }
        else
        {
            // A hit that spans several fragments gets the union box: the smallest lower-left and
            // the largest upper-right across them.
            llX = entityFragments.Min(y => y.Fragment.Rectangle.LLX);
            llY = entityFragments.Min(y => y.Fragment.Rectangle.LLY);
            urX = entityFragments.Max(y => y.Fragment.Rectangle.URX);
            urY = entityFragments.Max(y => y.Fragment.Rectangle.URY);
        }

        // All four values at zero is treated as "no box found", and no zone is created.
        if (llX == 0 && llY == 0 && urX == 0 && urY == 0)
        {
            _logger.LogInformation("All coordinates are 0. Skipping zone");
            return null;
        }

        // PDF points are divided by 72 to give inches, and y is measured from the top by
        // subtracting it from the page height. For example, height 792, llX 72, llY 700 and urY
        // 712 give x 1.0 with a top of about 1.11 and a bottom of about 1.28. The corners run
        // bottom-left, bottom-right, top-right, top-left.
        var points = new[]
        {
            new PointF((float)llX / 72, (float)(page.Rect.Height - llY) / 72),
            new PointF((float)urX / 72, (float)(page.Rect.Height - llY) / 72),
            new PointF((float)urX / 72, (float)(page.Rect.Height - urY) / 72),
            new PointF((float)llX / 72, (float)(page.Rect.Height - urY) / 72)
        };

        // One area per zone, tied to the 1-based page number of the page.
        var detections = new[]
        {
            new DetectionArea(
                page.Number,
                points)
        };

        // The row id comes from the caller's counter, for example "row_3". Confidence is stored
        // both as a field and as an attribute on every field.
        var detectionResult =
            new ObjectMetadataItem("row_" + count)
            {
                DecorateItem(new SingleMetadataItem("value", piiText),
                    detections,
                    configuration,
                    confidence),
                DecorateItem(new SingleMetadataItem("entity_type", entityType),
                    detections,
                    configuration,
                    confidence),
                DecorateItem(new SingleMetadataItem("confidence", confidence),
                    detections,
                    configuration,
                    confidence),
            };

        // Azure is the only caller that passes a subcategory. The other paths never add this
        // field.
        if (!string.IsNullOrEmpty(subCategory))
        {
            detectionResult.Add(DecorateItem(new SingleMetadataItem("subcategory", subCategory),
                detections,
                configuration,
                confidence));
        }

        return detectionResult;
    }

    /// <summary>
    /// Records the computed consumption against this stage's id with the fixed label passed here,
    /// together with the context's page id.
    /// </summary>
    private async Task incrementQuota(ProcessorStageV2Context context, IdentifyInfoProcessorStage configuration,
        decimal consumption)
    {
        _logger.LogInformation("Incrementing quota consumption: {0}", consumption);

        await _appCreditQuotaFacade.Process(configuration.Id,
            "AzureOpenAIStage", consumption, context.PageId);
    }

    /// <summary>
    /// Presidio path. It posts each non-empty page's text to the connection's analyze endpoint and
    /// turns each returned span into a zone, following the same storage and charging pattern as the
    /// Azure path.
    /// </summary>
    private async Task<ProcessorStageV2Result> identifyPresidio(ProcessorStageV2Context context,
        IdentifyPresidioConfiguration configuration, IdentifyInfoProcessorStage stageConfiguration)
    {
        if (!configuration.ExternalConnectionId.HasValue)
        {
            throw new Exception("No External connection configured");
        }

        var externalConnection = _settingsManager.Cached.ExternalConnections.FirstOrDefault(y =>
            y.Id == configuration.ExternalConnectionId);

        if (externalConnection is null)
        {
            throw new Exception("Unable to find external connection");
        }

        // As on the Azure path, only this built-in connection type is checked against the credit
        // quota before work starts.
        if (externalConnection is PresidioBuiltInExternalConnection)
        {
            if (!await this._appCreditQuotaFacade.CanProcess())
            {
                _logger.LogWarning("App credit quota has been reached");

                throw new Exception("App credit quota has been reached");
            }
        }

        var connection = externalConnection as IPresidioExternalConnection;

        decimal textLength = 0;

        Stream? stream = null;

        using var httpClient = new HttpClient();

        try
        {
            var stageResult =
                new MetadataCollection();

            stream = getFileStream(context.FileId);

            if (stream is null)
            {
                return new ProcessorStageV2Result
                {
                    Metadata = stageResult,
                    StageName = stageConfiguration.Alias,
                    Status = ResultStatus.Success
                };
            }

            int count = 1;

            Aspose.Pdf.Document pdf = new Aspose.Pdf.Document(stream);

            // Entity names are trimmed and upper-cased before being sent. As on the cloud path,
            // empty entries are dropped.
            var configuredEntities = configuration.Entities?.Split(";").Select(y => y.Trim().ToUpper())
                .Where(y => !string.IsNullOrEmpty(y)).ToArray();

            var detectionResult =
                new CollectionMetadataItem(string.IsNullOrEmpty(configuration.TargetMetadataId)
                    ? "identifiedInfo"
                    : configuration.TargetMetadataId);

            _logger.LogInformation("Using entities: {0}", string.Join(",", configuredEntities ?? Array.Empty<string>()));

            // The endpoint gets exactly one slash before "analyze", so endpoints written with or
            // without a trailing slash both end in "/analyze".
            var analyseUrl = connection.Endpoint;

            if (!analyseUrl.EndsWith("/"))
            {
                analyseUrl += "/";
            }

            analyseUrl += "analyze";

            _logger.LogInformation("Using analyseUrl: {0}", analyseUrl);

            foreach (var page in pdf.Pages)
            {
                var (fragments, pageText) = page.GetDocumentText();

                if (!string.IsNullOrEmpty(pageText))
                {
                    textLength += pageText.Length;

                    // Language is fixed to English. The entities array, null when no entities are
                    // configured, is serialised as it stands.
                    var analyzeRequest = new
                    {
                        text = pageText,
                        language = "en",
                        entities = configuredEntities
                    };

                    var response = await httpClient.PostAsync(analyseUrl,
                        new StringContent(System.Text.Json.JsonSerializer.Serialize(analyzeRequest),
                            System.Text.Encoding.UTF8, "application/json"));

                    var responseContent = await response.Content.ReadAsStringAsync();

                    // The response body is read as a list of spans with start, end, entity_type
                    // and score. The status code is not checked before this.
                    var deserializeResponse =
                        System.Text.Json.JsonSerializer.Deserialize<List<IdentifiedEntity>>(responseContent);

                    if (deserializeResponse.Count() != 0)
                    {
                        foreach (var entity in deserializeResponse)
                        {
                            // Presidio spans are start/end pairs, so the length is end - start.
                            // For example, start 4 and end 9 takes 5 characters.
                            var selectedText = pageText.Substring(entity.start, entity.end - entity.start);

                            // Same half-open overlap test as the Azure path, applied to [start,
                            // end).
                            var entityFragments = fragments.Where(frag =>
                                    frag.End > entity.start && frag.Start < entity.end)
                                .ToList();

                            var zone = createPiiZone(stageConfiguration, count, page, selectedText, entityFragments,
                                entity.entity_type, entity.score.ToString());

                            if (zone is null)
                            {
                                _logger.LogDebug("resulted zone is null");
                            }
                            else
                            {
                                detectionResult.Add(zone);
                                count++;
                            }
                        }
                    }
                }
            }

            // As with Azure, the collection replaces any value under the same id on the file, and
            // only when it has at least one zone.
            if (detectionResult.Count > 0)
            {
                _logger.LogInformation("Applying data to file");

                var file = _fileStorage.Get(context.FileId);

                file.Metadata[detectionResult.Id] = detectionResult;

                await _fileStorage.Commit();

                stageResult.Add(detectionResult);
            }
            
            // Charged only for built-in connections, and only after the file commit succeeds.
            if (externalConnection is IBuiltInSetting)
            {
                decimal word = textLength / 1000;
                // The rate is one tenth of the Azure rate. For example, 5000 characters gives 5 ×
                // 0.00021 = 0.00105.
                decimal cost = (decimal)0.00021 * word;

                _logger.LogInformation("Calculated App Credit consumption total: {0}", cost);

                await incrementQuota(context, stageConfiguration, cost);
            }

            return new ProcessorStageV2Result
            {
                Metadata = stageResult,
                StageName = stageConfiguration.Alias,
                Status = ResultStatus.Success
            };
        }
        finally
        {
            stream?.Dispose();
        }
    }

    /// <summary>
    /// Local credit card scan. No connection or quota is involved and no credit is charged. Zones
    /// are stored like the service paths.
    /// </summary>
    private async Task<ProcessorStageV2Result> creditCardIdentifier(ProcessorStageV2Context context,
        IdentifyCreditCardConfiguration configuration, IdentifyInfoProcessorStage stageConfiguration)
    {
        Stream? stream = null;

        var stageResult =
            new MetadataCollection();

        using var httpClient = new HttpClient();

        try
        {
            stream = getFileStream(context.FileId);

            if (stream is null)
            {
                return new ProcessorStageV2Result
                {
                    Metadata = stageResult,
                    StageName = stageConfiguration.Alias,
                    Status = ResultStatus.Success
                };
            }

            // Counter advances only for created zones, so row ids have no gaps within a run.
            var count = 1;

            var pdf = new Document(stream);


            var detectionResult =
                new CollectionMetadataItem(string.IsNullOrEmpty(configuration.TargetMetadataId)
                    ? "identifiedInfo"
                    : configuration.TargetMetadataId);

            foreach (var page in pdf.Pages)
            {
                var (fragments, pageText) = page.GetDocumentText();

                // Detection runs on every page, including empty text. The flag decides whether
                // only card numbers judged valid are returned.
                foreach (var entity in CreditCardIdentifier.IdentifyEntities(pageText,
                             configuration.OnlyIncludeValidCardNumbers))
                {
                    var selectedText = pageText.Substring(entity.start, entity.end - entity.start);

                    var entityFragments = fragments.Where(frag =>
                            frag.End > entity.start && frag.Start < entity.end)
                        .ToList();

                    var zone = createPiiZone(stageConfiguration, count, page, selectedText, entityFragments,
                        entity.entity_type, entity.score.ToString());

                    if (zone is null)
                    {
                        _logger.LogDebug("resulted zone is null");
                    }
                    else
                    {
                        detectionResult.Add(zone);
                        count++;
                    }
                }
            }

            if (detectionResult.Count > 0)
            {
                _logger.LogInformation("Applying data to file");

                var file = _fileStorage.Get(context.FileId);

                // Replaces any earlier collection with the same id, as in the other
                // zone-collection paths.
                file.Metadata[detectionResult.Id] = detectionResult;

                await _fileStorage.Commit();

                stageResult.Add(detectionResult);
            }

            return new ProcessorStageV2Result
            {
                Metadata = stageResult,
                StageName = stageConfiguration.Alias,
                Status = ResultStatus.Success
            };
        }
        finally
        {
            stream?.Dispose();
        }
    }

    /// <summary>
    /// Configured text search. Each search can write to its own metadata id, either as a list of
    /// zones or as one value. The results are merged into the file's metadata, not stored under one
    /// fixed key.
    /// </summary>
    private async Task<ProcessorStageV2Result> textIdentifier(ProcessorStageV2Context context,
        IdentifyTextConfiguration configuration, IdentifyInfoProcessorStage stageConfiguration)
    {
        Stream? stream = null;

        var stageResult =
            new MetadataCollection();

        using var httpClient = new HttpClient();

        try
        {
            stream = getFileStream(context.FileId);

            if (stream is null)
            {
                return new ProcessorStageV2Result
                {
                    Metadata = stageResult,
                    StageName = stageConfiguration.Alias,
                    Status = ResultStatus.Success
                };
            }

            var count = 1;

            var pdf = new Document(stream);

            // Built without passwords, so search texts can use context placeholders but not
            // password store entries.
            var filterHelper = await buildContext(context);
            
            foreach (var page in pdf.Pages)
            {
                var (fragments, pageText) = page.GetDocumentText();
                    
                _logger.LogInformation("Searching page number {0}", page.Number);

                // Every search configuration runs on every page. The search text is resolved again
                // for each page.
                foreach (var searchConfiguration in configuration.SearchConfigurations)
                {
                    // Placeholders in the search text are replaced from the filter context before
                    // searching, and the resolved value is what the log and the search receive.
                    var value
                        = await filterHelper.Process(searchConfiguration.SearchText, false);

                    _logger.LogInformation("Searching for text: '{0}', is regex: {1}", value, searchConfiguration.IsRegex);
                    
                    // The fourth argument is the inverse of CaptureMultipleValues, so the
                    // single-value setting and the list setting reach the search helper as
                    // opposite flags.
                    foreach (var entity in TextSearchIdentifier.IdentifyEntities(pageText, (string)value,
                                 !searchConfiguration.CaptureMultipleValues, searchConfiguration.IsRegex, _logger))
                    {
                        var selectedText = pageText.Substring(entity.start, entity.end - entity.start);  

                        var entityFragments = fragments.Where(frag =>
                                frag.End > entity.start && frag.Start < entity.end)
                            .ToList();

                        var zone = createPiiZone(stageConfiguration, count, page, selectedText, entityFragments,
                            entity.entity_type, entity.score.ToString());

                        if (zone is null)
                        {
                            _logger.LogInformation("resulted zone is null. Skipping");
                            continue;
                        }

                        // Each search configuration picks its own target id. When it has none,
                        // results share "identifiedInfo" with other searches that also have none.
                        var metadataId = string.IsNullOrEmpty(searchConfiguration.TargetMetadataId)
                            ? "identifiedInfo"
                            : searchConfiguration.TargetMetadataId;
                        
                        _logger.LogInformation("capturing metadata with id {0}", metadataId);

                        // List mode gathers zones from all pages and all searches that share the
                        // same id into one collection.
                        if (searchConfiguration.CaptureMultipleValues)
                        {
                            _logger.LogInformation("Capture multiple values enabled. Saving as list");
                            var existingItem = stageResult
                                .Where(y => y.Id == metadataId)
                                .FirstOrDefault();
                            
                            // Only an existing collection is appended to. The counter still
                            // advances for the added zone before moving on.
                            if (existingItem is not null)
                            {
                                if (existingItem is CollectionMetadataItem collection)
                                {
                                    _logger.LogInformation("Adding to existing list");
                                    collection.Add(zone);
                                    count++;
                                    continue;
                                }
                            }
                            
                            _logger.LogInformation("Creating new list");
                            // First zone for this id starts a new collection in the stage result.
                            stageResult.Add(new CollectionMetadataItem(metadataId)
                            {
                                zone
                            });
                        }
                        else
                        {
                            _logger.LogInformation("Resulted value is a single. Checking if value already exists");
                            // Single mode keeps the first value found for an id across all pages
                            // and searches, and later matches for that id are only logged.
                            if (!stageResult.Any(y => y.Id == metadataId))
                            {
                                _logger.LogInformation("Adding single value");
                                // add the value as-is
                                var item = zone["value"].Clone(metadataId);
                                
                                // The stored item is a copy of the zone's "value" field under the
                                // target id, so it keeps its attributes, including
                                // boundingRegions.
                                stageResult.Add(item);
                            }
                            else
                            {
                                // Nothing is added for a duplicate, but the counter below still
                                // advances, so row ids can have gaps in this path.
                                _logger.LogWarning("Value already exists in result with id: {0}", metadataId);
                            }
                        }

                        // Reached in list mode when a new collection is created and in both
                        // single-mode branches.
                        count++;
                    }
                }
            }

            // Unlike the other paths, the test is on the whole stage result, since several ids may
            // have been produced.
            if (stageResult.Count > 0)
            {
                _logger.LogInformation("Applying data to file");

                var file = _fileStorage.Get(context.FileId);

                // Merge combines the result into the file's existing metadata instead of setting
                // one key.
                file.Metadata.Merge(stageResult);

                await _fileStorage.Commit();
            }

            return new ProcessorStageV2Result
            {
                Metadata = stageResult,
                StageName = stageConfiguration.Alias,
                Status = ResultStatus.Success
            };
        }
        finally
        {
            stream?.Dispose();
        }
    }

    /// <summary>
    /// Tags a field with its stage name, executor name, configuration type name, the detection
    /// areas as JSON from Newtonsoft.Json, and the score. The calls are chained on the item passed
    /// in, and the result is returned.
    /// </summary>
    private SingleMetadataItem DecorateItem(SingleMetadataItem input, DetectionArea[] area,
        IdentifyInfoProcessorStage config, string score)
    {
        return input
            .AddAttribute("source", config.Name)
            .AddAttribute("sourceType",
                "IdentifyInfoProcessorStageV2Executor")
            .AddAttribute("configurationType",
                config?.Configuration.GetType().Name)
            .AddAttribute("boundingRegions",
                JsonConvert.SerializeObject(area))
            .AddAttribute("confidence", score);
    }
    
    /// <summary>
    /// Returns an open stream for a PDF to scan, or null. The subject is used when its name ends in
    /// .pdf, ignoring case. Otherwise the first qualifying artefact is used. Callers own the stream
    /// and dispose it.
    /// </summary>
    private Stream? getFileStream(Guid fileId)
    {
        var file = _fileStorage.Get(fileId);
        var attachment = (IArtefact)null;

        // The decision rests only on the subject's file name extension, not on the content.
        var extension = Path.GetExtension(file.Subject.File.Info.Name);
        if (!string.Equals(extension, ".pdf", StringComparison.InvariantCultureIgnoreCase))
        {
            _logger.LogInformation("Unable to find supported subject file");

            // A fallback artefact must resolve to this file as its generated parent and must not
            // have the thumbnail type. The first such artefact in the list is taken.
            attachment = file.Artefacts.Where(y => getGeneratedParent(file, y) == file.Id && y.Info.Type != "http://norvetra.prirator.com.au/bundle/artefacts/type/thumbnail").FirstOrDefault();

            if (attachment is null)
            {
                _logger.LogWarning("Unable to find supported subject file artefact. Skipping stage");

                return null;
            }
        }

        Stream? stream = null;

        // A non-null attachment is set only when the subject was not a PDF, so this branch and the
        // subject branch never both apply.
        if (attachment is not null)
        {
            stream = attachment.Open();
        }
        else
        {
            stream = (Stream)file.Subject.Open();
        }

        _logger.LogInformation("Subject found for extraction");

        return stream;
    }

    /// <summary>
    /// Resolves which item an artefact was generated from, using its slash-separated name. It
    /// returns the file id for top-level names, the parent attachment's id when one matches, and
    /// null otherwise.
    /// </summary>
    private static Guid? getGeneratedParent(IFile file, IArtefact attachment)
    {
        // For example, "report.pdf" splits into one element, while "scan/page1.pdf" gives ["scan",
        // "page1.pdf"].
        var elements = attachment.Info.Name.Split('/').ToList();

        // A name with no slash is treated as generated straight from the file itself.
        if (elements.Count == 1)
        {
            return file.Id;
        }

        // Every element except the last joins back into the parent path. For example, "a/b/c.pdf"
        // looks for an attachment named "a/b".
        var parentName = string.Join('/', elements.Take(elements.Count - 1));

        var parent = file.Attachments.FirstOrDefault(a => a.Info.Name == parentName);

        // The parent's id string is parsed as a Guid. Parse throws on text that isn't a valid
        // Guid.
        if (parent?.Info.Id != null)
        {
            return Guid.Parse(parent.Info.Id);
        }

        // An unmatched parent gives null, which never equals the file id, so that artefact is
        // skipped by getFileStream.
        return null;
    }

    /// <summary>
    /// Builds the placeholder context used to resolve configured strings. It holds the user
    /// summary, stage and file metadata, global placeholders, frontends, the action, stages and the
    /// indexing item. Decrypted passwords are added only when asked for.
    /// </summary>
    private async Task<FilterHelper> buildContext(ProcessorStageV2Context context,
        bool includePasswords = false)
    {
        var user = await _profileService.GetSummary(context.UserId);

        var file = _fileStorage.Get(context.FileId);

        // The action is looked up here for AddAction and again inside getActionFrontends, so both
        // use the same context.ActionId.
        var filterContextBuilder = new FilterContextBuilderFactory()
            .Default()
            .AddUser(user)
            .AddMetadata(context.Metadata)
            .AddFileMetadata(file.Metadata)
            .AddGlobalPlaceholders(_settingsManager)
            .AddFrontends(context.Frontends,
                getActionFrontends(context))
            .AddAction(this._actionLocator.For(context.ActionId))
            .AddStages(context.Stages);

        // The item may be null when no item has this id, and it is passed on to AddItem as it is.
        var item = await GetItem(context.ItemId);

        filterContextBuilder = filterContextBuilder.AddItem(item, _settingsManager.Cached);

        // Only the Azure key path passes true, so password values are available only when
        // resolving the API key.
        if (includePasswords)
        {
            var passwords = getPasswords();
            
            filterContextBuilder = filterContextBuilder.AddPasswords(passwords);
        }

        var filterContext = filterContextBuilder.Build();

        return new FilterHelper(filterContext);
    }

    /// <summary>
    /// Turns every password store entry with a non-empty stored value into a named primitive
    /// holding the decrypted value. Empty entries are left out, not decrypted.
    /// </summary>
    private List<FilterPrimitive<string>> getPasswords()
    {
        return this._settingsManager.Cached.ConnectionPasswordStores.Where(p => !string.IsNullOrEmpty(p.Value))
            .Select(y => new FilterPrimitive<string>(y.Name, this._encryptionHelper.Decrypt(y.Value), null)).ToList();
    }

    /// <summary>
    /// Loads the item read-only with its Queue and File included, or null when none matches.
    /// </summary>
    private async Task<ItemDto?> GetItem(Guid itemId)
    {
        return await _indexingReadContext.Items
            .AsNoTracking()
            .Include(i => i.Queue)
            .Include(i => i.File)
            .FirstOrDefaultAsync(y => y.Id == itemId);
    }
    
    /// <summary>
    /// Gives the frontends of the context's action, or null when no action is found for the id.
    /// </summary>
    private IEnumerable<IFrontEnd> getActionFrontends(ProcessorStageV2Context context)
    {
        var action = _actionLocator.For(context.ActionId);
        return action?.Frontends;
    }
}
