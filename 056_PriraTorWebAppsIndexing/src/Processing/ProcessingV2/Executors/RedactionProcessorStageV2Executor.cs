/*
 * Redacts a file's PDF during a processing stage and writes the result back to the file store.
 * Execute picks one of three source handlers by the configured source type: a page number resolved
 * from a placeholder, a single metadata field's bounding regions, or the rows of a grid field.
 * Each handler opens the PDF through getFileStream, draws masks through maskRegion and
 * StampRedaction, saves the document to memory, and hands the bytes to saveSubject, which writes
 * them to the configured destination and commits the repository. The result is Skipped with a zero
 * count when nothing was masked or no PDF was found, and Ok with the count otherwise.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Aspose.Pdf;
using Aspose.Pdf.Annotations;
using Aspose.Pdf.Text.TextFormattingOptions;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Administration.Pages.Indexing.Redaction.Source;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using PriraTor.WebApps.Indexing.Imaging;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;

/// <summary>
/// Keeps no state between runs beyond the injected services. Each handler reloads the file record
/// and parses a fresh Document, so nothing from one Execute call carries into the next.
/// </summary>
public class RedactionProcessorStageV2Executor : StageExecutorBase<RedactionProcessorStage>
{
    /// <summary>
    /// Used by buildFilter to fetch the running user's profile summary, so placeholders can refer
    /// to user details.
    /// </summary>
    private readonly IProfileService _profileService;
    /// <summary>
    /// Resolves the action by id. buildFilter asks it twice: once for the action itself and once
    /// through getActionFrontends.
    /// </summary>
    private readonly IActionLocator _actionLocator;
    /// <summary>
    /// Source of the file record, its artefacts and its metadata. saveSubject calls Commit on it to
    /// persist what was written.
    /// </summary>
    private readonly IFileStorageRepository _fileRepository;
    /// <summary>
    /// Supplies the global placeholders added to every filter context.
    /// </summary>
    private readonly SettingsModel _settingsModel;
    private readonly ILogger<RedactionProcessorStageV2Executor> _logger;

    public RedactionProcessorStageV2Executor(
        IProfileService profileService,
        IActionLocator actionLocator,
        IFileStorageRepository fileRepository,
        SettingsModel settingsModel,
        ILogger<RedactionProcessorStageV2Executor> logger
    )
    {
        _profileService = profileService;
        _actionLocator = actionLocator;
        _fileRepository = fileRepository;
        _settingsModel = settingsModel;
        _logger = logger;
    }

    /// <summary>
    /// Dispatches on the runtime type of configuration.Source. A source type without a case here
    /// throws NotImplementedException.
    /// </summary>
    public override async Task<ProcessorStageV2Result> Execute(RedactionProcessorStage configuration, ProcessorStageV2Context context, CancellationToken cancellationToken)
    {
        switch (configuration.Source)
        {
            case RedactionSourceConfigurationIdentifyGrid sourceConfigurationIdentifyGrid:
                return await redactIdentifyGrid(sourceConfigurationIdentifyGrid, configuration, context);
            case RedactionSourceConfigurationPage sourceConfigurationPage:
                return await redactPageNumber(sourceConfigurationPage, configuration, context);
            case RedactionSourceConfigurationSingleField sourceConfigurationSingleField:
                return await redactSingleField(sourceConfigurationSingleField, configuration, context);
            default:
                throw new NotImplementedException(nameof(configuration));
        }
    }

    /// <summary>
    /// Masks a whole page chosen by a placeholder expression. The placeholder runs through the same
    /// filter as mask comments, so it can resolve to a metadata value. The resulting text must
    /// parse as an int, such as "3", or the stage fails before the file is opened.
    /// </summary>
    private async Task<ProcessorStageV2Result> redactPageNumber(RedactionSourceConfigurationPage pageConfig,
        RedactionProcessorStage configuration, ProcessorStageV2Context context)
    {
        var filter = await buildFilter(context);
        var page = await filter.Process(pageConfig.PageNumberPlaceholder);
        if (!int.TryParse(page, out var pageNumber))
        {
            _logger.LogError("Unable to parse valid number. Result: {0}", page);
            throw new Exception("Invalid placeholder input");
        }

        Stream? source = null;
        var redactionCount = 0;
        try
        {
            source = getFileStream(context.FileId);
            if (source == null)
            {
                // No usable PDF was found, and getFileStream has already logged why. The zero
                // count becomes a Skipped result.
                return GetResult(context, configuration, 0);
            }

            var pdf = new Document(source);
            // Document pages are indexed from 1, so a page number equal to the count is the last
            // page. For example, 5 against a 4-page document throws here.
            if (pdf.Pages.Count() < pageNumber)
            {
                _logger.LogError("Page number is larger than number of pages. Input: {0}, page count: {1}", pageNumber, pdf.Pages.Count());
                throw new ArgumentOutOfRangeException("Page Number out of range");
            }

            var page0 = pdf.Pages[pageNumber];

            // The area is built from the page rectangle's corner points, which are in PDF points,
            // and it is tagged with the page's own number. maskRegion also receives pageNumber,
            // and an entire-page mask uses that number before the area.
            var detectionArea = new[]
            {
                new DetectionArea(page0.Number, page0.Rect.ToPoints().Select<Aspose.Pdf.Point, System.Drawing.PointF>(y => new PointF((float)y.X,(float)y.Y)).ToArray())
            };


            try
            {
                // maskRegion only changes pdf in memory. A failure is logged and rethrown, so the
                // stage fails and the partly masked document is never saved.
                await maskRegion(pdf, configuration.Mask, context, area: detectionArea, pageNumber: pageNumber);
                redactionCount++;
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Unable to execute mask");
                throw;
            }

            if (redactionCount > 0)
            {
                _logger.LogInformation($"Redaction count: {redactionCount}");
                _logger.LogInformation("Updating subject file");
                using var ms = new MemoryStream();
                await pdf.SaveAsync(ms);
                // The source stream is released before saveSubject opens the stored file for
                // writing, because the destination can be the same subject the document was read
                // from.
                source?.Dispose();
                // SaveAsync leaves the buffer positioned at its end, so it is rewound here.
                // saveSubject also resets Position before it copies.
                ms.Position = 0;
                await saveSubject(context.FileId, ms, configuration);
            }
            else
            {
                _logger.LogWarning("No redactions were selected/applied. Skipping destination output");
            }
        }
        finally
        {
            source?.Dispose();
        }


        return GetResult(context, configuration, redactionCount);
    }

    /// <summary>
    /// Masks the regions recorded on one single-valued metadata field. The stage's own metadata is
    /// checked before the file's stored metadata, so a value produced earlier in this run wins over
    /// a stored one with the same id.
    /// </summary>
    private async Task<ProcessorStageV2Result> redactSingleField(RedactionSourceConfigurationSingleField sourceConfig,
        RedactionProcessorStage configuration, ProcessorStageV2Context context)
    {
        SingleMetadataItem fieldValue = null;
        var file = _fileRepository.Get(context.FileId);

        if (context.Metadata.Any(y => y.Id == sourceConfig.FieldId && y is SingleMetadataItem))
        {
            fieldValue = (SingleMetadataItem)context.Metadata[sourceConfig.FieldId];
        }
        else if (file.Metadata.Any(y => y.Id == sourceConfig.FieldId && y is SingleMetadataItem))
        {
            fieldValue = (SingleMetadataItem)file.Metadata[sourceConfig.FieldId];
        }

        // Neither collection holds a single item with that id, for example because the id names a
        // grid. The stage then fails.
        if (fieldValue == null)
        {
            throw new Exception("Unable to find valid source redaction information");
        }

        var redactionCount = 0;
        Stream? source = null;
        try
        {
            source = getFileStream(context.FileId);
            if (source == null)
            {
                return GetResult(context, configuration, 0);
            }

            var pdf = new Document(source);


            // Regions come from the field's boundingRegions attribute, read as JSON for a
            // DetectionArea array. Only the first attribute with that key is read.
            var coordinates = fieldValue.Attributes.Where(y => y.Key == "boundingRegions").FirstOrDefault();
            if (coordinates == null)
            {
                _logger.LogWarning("input field doesn't contain bounding regions. Skipping");
                throw new Exception("input field doesn't contain bounding regions");
            }

            var area = JsonConvert.DeserializeObject<DetectionArea[]>(coordinates.Value);

            // A JSON null or an empty array gives no region to mask, so both cases end the stage
            // with an exception.
            if (area == null || area.Length == 0)
            {
                _logger.LogWarning("input field doesn't contain any area data. Skipping");
                throw new Exception("input field doesn't contain any area data");
            }

            // Exposes the field to the comment placeholder. buildFilter turns this entry into the
            // fieldValue member.
            var additionalMetadata = new Dictionary<string, IMetaDataItem>() { { "fieldValue", fieldValue } };

            try
            {
                // All areas go through a single maskRegion call, so a field that spans several
                // regions still counts as one redaction.
                await maskRegion(pdf, configuration.Mask, context, additionalMetadata, area);
                redactionCount++;
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Unable to execute mask");
                throw;
            }

            if (redactionCount > 0)
            {
                _logger.LogInformation($"Redaction count: {redactionCount}");
                _logger.LogInformation("Updating subject file");
                using var ms = new MemoryStream();
                await pdf.SaveAsync(ms);
                source?.Dispose();
                ms.Position = 0;
                await saveSubject(context.FileId, ms, configuration);
            }
            else
            {
                _logger.LogWarning("No redactions were selected/applied. Skipping destination output");
            }
        }
        finally
        {
            source?.Dispose();
        }

        return GetResult(context, configuration, redactionCount);
    }

    /// <summary>
    /// Masks one region set or one page for each row of a grid field. As in redactSingleField, rows
    /// are taken from stage metadata before the file's stored metadata. Each masked row adds one to
    /// redactionCount. With RemoveRowAfterRedaction, masked rows are dropped from a copy of the
    /// grid that saveSubject writes back.
    /// </summary>
    private async Task<ProcessorStageV2Result> redactIdentifyGrid(RedactionSourceConfigurationIdentifyGrid sourceConfig, RedactionProcessorStage configuration, ProcessorStageV2Context context)
    {
        CollectionMetadataItem? fieldValue = null;
        var file = _fileRepository.Get(context.FileId);
        if (context.Metadata.Any(y => y.Id == sourceConfig.GridFieldId && y is CollectionMetadataItem))
        {
            fieldValue = (CollectionMetadataItem)context.Metadata[sourceConfig.GridFieldId];
        }
        else if (file.Metadata.Any(y => y.Id == sourceConfig.GridFieldId && y is CollectionMetadataItem))
        {
            fieldValue = (CollectionMetadataItem)file.Metadata[sourceConfig.GridFieldId];
        }

        if (fieldValue == null)
        {
            throw new Exception("Unable to find valid source redaction information");
        }

        var redactionCount = 0;
        Stream? source = null;
        try
        {
            CollectionMetadataItem? updatedMetadata = null;
            if (sourceConfig.RemoveRowAfterRedaction)
            {
                updatedMetadata = fieldValue.CloneItemDeep();
                // The clone keeps the grid field's id, so saveSubject replaces that field on the
                // file rather than adding a new one.
                updatedMetadata.Id = sourceConfig.GridFieldId;
            }

            source = getFileStream(context.FileId);
            if (source == null)
            {
                return GetResult(context, configuration, 0);
            }

            var pdf = new Document(source);

            // Rows are processed in collection order on the same Document, so every mask lands in
            // the one saved output.
            foreach (var row in fieldValue)
            {
                // Only object rows have named columns. Other row kinds are skipped without failing
                // the stage.
                if (row is not ObjectMetadataItem item)
                {
                    _logger.LogWarning("Row isn't in correct format. Expecting object. Skipping row");
                    continue;
                }

                // With no selection column configured, every object row is eligible. When one is
                // configured, the cell must be a single item. An empty value or a parsed false
                // skips the row, while "true" or any non-empty text that is not a boolean, such as
                // "yes", keeps it.
                if (!string.IsNullOrEmpty(sourceConfig.SelectionColumn))
                {
                    var col = item[sourceConfig.SelectionColumn];
                    if (col != null && col is SingleMetadataItem sCol)
                    {
                        if (string.IsNullOrEmpty(sCol.Value) || bool.TryParse(sCol.Value, out var val) && !val)
                        {
                            _logger.LogInformation("Row is a single and isn't selected. Skipping row");
                            continue;
                        }
                    }
                    else
                    {
                        _logger.LogInformation("Row doesn't have a supported selection column. Skipping row");
                        continue;
                    }
                }

                DetectionArea[]? area = null;

                // The value column names the cell that holds either region data or a page number.
                // A missing or non-single cell skips only this row.
                var valueCol = item[sourceConfig.ValueColumn];
                if (valueCol == null || valueCol is not SingleMetadataItem valueColumn)
                {
                    _logger.LogWarning("Row doesn't contain the configured PII Column. Skipping");
                    continue;
                }

                int? pageNumber = null;

                // Region data wins over a page number. A cell with a boundingRegions attribute is
                // never read as a page, even if its value is numeric.
                var coordinates = valueColumn.Attributes.Where(y => y.Key == "boundingRegions").FirstOrDefault();
                if (coordinates != null)
                {
                    _logger.LogInformation("Found bounding region. Parsing");
                    area = JsonConvert.DeserializeObject<DetectionArea[]>(coordinates.Value);

                    // Unlike in redactSingleField, a null or empty region list only skips this
                    // row.
                    if (area == null || area.Length == 0)
                    {
                        _logger.LogWarning("PII column doesn't contain any area data. Skipping");
                        continue;
                    }
                }
                else if (!string.IsNullOrEmpty(valueColumn.Value) && int.TryParse(valueColumn.Value, out var page))
                {
                    pageNumber = page;
                }
                else
                {
                    // A row with neither regions nor a numeric value aborts the whole stage. Rows
                    // already masked in memory are lost with it, since nothing is saved on this
                    // path.
                    throw new Exception("No valid page number or region data");
                }

                // Gives the comment placeholder both the cell (fieldValue) and the whole row
                // (gridRow), so the stamped text can use other columns of the row.
                var additionalMetadata = new Dictionary<string, IMetaDataItem>() { { "fieldValue", valueCol }, { "gridRow", row } };

                try
                {
                    // For each row, exactly one of area and pageNumber is set, as decided above.
                    await maskRegion(pdf, configuration.Mask, context, additionalMetadata, area: area, pageNumber: pageNumber);
                    redactionCount++;
                }
                catch (Exception e)
                {
                    _logger.LogError(e, "Unable to execute mask");
                    throw;
                }

                if (sourceConfig.RemoveRowAfterRedaction)
                {
                    _logger.LogInformation("Redacted row. Removing data from collection");
                    // Rows are removed from the deep clone, not from fieldValue, because
                    // fieldValue is still being enumerated by the outer loop. A row matches when
                    // its value column carries a boundingRegions attribute whose text equals the
                    // one just redacted. Rows redacted by page number match when their value
                    // column has no region data and the same page value.
                    foreach (var child in updatedMetadata!.Where(y => y is ObjectMetadataItem).Cast<ObjectMetadataItem>().Where(obj => obj.Any(objItem => objItem.Id == sourceConfig.ValueColumn && objItem is SingleMetadataItem single && (coordinates != null ? single.Attributes.Any(att => att.Key == "boundingRegions" && att.Value == coordinates.Value) : !single.Attributes.Any(att => att.Key == "boundingRegions") && single.Value == valueColumn.Value))).ToList())
                    {
                        updatedMetadata.Remove(child);
                    }
                }
            }

            // redactionCount here is the number of rows masked, not the number of regions. Zero
            // means every row was skipped, and nothing is written.
            if (redactionCount > 0)
            {
                _logger.LogInformation($"Redaction count: {redactionCount}");
                _logger.LogInformation("Updating subject file");
                using var ms = new MemoryStream();
                await pdf.SaveAsync(ms);
                source?.Dispose();
                ms.Position = 0;
                // The updated grid is passed only when row removal is on. Otherwise saveSubject
                // leaves the file's metadata unchanged.
                if (sourceConfig.RemoveRowAfterRedaction)
                {
                    await saveSubject(context.FileId, ms, configuration, updatedMetadata!);
                }
                else
                {
                    await saveSubject(context.FileId, ms, configuration);
                }
            }
            else
            {
                _logger.LogWarning("No redactions were selected/applied. Skipping destination output");
            }
        }
        finally
        {
            source?.Dispose();
        }

        return GetResult(context, configuration, redactionCount);
    }

    /// <summary>
    /// Builds the stage result from the count alone. Zero gives Skipped and any other value gives
    /// Ok. Both carry a redactionCount metadata item holding the count as text, such as "0" or "3".
    /// </summary>
    private ProcessorStageV2Result GetResult(ProcessorStageV2Context context, RedactionProcessorStage configuration,
        int redactionCount)
    {
        if (redactionCount == 0)
        {
            _logger.LogInformation("Returning skip result as no redactions were successfully processed");
            return new ProcessorStageV2Result()
            {
                Status = ResultStatus.Skipped,
                StageName = configuration.Alias,
                Metadata = new MetadataCollection()
                {
                    new SingleMetadataItem("redactionCount", redactionCount.ToString())
                }
            };
        }

        return new ProcessorStageV2Result()
        {
            Status = ResultStatus.Ok,
            StageName = configuration.Alias,
            Metadata = new MetadataCollection()
            {
                new SingleMetadataItem("redactionCount", redactionCount.ToString())
            }
        };
    }

    /// <summary>
    /// Adds redaction annotations for a mask and styles them. A black-box mask needs region data
    /// and makes one annotation per area. An entire-page mask covers a single page. Both mask
    /// helpers are called with stampRedaction false.
    /// </summary>
    private async Task maskRegion(Document document, Administration.Pages.Indexing.Redaction.Mask.RedactionMaskConfiguration mask,
        ProcessorStageV2Context context, Dictionary<string, IMetaDataItem>? metadata = null,
        DetectionArea[]? area = null, int? pageNumber = null)
    {
        Page? page = null;
        RedactionAnnotation? redaction = null;
        switch (mask)
        {
            case Administration.Pages.Indexing.Redaction.Mask.RedactionMaskConfigurationBlackBox blackBoxMask:
                // A page number alone cannot locate a box, so a black-box mask given only a page
                // fails here.
                if (area == null)
                {
                    throw new InvalidOperationException("Unable to mask black box without a region input.");
                }
                // Redact() runs in StampRedaction once the colours are set.
                foreach (var extraArea in area.Skip(1))
                {
                    // Each extra area is wrapped in a one-element array because BlackBoxMask reads
                    // only the first element.
                    var (extraPage, extraRedaction) = await BlackBoxMask(document, new[] { extraArea }, false);
                    // Extra areas are styled and stamped immediately, so they are finished before
                    // the first area, which is handled after the switch. With three areas, areas 2
                    // and 3 are done in this loop, then area 1.
                    await StampRedaction(extraPage, extraRedaction, context, mask, metadata);
                }
                (page, redaction) = await BlackBoxMask(document, area, false);
                break;
            case Administration.Pages.Indexing.Redaction.Mask.RedactionMaskConfigurationEntirePage entirePageMask:
                // An explicit page number wins over the first area's page. For example, pageNumber
                // 4 with an area on page 2 masks page 4.
                var n = pageNumber ?? area?.FirstOrDefault()?.PageNumber;
                if (!n.HasValue)
                {
                    throw new InvalidOperationException("Unable to find pageNumber");
                }
                (page, redaction) = await EntirePageMask(document, n.Value, false);
                break;
            default:
                throw new ArgumentOutOfRangeException("Invalid/unsupported mask");
        }


        if (redaction is null)
        {
            return;
        }

        // Styles the first area of a black box, or the page of an entire-page mask, using the same
        // mask and metadata as any extra areas.
        await StampRedaction(page, redaction, context, mask, metadata);
    }

    /// <summary>
    /// Resolves the mask's comment through the filter, colours the annotation, optionally applies
    /// it with Redact(), and then places the comment text. Without stamping, the text becomes the
    /// annotation's overlay. With stamping, the text is drawn separately on the page after Redact()
    /// has run.
    /// </summary>
    private async Task StampRedaction(Page page, RedactionAnnotation redaction, ProcessorStageV2Context context, Administration.Pages.Indexing.Redaction.Mask.RedactionMaskConfiguration mask, Dictionary<string, IMetaDataItem>? metadata)
    {
        switch (mask)
        {
            case Administration.Pages.Indexing.Redaction.Mask.RedactionMaskConfigurationBlackBox blackBox:
                // The filter is rebuilt for each annotation, so row-specific fieldValue and
                // gridRow values resolve correctly for each one.
                var filter = await buildFilter(context, metadata);
                var result = await filter.Process(blackBox.Comment);

                // Colours are HTML strings parsed by ColorTranslator, such as "#FF0000" or "Red".
                // The background colour also sets Color and BorderColor, so the box is a single
                // colour unless a border colour follows.
                if (!string.IsNullOrEmpty(blackBox.BackgroundColour))
                {
                    var c = Aspose.Pdf.Color.FromRgb(ColorTranslator.FromHtml(blackBox.BackgroundColour));
                    redaction.FillColor = c;
                    redaction.Color = c;
                    redaction.BorderColor = c;
                }

                // Runs after the background, so a configured border colour overrides the one the
                // background just set.
                if (!string.IsNullOrEmpty(blackBox.BorderColour))
                {
                    var c = Aspose.Pdf.Color.FromRgb(ColorTranslator.FromHtml(blackBox.BorderColour));
                    redaction.BorderColor = c;
                }

                if (blackBox.StampRedaction)
                {
                    redaction.Redact();
                }

                // An empty comment leaves a plain coloured box with no text.
                if (string.IsNullOrEmpty(result))
                {
                    break;
                }

                if (!blackBox.StampRedaction)
                {
                    if (!string.IsNullOrEmpty(blackBox.TextColour))
                    {
                        var color = ColorTranslator.FromHtml(blackBox.TextColour);
                        // The channels are scaled from 0–255 to 0–1 for the PDF RG operator. For
                        // example, "#FF8000" gives r=1, g≈0.502 and b=0.
                        var r = color.R / 255.0f;
                        var g = color.G / 255.0f;
                        var b = color.B / 255.0f;
                        var font = "Helvetica";
                        var fontSize = 10;
                        // Produces an appearance string such as "1 0.502 0 RG /Helvetica 10 Tf ".
                        // InvariantCulture keeps the decimal point, because a comma separator
                        // would break the operator syntax.
                        var defaultAppearance = string.Format(CultureInfo.InvariantCulture, "{2:0.###} {3:0.###} {4:0.###} RG /{0} {1} Tf ", font, fontSize, r, g, b);
                        redaction.DefaultAppearance = defaultAppearance;
                    }

                    // OverlayText is the text shown over the box, and Contents holds the same
                    // text.
                    redaction.OverlayText = result;
                    redaction.Contents = result;
                }
                else
                {
                    // The text box copies the redaction's rectangle, so it sits exactly over the
                    // box. It defaults to black Helvetica 10 unless TextColour is set.
                    var replacementText = new FreeTextAnnotation(page, redaction.Rect,
                        new DefaultAppearance("Helvetica", 10, System.Drawing.Color.Black));
                    if (!string.IsNullOrEmpty(blackBox.TextColour))
                    {
                        var color = ColorTranslator.FromHtml(blackBox.TextColour);
                        replacementText.TextStyle.Color = color;
                    }


                    replacementText.Contents = result;
                    replacementText.TextHorizontalAlignment = Aspose.Pdf.HorizontalAlignment.Center;
                    replacementText.VerticalAlignment = Aspose.Pdf.VerticalAlignment.Center;
                    replacementText.Justification = Justification.Centered;
                    // A zero border width hides the text box's own frame, so only the redaction's
                    // colours show.
                    replacementText.Border.Width = 0;

                    page.Annotations.Add(replacementText);
                    // Flatten() merges the text into the page content, and it is called only after
                    // the annotation has been added to the page.
                    replacementText.Flatten();
                }


                break;
            // Follows the same flow as the black box, except there is no separate border colour.
            case Administration.Pages.Indexing.Redaction.Mask.RedactionMaskConfigurationEntirePage entirePage:
                var filter2 = await buildFilter(context, metadata);
                var result2 = await filter2.Process(entirePage.Comment);

                if (!string.IsNullOrEmpty(entirePage.BackgroundColour))
                {
                    var c = Aspose.Pdf.Color.FromRgb(ColorTranslator.FromHtml(entirePage.BackgroundColour));
                    redaction.FillColor = c;
                    redaction.Color = c;
                    redaction.BorderColor = c;
                }

                if (entirePage.StampRedaction)
                {
                    redaction.Redact();
                }

                if (string.IsNullOrEmpty(result2))
                {
                    break;
                }

                if (!entirePage.StampRedaction)
                {
                    if (!string.IsNullOrEmpty(entirePage.TextColour))
                    {
                        var color = ColorTranslator.FromHtml(entirePage.TextColour);
                        var r = color.R / 255.0f;
                        var g = color.G / 255.0f;
                        var b = color.B / 255.0f;
                        var font = "Helvetica";
                        var fontSize = 10;
                        var defaultAppearance = string.Format(CultureInfo.InvariantCulture, "{2:0.###} {3:0.###} {4:0.###} RG /{0} {1} Tf ", font, fontSize, r, g, b);
                        redaction.DefaultAppearance = defaultAppearance;
                    }

                    redaction.OverlayText = result2;
                    redaction.Contents = result2;
                }
                else
                {
                    // The stamp is centred on the page, wraps by words, and is drawn in front of
                    // the page content because Background is false.
                    var replacementText = new TextStamp(result2);
                    replacementText.Background = false;
                    replacementText.HorizontalAlignment = Aspose.Pdf.HorizontalAlignment.Center;
                    replacementText.VerticalAlignment = Aspose.Pdf.VerticalAlignment.Center;
                    replacementText.TextAlignment = Aspose.Pdf.HorizontalAlignment.Center;
                    replacementText.WordWrapMode = WordWrapMode.ByWords;
                    var ts = replacementText;
                    // White is the default so the text shows on the default black fill. TextColour
                    // overrides it.
                    ts.TextState.ForegroundColor = Aspose.Pdf.Color.White;

                    if (!string.IsNullOrEmpty(entirePage.TextColour))
                    {
                        var color = Aspose.Pdf.Color.FromRgb(ColorTranslator.FromHtml(entirePage.TextColour));
                        ts.TextState.ForegroundColor = color;
                    }

                    page.AddStamp(replacementText);
                }

                break;
        }
    }

    /// <summary>
    /// Covers a whole page using the page's own rectangle. pageNumber is a direct index into
    /// document.Pages. Every call in maskRegion passes false for stampRedaction, so Redact()
    /// happens later in StampRedaction.
    /// </summary>
    private async Task<(Page, RedactionAnnotation redact)> EntirePageMask(Document document, int pageNumber, bool stampRedaction)
    {
        var pageToRedact = document.Pages[pageNumber];
        var redaction = createRedaction(pageToRedact, pageToRedact.Rect);

        pageToRedact.Annotations.Add(redaction);
        if (stampRedaction)
        {
            redaction.Redact();
        }

        return (pageToRedact, redaction);
    }

    /// <summary>
    /// Turns the first area's polygon into an axis-aligned rectangle on that area's page. Any other
    /// elements of area are ignored here.
    /// </summary>
    private async Task<(Page, RedactionAnnotation redact)> BlackBoxMask(Document document, DetectionArea[] area, bool stampRedaction)
    {
        // from OCR the polygon points are in inches
        DetectionArea detectionArea = area.First();

        // convert to points for PDF
        var page = document.Pages[detectionArea.PageNumber];

        // Min and max are taken per axis, so any point order or polygon shape gives the same
        // bounding box.
        var coords = detectionArea.BoundingPolygon;
        // Multiplying by 72 converts inches to PDF points. X runs the same way in both systems,
        // but Y is flipped because the polygon is measured from the top while a PDF page's origin
        // is at the bottom.
        var x1 = coords.Min(p => p.X) * 72;
        var x2 = coords.Max(p => p.X) * 72;
        // For example, on a 792-point-high page, polygon Y from 2.5 to 3.0 inches gives y1 = 792 −
        // 216 = 576 and y2 = 792 − 180 = 612. X from 1 to 2 inches gives 72 to 144.
        var y1 = page.Rect.Height - (coords.Max(p => p.Y) * 72);
        var y2 = page.Rect.Height - (coords.Min(p => p.Y) * 72);

        var rect = new Aspose.Pdf.Rectangle(x1, y1, x2, y2, true);

        var redaction = createRedaction(page, rect);

        // The annotation is added to the page before returning, so StampRedaction can style and
        // apply it later.
        page.Annotations.Add(redaction);

        if (stampRedaction)
        {
            redaction.Redact();
        }

        return (page, redaction);
    }

    /// <summary>
    /// Gives every redaction the same defaults: black fill, white colour, centred text, a fresh
    /// Guid as its name so each annotation gets its own, and a fixed title.
    /// </summary>
    private static RedactionAnnotation createRedaction(Page page, Aspose.Pdf.Rectangle rect)
    {
        var s = new RedactionAnnotation(page, rect) { FillColor = Aspose.Pdf.Color.Black };
        s.Color = Aspose.Pdf.Color.White;
        s.TextAlignment = Aspose.Pdf.HorizontalAlignment.Center;
        s.TextHorizontalAlignment = Aspose.Pdf.HorizontalAlignment.Center;
        s.VerticalAlignment = Aspose.Pdf.VerticalAlignment.Center;
        s.Name = Guid.NewGuid().ToString();
        s.Title = "PriraTor WebApps Redaction";

        return s;
    }

    /// <summary>
    /// Writes the redacted PDF bytes to the place named by config.Destination, compared without
    /// regard to case: automatic, subject, artefact or attachment. Overwrites trim the target with
    /// SetLength. Any other destination writes nothing but still updates metadata and commits.
    /// </summary>
    private async Task saveSubject(Guid fileId, Stream outputStream,
        RedactionProcessorStage config, CollectionMetadataItem? updatedMetadata = null)
    {
        var file = _fileRepository.Get(fileId);
        _logger.LogInformation("Saving redacted file with destination: {0}", config.Destination);

        Stream? overwriteSourceStream;

        if (string.Equals(config.Destination, "automatic", StringComparison.InvariantCultureIgnoreCase))
        {
            IArtefact? attachment = null;
            // In automatic mode a non-PDF subject is never overwritten. The first generated
            // non-thumbnail PDF artefact becomes the target instead.
            if (!string.Equals(Path.GetExtension(file.Subject.File.Info.Name), ".pdf",
                    StringComparison.InvariantCultureIgnoreCase))
            {
                attachment = file.Artefacts.Where(y =>
                        getGeneratedParent(file, y) == file.Id && string.Equals(Path.GetExtension(y.Info.Name), ".pdf", StringComparison.InvariantCultureIgnoreCase) && y.Info.Type != "http://norvetra.prirator.com.au/bundle/artefacts/type/thumbnail"
                    )
                    .FirstOrDefault();
                // With no such artefact, the method returns before the metadata update and Commit,
                // so removed grid rows are not persisted either.
                if (attachment is null)
                {
                    return;
                }
            }

            if (attachment != null)
            {
                overwriteSourceStream = attachment.Open();
                try
                {
                    outputStream.Position = 0;
                    await outputStream.CopyToAsync(overwriteSourceStream);
                    // For example, with a 10,000-byte old file and 8,000 bytes of redacted output,
                    // the last 2,000 old bytes would remain after the copy without SetLength.
                    overwriteSourceStream.SetLength(outputStream.Length);
                }
                finally
                {
                    if (overwriteSourceStream != null)
                    {
                        await overwriteSourceStream.DisposeAsync();
                    }
                }
            }
            else
            {
                // A PDF subject is overwritten in place.
                overwriteSourceStream = file.Subject.Open();
                try
                {
                    outputStream.Position = 0;
                    await outputStream.CopyToAsync(overwriteSourceStream);
                    overwriteSourceStream.SetLength(outputStream.Length);
                }
                finally
                {
                    if (overwriteSourceStream != null)
                    {
                        await overwriteSourceStream.DisposeAsync();
                    }
                }
            }
        }
        else if (string.Equals(config.Destination, "subject", StringComparison.InvariantCultureIgnoreCase))
        {
            overwriteSourceStream = file.Subject.Open();
            try
            {
                outputStream.Position = 0;
                await outputStream.CopyToAsync(overwriteSourceStream);
                overwriteSourceStream.SetLength(outputStream.Length);
            }
            finally
            {
                if (overwriteSourceStream != null)
                {
                    await overwriteSourceStream.DisposeAsync();
                }
            }
        }
        else if (string.Equals(config.Destination, "artefact", StringComparison.InvariantCultureIgnoreCase))
        {
            // Unlike automatic mode, this picks the first generated non-thumbnail artefact of any
            // extension, not only PDFs.
            var arttefact = file.Artefacts.Where(y => getGeneratedParent(file, y) == file.Id && y.Info.Type != "http://norvetra.prirator.com.au/bundle/artefacts/type/thumbnail").FirstOrDefault();
            if (arttefact != null)
            {
                overwriteSourceStream = arttefact.Open();
                try
                {
                    outputStream.Position = 0;
                    await outputStream.CopyToAsync(overwriteSourceStream);
                    overwriteSourceStream.SetLength(outputStream.Length);
                }
                finally
                {
                    if (overwriteSourceStream != null)
                    {
                        await overwriteSourceStream.DisposeAsync();
                    }
                }
            }
            else
            {
                //we'll treat as a preview/extracted artefact
                var name = Path.ChangeExtension(file.Subject.Name, ".pdf");
                // The new preview is named after the subject with a .pdf extension and records
                // this executor as its tool.
                var preview = file.Artefacts.Create(name);
                preview.Info.Tool = typeof(RedactionProcessorStageV2Executor).FullName;
                preview.Info.Type = "http://norvetra.prirator.com.au/bundle/artefacts/type/preview";

                overwriteSourceStream = preview.Open();
                try
                {
                    outputStream.Position = 0;
                    await outputStream.CopyToAsync(overwriteSourceStream);
                }
                finally
                {
                    if (overwriteSourceStream != null)
                    {
                        await overwriteSourceStream.DisposeAsync();
                    }
                }
            }
        }
        else if (string.Equals(config.Destination, "attachment", StringComparison.InvariantCultureIgnoreCase))
        {
            // A new attachment named after the subject with a .pdf extension receives the output.
            var attachment =
                file.Attachments.Create(Path.ChangeExtension(file.Subject.Name, ".pdf"));
            overwriteSourceStream = attachment.Open();
            try
            {
                outputStream.Position = 0;
                await outputStream.CopyToAsync(overwriteSourceStream);
            }
            finally
            {
                if (overwriteSourceStream != null)
                {
                    await overwriteSourceStream.DisposeAsync();
                }
            }
        }

        // Replaces the grid field on the file with the copy from which the redacted rows were
        // removed.
        if (updatedMetadata != null)
        {
            _logger.LogInformation("Updating metadata with id: {0}", updatedMetadata.Id);
            file.Metadata[updatedMetadata.Id] = updatedMetadata;
        }

        // Persists both the file writes above and the metadata change. Every path reaches this
        // call except the automatic-mode early return.
        await _fileRepository.Commit();
    }

    /// <summary>
    /// Opens the PDF to redact, and the caller owns and disposes the returned stream. For a PDF
    /// subject with no generated PDF artefact, the subject itself is opened.
    /// </summary>
    private Stream getFileStream(Guid fileId)
    {
        var file = _fileRepository.Get(fileId);
        IArtefact? subjectArtefact = null;
        // A generated non-thumbnail PDF artefact takes priority over the subject. A non-PDF
        // subject with no such artefact yields null, and the caller then skips the stage.
        if (file.Artefacts.Any(y => getGeneratedParent(file, y) == file.Id && string.Equals(Path.GetExtension(y.Info.Name), ".pdf", StringComparison.InvariantCultureIgnoreCase) && y.Info.Type != "http://norvetra.prirator.com.au/bundle/artefacts/type/thumbnail"))
        {
            // The selection here repeats the .pdf check from the Any test. It picks the first
            // generated non-thumbnail PDF artefact.
            subjectArtefact = file.Artefacts.Where(y => getGeneratedParent(file, y) == file.Id && string.Equals(Path.GetExtension(y.Info.Name), ".pdf", StringComparison.InvariantCultureIgnoreCase) && y.Info.Type != "http://norvetra.prirator.com.au/bundle/artefacts/type/thumbnail").FirstOrDefault();
        }
        else if (!string.Equals(Path.GetExtension(file.Subject.File.Info.Name), ".pdf",
                     StringComparison.InvariantCultureIgnoreCase))
        {
            //if the subject isn't a pdf then the final result should be an generated artefact of the subject. Skip it at this point as we're expecting it to be available
            _logger.LogWarning("Unable to find supported subject file. Skipping stage");
            return null;
        }

        Stream source = null;

        if (subjectArtefact != null)
        {
            source = subjectArtefact.Open();
        }
        else
        {
            source = file.Subject.Open();
        }

        _logger.LogInformation("subject found for extraction");
        return source;
    }

    /// <summary>
    /// Finds which item an artefact was generated from, based on its slash-separated name. A name
    /// with no slash belongs to the file itself. Otherwise, the part before the last slash is
    /// looked up among the file's attachments by name, and that attachment's Id is parsed as a
    /// Guid. Null means no attachment has that name. Callers keep artefacts whose parent equals
    /// file.Id.
    /// </summary>
    private static Guid? getGeneratedParent(IFile file, IArtefact attachment)
    {
        var parts = attachment.Info.Name.Split('/').ToList();
        if (parts.Count == 1)
        {
            return file.Id;
        }

        // For example, "x/y/z.pdf" gives the parent name "x/y", and "a.docx/b.pdf" gives "a.docx".
        var parentName = string.Join('/', parts.Take(parts.Count - 1));
        var parentId = file.Attachments.FirstOrDefault(a => a.Info.Name == parentName)?.Info.Id;


        if (parentId != null)
        {
            return Guid.Parse(parentId);
        }

        return null;
    }

    /// <summary>
    /// Builds the placeholder filter that resolves the page-number placeholder and mask comments.
    /// Its context combines the user's profile, global settings, the subject path, stage and file
    /// metadata, frontends, the action and the stages.
    /// </summary>
    private async Task<FilterHelper> buildFilter(ProcessorStageV2Context context,
        Dictionary<string, IMetaDataItem>? additionalMetadata = null)
    {
        var file = _fileRepository.Get(context.FileId);

        var profile = await _profileService.GetSummary(context.UserId);

        var builder = new FilterContextBuilderFactory()
            .Default()
            .AddUser(profile)
            .AddGlobalPlaceholders(_settingsModel)
            .AddFilePath(file.Subject.Name)
            .AddMetadata(context.Metadata)
            .AddFileMetadata(file.Metadata)
            .AddFrontends(context.Frontends,
                getActionFrontends(context))
            .AddAction(_actionLocator.For(context.ActionId))
            .AddStages(context.Stages);

        // Only two keys are understood. fieldValue is added as a member only when it holds a
        // single item, and gridRow is added as a grid row. Other keys, or a fieldValue that is not
        // a single item, are ignored.
        if (additionalMetadata is not null && additionalMetadata.Any())
        {
            foreach (var m in additionalMetadata)
            {
                switch (m.Key)
                {
                    case "fieldValue" when m.Value is SingleMetadataItem single:
                        builder.AddMember("fieldValue", single.Value);
                        break;
                    case "gridRow":
                        builder.AddGridRow(m.Value);
                        break;
                }
            }
        }

        var filterHelper = new FilterHelper(builder.Build());

        return filterHelper;
    }

    private IEnumerable<IFrontEnd>? getActionFrontends(ProcessorStageV2Context context)
    {
        // Returns null when the action id does not resolve, and also when the action's Frontends
        // is null.
        var action = _actionLocator.For(context.ActionId);

        return action?.Frontends;
    }
}
