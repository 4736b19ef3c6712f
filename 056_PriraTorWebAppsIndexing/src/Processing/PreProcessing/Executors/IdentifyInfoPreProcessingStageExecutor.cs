/*
 * Finds sensitive values in a file's PDF text and records each one, with its page location, as
 * metadata on the stored file. Execute picks one of four detectors by the runtime type of the
 * stage's configuration: an Azure AI Language PII call, an HTTP call to a Presidio analyzer, a
 * local credit card scanner, or configured text and regex searches. Every detector opens the file
 * through getFileStream, reads each page's text with its positioned fragments, maps each hit's
 * character range onto those fragments and turns it into a row through createPiiZone. Rows are
 * then committed to file storage, the two service paths charge app credit for the characters read
 * when their connection is built in, and a success or skip result naming the next stage is
 * returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Aspose.Pdf;
using Aspose.Pdf.Text;
using Azure;
using Azure.AI.TextAnalytics;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections.ExternalConnections;
using PriraTor.WebApps.Administration.Pages.Indexing.IdentifyInfo;
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.AppCredit.Throughput;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.Extensions;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Imaging;
using PriraTor.WebApps.Indexing.Processing.Shared.IdentifyInfo;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Util.Filter.Runtime;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors;

/// <summary>
/// Stage executor for IdentifyInfoStage; its only fields are the injected services, so each Execute
/// call works from its own context and configuration.
/// </summary>
public class IdentifyInfoPreProcessingStageExecutor : PreProcessorStageExecutorBase<IdentifyInfoStage>
{
    /// <summary>
    /// Supplies the stored file, its metadata and artefacts; every detector sets metadata through
    /// Get and then calls Commit.
    /// </summary>
    private readonly IFileStorageRepository _fileStorage;
    private readonly IStageResolverHelper _stageResolver;
    private readonly ILogger<IdentifyInfoPreProcessingStageExecutor> _logger;
    /// <summary>
    /// Decrypts the stored API key of an Azure connection and the values of the password stores.
    /// </summary>
    private readonly IEncryptionHelper _encryptionHelper;
    /// <summary>
    /// Asked before the built-in Azure and Presidio connections run, and charged afterwards for the
    /// characters they processed.
    /// </summary>
    private readonly IAppCreditQuotaFacade _appCreditQuotaFacade;
    /// <summary>
    /// Its Cached view supplies the external connections, the password stores and the global
    /// placeholders used by the filters.
    /// </summary>
    private readonly SettingsManager _settingsManager;

    public IdentifyInfoPreProcessingStageExecutor(IStageResolverHelper stageResolver,
        ILogger<IdentifyInfoPreProcessingStageExecutor> logger, IFileStorageRepository fileStorage, IEncryptionHelper encryptionHelper, IAppCreditQuotaFacade appCreditQuotaFacade, SettingsManager settingsManager)
    {
        _stageResolver = stageResolver;
        _logger = logger;
        _fileStorage = fileStorage;
        _encryptionHelper = encryptionHelper;
        _appCreditQuotaFacade = appCreditQuotaFacade;
        _settingsManager = settingsManager;
    }

    /// <summary>
    /// Dispatches on the runtime type of configuration.Configuration; any other type throws
    /// ArgumentOutOfRangeException, so a new detector needs its own case here.
    /// </summary>
    public override async Task<PreProcessorStageExecutionResult> Execute(PreProcessorStageContext context,
        IdentifyInfoStage configuration, CancellationToken cancellationToken)
    {
        return configuration.Configuration switch
        {
            IdentifyPresidioConfiguration presidioConfiguration => await identifyPresidio(context,
                presidioConfiguration, configuration),
            IdentifyAzureAiLanguageConfiguration azureAiLanguageConfiguration => await identifyAzureLanguage(context,
                azureAiLanguageConfiguration, configuration),
            IdentifyCreditCardConfiguration creditCardConfiguration => await creditCardIdentifier(context, creditCardConfiguration, configuration),
            IdentifyTextConfiguration textConfiguration => await textIdentifier(context, textConfiguration, configuration),
            _ => throw new ArgumentOutOfRangeException(nameof(configuration))
        };
    }

    private async Task<PreProcessorStageExecutionResult> identifyAzureLanguage(PreProcessorStageContext context,
        IdentifyAzureAiLanguageConfiguration configuration,
        IdentifyInfoStage stageConfiguration)
    {
        // A missing connection id, or an id not present in the cached connections, throws instead
        // of skipping the stage.
        if (configuration.ExternalConnectionId == null)
            throw new Exception("No External connection configured");

        var externalConnection =
            _settingsManager.Cached.ExternalConnections.FirstOrDefault(y =>
                y.Id == configuration.ExternalConnectionId);
        if (externalConnection == null)
            throw new Exception("Unable to find external connection");
        
        // Only the built-in Azure connection is gated by the quota; any other connection type
        // skips this check. When the quota is spent the stage returns an error result with no next
        // stage.
        if (externalConnection is AzureAiLanguageBuiltInExternalConnection)
        {
            var quotaSuccess = await _appCreditQuotaFacade.CanProcess();
            if (!quotaSuccess)
            {
                _logger.LogWarning("App credit quota has been reached");
                return new PreProcessorStageExecutionResult(context.StageId) { NextStage = null, External = false,
                    Splits = false, IsError = true};
            }
        }

        
        // The decrypted key is run through a filter whose context includes the decrypted password
        // stores, and the filter's output, not the raw decrypted key, becomes the credential.
        var azureAiLanguageExternalConnection = externalConnection as IAzureAiLanguageExternalConnection;
        var decryptApiKey = _encryptionHelper.Decrypt(azureAiLanguageExternalConnection!.ApiKey);
        var filter = buildFilter(context, true);
        var key = await filter.Process(decryptApiKey);
        var credential = new AzureKeyCredential(key!);
        var endpoint = new Uri(azureAiLanguageExternalConnection.Endpoint);
        Stream? fileStreamForRedaction = null;

        using var httpClient = new HttpClient();
        // Total characters of every non-empty page sent for analysis; it sets the app credit
        // charge after the try block.
        decimal textLength = default;
        try
        {
            // Entities are a semicolon list, trimmed and with blanks removed, so "Email;
            // PhoneNumber;" gives two categories. A null setting leaves this list null.
            var configuredEntities = configuration.Entities?.Split(";")
                .Select(y => y.Trim())
                .Where(y => !string.IsNullOrEmpty(y))
                .ToList();
            
            // A null stream means neither a PDF subject nor a usable artefact exists; the stage is
            // skipped and no credit is charged.
            fileStreamForRedaction = getFileStream(context.FileId);
            if (fileStreamForRedaction == null)
                return skipResult(context);

            // The Document reads from the stream, which must stay open until the finally block
            // below.
            var fileToRedact = new Document(fileStreamForRedaction);

            var client = new TextAnalyticsClient(endpoint, credential);

            // find the PII results
            var metadataCollection = new CollectionMetadataItem(string.IsNullOrEmpty(configuration.TargetMetadataId) ? "identifiedInfo" : configuration.TargetMetadataId);
            // Row numbers run across all pages and advance only when a row is added, so ids stay
            // consecutive as row_1, row_2 and so on.
            var count = 1;
            var options = new RecognizePiiEntitiesOptions();
            // With no configured entities the request asks for the default category set rather
            // than sending an empty filter.
            if (configuredEntities != null && configuredEntities.Any())
            {
                configuredEntities.ForEach(y => { options.CategoriesFilter.Add(new PiiEntityCategory(y)); });
            }
            else
            {
                options.CategoriesFilter.Add(PiiEntityCategory.Default);    
            }
            
            foreach (Page pageToRedact in fileToRedact.Pages)
            {
                // Each fragment carries its start and end offsets within pageText, which lets
                // offsets returned by a detector be mapped back to page positions.
                var (fragments, pageText) = pageToRedact.GetDocumentText();
                if (!string.IsNullOrEmpty(pageText))
                {
                    textLength += (decimal)pageText.Length;
                    // One request per page; pages with empty text are neither sent nor counted
                    // toward the charge.
                    var response = client.RecognizePiiEntities(pageText, options: options);
                    var result = response.Value;

                    if (result.Count == 0)
                    {
                        _logger.LogInformation("No entities were found.");
                    }
                    else
                    {
                        // Of entities sharing the same text on a page only the first is kept, so a
                        // value repeated on one page yields one row; the same text on another page
                        // is recorded again.
                        var entities = result.DistinctBy(y => y.Text)
                            .OrderBy(y => y.Offset)
                            .ToList();
                        _logger.LogInformation($"Recognized {entities.Count} PII entit{(entities.Count > 1 ? "ies" : "y")}:");

                        foreach (PiiEntity entity in entities)
                        {
                            _logger.LogInformation(
                                $"Offset: {entity.Offset}, Length: {entity.Length}, Category: {entity.Category}, SubCategory: {entity.SubCategory}, " +
                                    $"Confidence score: {entity.ConfidenceScore}");
                            var piiText = pageText.Substring(entity.Offset, entity.Length);

                            // A fragment belongs to the entity when the ranges overlap, with ends
                            // exclusive. For an entity at offset 10 with length 5, covering 10 to
                            // 15, a fragment spanning 0 to 12 matches and one spanning 15 to 20
                            // does not.
                            var entityFragments = fragments.Where(frag => frag.End > entity.Offset &&
                                                                          frag.Start < entity.Offset + entity.Length).ToList();

                            var rowZone = createPiiZone(stageConfiguration, count, pageToRedact, piiText, entityFragments, entity.Category.ToString(),  entity.ConfidenceScore.ToString(),entity.SubCategory);
                            // A null row means no fragment or no usable rectangle was found; the
                            // entity is dropped and the row number does not advance.
                            if (rowZone == null)
                            {
                                _logger.LogDebug("resulted zone is null");
                                continue;
                            }

                            metadataCollection.Add(rowZone);
                            count++;
                        }
                    }
                }
            }

            // Storage is only touched when at least one row exists; the collection then replaces
            // whatever was stored under the same metadata id.
            if (metadataCollection.Count > 0)
            {
                _logger.LogInformation("Updating subject file");
                _fileStorage.Get(context.FileId).Metadata[metadataCollection.Id] = metadataCollection;
                await _fileStorage.Commit();
            }
        }
        finally
        {
            // The stream is released even when the service call throws.
            fileStreamForRedaction?.Dispose();
        }

        // The charge is made only after processing finished without throwing, at 0.0021 per
        // thousand characters using plain decimal division: 2,500 characters give 2.5 times
        // 0.0021, or 0.00525.
        if (externalConnection is IBuiltInSetting)
        {
            var roundedTextLength = textLength / 1_000;
            var consumptionTotal = 0.0021M * roundedTextLength;
            _logger.LogInformation("Calculated App Credit consumption total: {0}", consumptionTotal);
            await incrementQuota(context, stageConfiguration, consumptionTotal);
        }
        return successResult(context);
    }
    
    /// <summary>
    /// Builds one row for a hit: an object item named row_ plus count, holding value, entity_type
    /// and confidence fields, and subcategory when given, each tagged with the page area. Returns
    /// null when no fragment overlaps the hit or no rectangle could be found.
    /// </summary>
    private ObjectMetadataItem? createPiiZone(IdentifyInfoStage configuration, int count, Page page, string piiText,
        List<TextFragmentPosition> entityFragments, string entityType, string confidence,
        string? subCategory = null)
    {
        if (entityFragments.Count() == 0)
        {
            _logger.LogWarning("unable to find fragments belonging to pii text of length {0} ({1})", piiText.Length, entityType);
            return null;
        }
        
        // create bounding box
        double llX = 0;
        double llY = 0;
        double urX = 0;
        double urY = 0;

        // With a single fragment the hit may cover only part of it, so the segment is isolated at
        // the first occurrence of piiText in that fragment's text and that segment's rectangle is
        // used.
        if (entityFragments.Count() == 1)
        {
            // can't use max/min if only one fragment
            var fragment = entityFragments.First().Fragment;
            var textSegmentCollection = fragment.IsolateTextSegments(fragment.Text.IndexOf(piiText), piiText.Length);

            // When no segment comes back the coordinates stay zero, and the check below discards
            // the zone.
            if (textSegmentCollection.Any())
            {
                var rect = textSegmentCollection.First().Rectangle;
                llX = rect.LLX;
                llY = rect.LLY;
                urX = rect.URX;
                urY = rect.URY;
            }
        }
        else
        {
            // Across several fragments the box is their union, from the lowest lower-left corner
            // to the highest upper-right corner, and it takes whole fragments even where the hit
            // starts or ends partway through one.
            llX = entityFragments.Min(y => y.Fragment.Rectangle.LLX);
            llY = entityFragments.Min(y => y.Fragment.Rectangle.LLY);
            urX = entityFragments.Max(y => y.Fragment.Rectangle.URX);
            urY = entityFragments.Max(y => y.Fragment.Rectangle.URY);
        }

       
        // All-zero coordinates mean no rectangle was found, not a real box at the page origin.
        if (llX == 0 && llY == 0 && urX == 0 && urY == 0)
        {
            _logger.LogInformation("All coordinates are 0. Skipping zone");
            return null;
        }
        
         // PDF points become inches by dividing by 72, and y is flipped against the page height
         // because PDF measures from the bottom. On a 792-point page, llX 72, llY 700 and urY 712
         // give x 1.0 and y values near 1.28 and 1.11. Corners run lower-left, lower-right,
         // upper-right, upper-left in PDF terms.
         var zone = new[]
        {
            new System.Drawing.PointF((float)llX / 72f,
                (float)(page.Rect.Height - llY) / 72f),
            new System.Drawing.PointF((float)urX / 72f,
                (float)(page.Rect.Height - llY) / 72f),
            new System.Drawing.PointF((float)urX / 72f,
                (float)(page.Rect.Height - urY) / 72f),
            new System.Drawing.PointF((float)llX / 72f,
                (float)(page.Rect.Height - urY) / 72f),
        };

        // The area carries the page number so that the row can be placed on its own page.
        var area = new[] { new DetectionArea(page.Number, zone) };

        // Every field gets the same area and confidence, so each one can be located on its own.
        var itemMetadata = new ObjectMetadataItem("row_" + count)
        {
            DecorateItem(new SingleMetadataItem("value", piiText), area, configuration,
                confidence),
            DecorateItem(new SingleMetadataItem("entity_type", entityType), area,
                configuration, confidence),
            DecorateItem(new SingleMetadataItem("confidence", confidence), area,
                configuration, confidence),
        };

        if (!string.IsNullOrEmpty(subCategory))
        {
            itemMetadata.Add(DecorateItem(new SingleMetadataItem("subcategory", subCategory), area,
                configuration, confidence));
        }

        return itemMetadata;
    }

    /// <summary>
    /// Reports the consumption to the quota facade with the stage id, a fixed stage label and the
    /// page id from the context.
    /// </summary>
    private async Task incrementQuota(PreProcessorStageContext context, IdentifyInfoStage configuration, decimal consumption)
    {
        _logger.LogInformation("Incrementing quota consumption: {0}", consumption);
        await _appCreditQuotaFacade.Process(configuration.Id, "AzureOpenAIStage", consumption, context.Page.Id);
    }

    private async Task<PreProcessorStageExecutionResult> identifyPresidio(PreProcessorStageContext context,
        IdentifyPresidioConfiguration configuration,
        IdentifyInfoStage procecessorConfig)
    {
        // The same connection lookup and quota gate as the Azure path, with the built-in Presidio
        // connection as the gated type.
        if (configuration.ExternalConnectionId == null)
            throw new Exception("No External connection configured");

        var externalConnection =
            _settingsManager.Cached.ExternalConnections.FirstOrDefault(y =>
                y.Id == configuration.ExternalConnectionId);
        if (externalConnection == null)
            throw new Exception("Unable to find external connection");
        
        if (externalConnection is PresidioBuiltInExternalConnection)
        {
            var quotaSuccess = await _appCreditQuotaFacade.CanProcess();
            if (!quotaSuccess)
            {
                _logger.LogWarning("App credit quota has been reached");
                return new PreProcessorStageExecutionResult(context.StageId) { NextStage = null, External = false,
                    Splits = false, IsError = true};
            }
        }
        
        // Only the endpoint is read from this connection.
        var presidioExternalConnection = externalConnection as IPresidioExternalConnection;
        decimal textLength = default;
        Stream? fileStreamForRedaction = null;
        
        using var httpClient = new HttpClient();
        try
        {
            fileStreamForRedaction = getFileStream(context.FileId);
            if (fileStreamForRedaction == null)
                return skipResult(context);
            var count = 1;
            var fileToRedact = new Document(fileStreamForRedaction);
            // Entity names are upper-cased before sending, and empty entries are dropped.
            var configuredEntities = configuration.Entities?.Split(";").Select(y => y.Trim().ToUpper())
                .Where(y => !string.IsNullOrEmpty(y)).ToArray();

            var metadataCollection = new CollectionMetadataItem(string.IsNullOrEmpty(configuration.TargetMetadataId) ? "identifiedInfo" : configuration.TargetMetadataId);
            
            _logger.LogInformation("Using entities: {0}", string.Join(",", configuredEntities ?? Array.Empty<string>()));
            // Exactly one slash is placed before the analyze path, whether or not the configured
            // endpoint already ends with one.
            var analyseUrl = presidioExternalConnection!.Endpoint;
            if (!analyseUrl.EndsWith("/"))
            {
                analyseUrl += "/";
            }

            analyseUrl += "analyze";
            _logger.LogInformation("Using analyseUrl: {0}", analyseUrl);
            
            foreach (Page pageToIdentify in fileToRedact.Pages)
            {
                var (fragments, pageText) = pageToIdentify.GetDocumentText();
                if (!string.IsNullOrEmpty(pageText))
                {
                    textLength += (decimal)pageText.Length;
                    
                    // The language is fixed to English; when no entities are configured, entities
                    // is serialized as null.
                    var payload = new { text = pageText, language = "en", entities = configuredEntities };
                    var requestData =
                        new StringContent(JsonSerializer.Serialize(payload), Encoding.UTF8, "application/json");
                    // Pages are posted one at a time on the same client, each awaited before the
                    // next.
                    var response = await httpClient.PostAsync(analyseUrl, requestData);
                    var contentString = await response.Content.ReadAsStringAsync();
                    // The body is read as a JSON list of hits whose start and end are character
                    // offsets into the page text with end exclusive, so a hit from 4 to 9 covers
                    // five characters.
                    var identifiedEntities = JsonSerializer.Deserialize<List<IdentifiedEntity>>(contentString);

                    // Unlike the Azure path, repeated values are not merged here; every hit
                    // becomes a row in the order the service returned it.
                    if (identifiedEntities!.Count() != 0)
                    {
                        foreach (var entity in identifiedEntities!)
                        {
                            var piiText = pageText.Substring(entity.start, entity.end - entity.start);

                            var entityFragments = fragments.Where(frag => frag.End > entity.start &&
                                                                          frag.Start < entity.end).ToList();

                            var rowZone = createPiiZone(procecessorConfig, count, pageToIdentify, piiText, entityFragments, entity.entity_type, entity.score.ToString());
                            if (rowZone == null)
                            {
                                _logger.LogDebug("resulted zone is null");
                                continue;
                            }
                            
                            metadataCollection.Add(rowZone);
                            count++;
                        }
                    }
                }
            }
            
            if (metadataCollection.Count > 0)
            {
                _fileStorage.Get(context.FileId).Metadata[metadataCollection.Id] = metadataCollection;
                await _fileStorage.Commit();
            }
        }
        finally
        {
            fileStreamForRedaction?.Dispose();
        }

        // The same charging rule as the Azure path at one tenth the rate: 2,500 characters cost
        // 2.5 times 0.00021, or 0.000525.
        if (externalConnection is IBuiltInSetting)
        {
            var roundedTextLength = textLength / 1_000;
            var consumptionTotal = 0.00021M * roundedTextLength;
            _logger.LogInformation("Calculated App Credit consumption total: {0}", consumptionTotal);
            await incrementQuota(context, procecessorConfig, consumptionTotal);
        }
        return successResult(context);
    }

    /// <summary>
    /// Scans each page locally with CreditCardIdentifier, passing on whether only valid card
    /// numbers should be kept, and stores rows the same way as the other detectors. No external
    /// connection is involved, so there is neither a quota gate nor a charge.
    /// </summary>
    private async Task<PreProcessorStageExecutionResult>  creditCardIdentifier(PreProcessorStageContext context,
        IdentifyCreditCardConfiguration configuration,

        IdentifyInfoStage stageConfiguration)
    {
        Stream? fileStreamForRedaction = null;

        using var httpClient = new HttpClient();
        try
        {
            fileStreamForRedaction = getFileStream(context.FileId);
            if (fileStreamForRedaction == null)
                return skipResult(context);
            var count = 1;
            var fileToRedact = new Document(fileStreamForRedaction);

            var metadataCollection = new CollectionMetadataItem(!string.IsNullOrEmpty(configuration.TargetMetadataId) ? configuration.TargetMetadataId : "identifiedInfo");
            foreach (Page pageToIdentify in fileToRedact.Pages)
            {
                // Pages are not filtered for empty text here; whatever text a page yields is
                // handed to the scanner.
                var (fragments, pageText) = pageToIdentify.GetDocumentText();

                foreach (var entity in CreditCardIdentifier.IdentifyEntities(pageText, configuration.OnlyIncludeValidCardNumbers))
                {
                    var piiText = pageText.Substring(entity.start, entity.end - entity.start);

                    var entityFragments = fragments.Where(frag => frag.End > entity.start &&
                                                                  frag.Start < entity.end).ToList();

                    var rowZone = createPiiZone(stageConfiguration, count, pageToIdentify, piiText, entityFragments, entity.entity_type, entity.score.ToString());
                    if (rowZone == null)
                    {
                        _logger.LogDebug("resulted zone is null");
                        continue;
                    }

                    metadataCollection.Add(rowZone);
                    count++;

                }
            }
            
            if (metadataCollection.Count > 0)
            {
                _fileStorage.Get(context.FileId).Metadata[metadataCollection.Id] = metadataCollection;
                await _fileStorage.Commit();
            }

        }
        finally
        {
            fileStreamForRedaction?.Dispose();
        }
      

        return successResult(context);
    }

    /// <summary>
    /// Runs every configured search on every page and files hits under each search's own metadata
    /// id, then merges the collected items into the file's existing metadata.
    /// </summary>
    private async Task<PreProcessorStageExecutionResult> textIdentifier(PreProcessorStageContext context,
        IdentifyTextConfiguration configuration, IdentifyInfoStage stageConfiguration)
    {
        Stream? fileStreamForRedaction = null;

        using var httpClient = new HttpClient();
        try
        {
            fileStreamForRedaction = getFileStream(context.FileId);
            if (fileStreamForRedaction == null)
                return skipResult(context);
            var count = 1;
            var fileToRedact = new Document(fileStreamForRedaction);
            
            var result = new MetadataCollection();
            // Built once per call, without the password stores, from the defaults, the global
            // placeholders and the file's metadata.
            var filterHelper = buildFilter(context);
            
            foreach (Page pageToIdentify in fileToRedact.Pages)
            {
                var (fragments, pageText) = pageToIdentify.GetDocumentText();
                _logger.LogInformation("Searching page number {0}", pageToIdentify.Number);
                foreach (var searchConfiguration in configuration.SearchConfigurations)
                {
               
                    // The search text is filtered again for each page and search, and the filtered
                    // text, not the raw setting, is what gets searched.
                    var filterResult = await filterHelper.Process(searchConfiguration.SearchText);
                    _logger.LogInformation("Searching for text: '{0}', is regex: {1}", filterResult, searchConfiguration.IsRegex);
                    // The negated CaptureMultipleValues flag and the IsRegex flag are passed
                    // straight to the search.
                    foreach (var entity in TextSearchIdentifier.IdentifyEntities(pageText, filterResult!, !searchConfiguration.CaptureMultipleValues, searchConfiguration.IsRegex, _logger))
                    {
                        var piiText = pageText.Substring(entity.start, entity.end - entity.start);

                        var entityFragments = fragments.Where(frag => frag.End > entity.start &&
                                                                      frag.Start < entity.end).ToList();

                        var rowZone = createPiiZone(stageConfiguration, count, pageToIdentify, piiText,
                            entityFragments, entity.entity_type, entity.score.ToString());
                        if (rowZone == null)
                        {
                            _logger.LogInformation("resulted zone is null. Skipping");
                            continue;
                        }

                        // Each search may target its own id, falling back to identifiedInfo, so
                        // several searches can write to one collection.
                        var metadataId = string.IsNullOrEmpty(searchConfiguration.TargetMetadataId)
                            ? "identifiedInfo"
                            : searchConfiguration.TargetMetadataId;
                        
                        _logger.LogInformation("capturing metadata with id {0}", metadataId);
                        // Multiple values keep whole rows in a list, and a later search with the
                        // same id appends to the list an earlier one created.
                        if (searchConfiguration.CaptureMultipleValues)
                        {
                            _logger.LogInformation("Capture multiple values enabled. Saving as list");
                            // must be a list
                            var existingCollection =
                                result.Where(y => y.Id == metadataId).FirstOrDefault();
                            if (existingCollection != null && existingCollection is CollectionMetadataItem coll)
                            {
                                _logger.LogInformation("Adding to existing list");
                                coll.Add(rowZone);
                            }
                            else
                            {
                                _logger.LogInformation("Creating new list");
                                result.Add(new CollectionMetadataItem(metadataId) { rowZone });
                            }
                        }
                        else
                        {
                            _logger.LogInformation("Resulted value is a single. Checking if value already exists");
                            
                            // A single value is first come, first kept across all pages and
                            // searches; later hits for the same id are logged and ignored.
                            var existing = result.Any(y => y.Id == metadataId);
                            if (!existing)
                            {
                                _logger.LogInformation("Adding single value");
                                // Only the row's value field is stored, copied under the target
                                // id.
                                var metadataItem = rowZone["value"].Clone(metadataId);
                                result.Add(metadataItem);
                            }
                            else
                            {
                                _logger.LogWarning("Value already exists in result with id: {0}", metadataId);
                            }
                        }

                        // The row number advances for every row that was built, including single
                        // values that were ignored.
                        count++;
                    }
                }
            }
            
            if (result.Count > 0)
            {
                _logger.LogInformation("Applying metadata to file");
                // Merge combines these items with the existing metadata, whereas the other
                // detectors assign a single key.
                _fileStorage.Get(context.FileId).Metadata.Merge(result);
                await _fileStorage.Commit();
            }
        }
        finally
        {
            fileStreamForRedaction?.Dispose();
        }

        return successResult(context);
    }

    /// <summary>
    /// Tags a field with the stage name, this executor's class name, the detector configuration's
    /// type name, the page areas as JSON and the confidence, so that stored values can be traced to
    /// the stage and detector that found them.
    /// </summary>
    private SingleMetadataItem DecorateItem(SingleMetadataItem input, DetectionArea[] area,
        IdentifyInfoStage config, string score)
        => input
            .AddAttribute("source", config.Name)
            .AddAttribute("sourceType", nameof(IdentifyInfoPreProcessingStageExecutor))
            .AddAttribute("configurationType", config?.Configuration.GetType().Name)
            .AddAttribute("boundingRegions", Newtonsoft.Json.JsonConvert.SerializeObject(area))
            .AddAttribute("confidence", score);

    /// <summary>
    /// The caller owns the returned stream and disposes it. A subject whose extension is .pdf,
    /// compared case-insensitively, is opened directly.
    /// </summary>
    private Stream? getFileStream(Guid fileId)
    {
        var file = _fileStorage.Get(fileId);
        IArtefact? artefactToFindIn = null;
        // A file that is not a PDF falls back to the first artefact generated directly from the
        // file, excluding thumbnails. If there is none, null is returned and the stage is
        // skipped.
        if (Path.GetExtension(file.Subject.File.Info.Name).ToLowerInvariant() != ".pdf")
        {
            _logger.LogInformation("Unable to find supported subject file");
            artefactToFindIn = file.Artefacts
                .Where(y => getGeneratedParent(file, y) == file.Id &&
                            y.Info.Type != "http://norvetra.prirator.com.au/bundle/artefacts/type/thumbnail")
                .FirstOrDefault();
            if (artefactToFindIn == null)
            {
                _logger.LogWarning("Unable to find supported subject file artefact. Skipping stage");
                return null;
            }
        }
        Stream? stream = null;
        if (artefactToFindIn != null)
        {
            stream = artefactToFindIn.Open();
        }
        else
            stream = file.Subject.Open();
        
        _logger.LogInformation("Subject found for extraction");
        return stream;
    }

    /// <summary>
    /// Derives an artefact's parent from its slash-separated name: a single segment means the file
    /// itself; otherwise all segments but the last name the parent attachment, so a/b/c looks for
    /// an attachment named a/b. Returns null when none matches, and Guid.Parse throws if the found
    /// id is not a Guid.
    /// </summary>
    private static Guid? getGeneratedParent(IFile file, IArtefact attachment)
    {
        var names = attachment.Info.Name.Split('/').ToList();
        if (names.Count == 1)
        {
            return file.Id;
        }

        var parentName = string.Join('/', names.Take(names.Count - 1));
        var parent = file.Attachments.FirstOrDefault(a => a.Info.Name == parentName)?.Info.Id;

        return parent == null ? null : Guid.Parse(parent);
    }

    private Guid? getNextStage(PreProcessorStageContext context)
    {
        return _stageResolver.GetNextStage(context);
    }
    
    /// <summary>
    /// Builds a filter over the defaults, the global placeholders and the file's metadata; password
    /// values are added only on request, which only the Azure key path makes.
    /// </summary>
    private FilterHelper buildFilter(PreProcessorStageContext context, bool includePasswords = false)
    {
        var file = _fileStorage.Get(context.FileId);
        var builder = new FilterContextBuilderFactory()
            .Default()
            .AddGlobalPlaceholders(_settingsManager)
            .AddFileMetadata(file.Metadata)
            .AddMetadata(file.Metadata);
            
            if (includePasswords)
            {
                builder.AddPasswords(getPasswords());
            }
    
        var filterContext = builder.Build();
        
        return new FilterHelper(filterContext);
    }
    
    /// <summary>
    /// Stores with empty values are left out; the rest are decrypted and exposed under their store
    /// names.
    /// </summary>
    private List<FilterPrimitive<string>> getPasswords()
    {
        return _settingsManager.Cached.ConnectionPasswordStores
            .Where(p => !string.IsNullOrEmpty(p.Value))
            .Select(y =>
                new FilterPrimitive<string>(y.Name, _encryptionHelper.Decrypt(y.Value)))
            .ToList();
    }

    /// <summary>
    /// Both result builders ask the resolver for the next stage and differ only in IsSkip, so a
    /// skipped stage still names its successor.
    /// </summary>
    private PreProcessorStageExecutionResult successResult(PreProcessorStageContext context)
    {
        return new PreProcessorStageExecutionResult(context.JobId)
        {
            Splits = false,
            NextStage = getNextStage(context),
            IsSkip = false,
            IsError = false,
            IsIndexed = false,
            External = false
        };
    }

    private PreProcessorStageExecutionResult skipResult(PreProcessorStageContext context)
    {
        return new PreProcessorStageExecutionResult(context.JobId)
        {
            Splits = false,
            NextStage = getNextStage(context),
            IsSkip = true,
            IsError = false,
            IsIndexed = false,
            External = false
        };
    }
}
