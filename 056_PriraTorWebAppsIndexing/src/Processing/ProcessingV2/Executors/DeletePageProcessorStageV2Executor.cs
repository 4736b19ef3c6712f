/*
 * Deletes pages from a PDF that belongs to the file being processed, as one processing stage.
 * Execute opens the file's subject, or a PDF artefact when the subject is not a PDF.
 * RunConfigurations then builds a placeholder filter from the user, metadata, action, stages and
 * item, loads the PDF and applies each configured deletion in order. Each configuration resolves a
 * target page by number, evaluated placeholder, first text match, or first or last page. It adds
 * an optional offset, checks the result against the current page count and deletes that page. The
 * document is then saved, the file storage committed, and the stage reports success with empty
 * metadata.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.DeletePages;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using PriraTor.WebApps.Indexing.Helpers;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Indexing.Services.ClassificationProviders;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;
using Aspose.Pdf;
using Aspose.Pdf.Text;

public class DeletePageProcessorStageV2Executor : StageExecutorBase<DeletePageProcessorStage>
{
    private readonly IProfileService _profileService;
    private readonly IActionLocator _actionLocator;
    private readonly SettingsModel _settingsModel;
    private readonly ILogger<DeletePageProcessorStageV2Executor> _logger;
    /// <summary>
    /// Used to read the file and its artefacts, and through Commit to persist changes after the PDF
    /// is saved.
    /// </summary>
    private readonly IFileStorageRepository _fileStorage;
    private readonly IndexingReadContext _indexingReadContext;

    public DeletePageProcessorStageV2Executor(
        IProfileService profileService,
        IActionLocator actionLocator,
        SettingsModel settingsModel,
        IFileStorageRepository fileStorage,
        IndexingReadContext indexingReadContext,
        ILogger<DeletePageProcessorStageV2Executor> logger)
    {
        _profileService = profileService;
        _actionLocator = actionLocator;
        _settingsModel = settingsModel;
        _fileStorage = fileStorage;
        _indexingReadContext = indexingReadContext;
        _logger = logger;
    }

    /// <summary>
    /// Returns success with empty metadata both when no PDF is found and after pages are deleted;
    /// any failure while deleting is logged and rethrown, so the caller gets the exception rather
    /// than a failed result.
    /// </summary>
    public override async Task<ProcessorStageV2Result> Execute(DeletePageProcessorStage configuration, ProcessorStageV2Context context, CancellationToken cancellationToken)
    {
        // Only the stream is needed here; the file name from the tuple is discarded.
        var (fileStream, _) = getFileStream(context.FileId);

        // A null stream means neither the subject nor the chosen artefact is a PDF, so the stage
        // is skipped without error.
        if (fileStream is null)
        {
            return new ProcessorStageV2Result
            {
                Metadata = MetadataCollection.Empty,
                StageName = configuration.Alias,
                Status = ResultStatus.Success
            };
        }

        try
        {
            await RunConfigurations(configuration, context, fileStream);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "An error occurred while moving pages for the item");
            throw;
        }
        finally
        {
            // Disposes the source stream whether the deletions succeeded or threw.
            fileStream?.Dispose();
        }

        return new ProcessorStageV2Result
        {
            Metadata = MetadataCollection.Empty,
            StageName = configuration.Alias,
            Status = ResultStatus.Success
        };
    }

    /// <summary>
    /// All configurations run in sequence against one in-memory document, so each target is
    /// resolved against the pages left by earlier deletions.
    /// </summary>
    private async Task RunConfigurations(DeletePageProcessorStage configuration, ProcessorStageV2Context context, Stream docStream)
    {
        var filter = await buildContext(context);
        var document = new Document(docStream);
        // Holds the current page count; it bounds the target check and is the page that
        // DeletePageLast resolves to.
        var documentLength = document.Pages.Count;
        // Counter shown in the error text to identify a configuration; it advances only after a
        // deletion, so skipped configurations do not move it.
        var instructionCount = 1;

        foreach (var config in configuration.Configurations)
        {
            // Configurations are skipped once one page remains, so this loop never deletes the
            // last remaining page.
            if (document.Pages.Count() == 1)
            {
                _logger.LogWarning("Skipping configuration as document only contains a single page");
                continue;
            }

            var target = await calculatePage(document, config.Target, filter, documentLength);

            // An unresolved target aborts the whole stage by throwing, whereas an out-of-range
            // target is only skipped.
            if (!target.HasValue)
            {
                _logger.LogWarning("Unable to find target page on configuration: {0}", instructionCount);
                throw new Exception($"Unable to find target page on configuration: {instructionCount}");
            }

            // Example: a text match on page 3 with offset -1 deletes page 2; with no offset it
            // deletes page 3 itself.
            var deleteTarget = parseOffset(target.Value, config.TargetOffset);

            // Example: with 5 pages, targets 0 and 6 are both rejected and that configuration is
            // skipped.
            if (!guardPageNumber(deleteTarget, documentLength))
            {
                _logger.LogWarning("Skipping operation as target failed check");
                continue;
            }

            var deletePage = document.Pages[deleteTarget];
            document.Pages.Delete(deletePage.Number);
            // Refreshing the count after each deletion means, for example, that after one page is
            // removed from 5, a later DeletePageLast targets page 4.
            documentLength = document.Pages.Count;
            instructionCount++;
        }

        if (instructionCount > 0)
        {
            _logger.LogInformation("Saving changes");
            await document.SaveAsync();
            await _fileStorage.Commit();
        }
        else
        {
            _logger.LogInformation("Skipping save changes as no changes were made");
        }
    }

    /// <summary>
    /// Accepts only page numbers from 1 to documentLength inclusive, and logs each rejection.
    /// </summary>
    private bool guardPageNumber(int? input, int documentLength)
    {
        var errorString = "Target";
        if (input is null)
        {
            _logger.LogWarning("No {0} found. Skipping operation", errorString);
            return false;
        }

        if (input < 1)
        {
            _logger.LogWarning("{0} is less than 1. Skipping operation", errorString);
            return false;
        }

        if (input > documentLength)
        {
            _logger.LogWarning("{0}: {1} is longer than maximum allowed: {2}. Skipping operation", errorString, input, (documentLength + 1));
            return false;
        }

        return true;
    }

    private int parseOffset(int input, int? offset)
    {
        if (offset is null)
        {
            return input;
        }

        return (input + offset.Value);
    }

    /// <summary>
    /// Resolves a configuration to a one-based page number. It returns null when a placeholder does
    /// not evaluate to an integer, no text matches, or the configuration is none of the handled
    /// types.
    /// </summary>
    private async Task<int?> calculatePage(Document document, DeletePage config, FilterHelper filter, int documentLength)
    {
        switch (config)
        {
            case DeletePageByNumber byNumber:
                return byNumber.PageNumber;
            case DeletePageByPlaceholders byPlaceholders:
                // The placeholder is evaluated against the filter context; a result such as "4"
                // becomes page 4, while non-numeric text yields null.
                var filterResult = await filter.Process(byPlaceholders.Placeholder);
                _logger.LogInformation("Evaluated placeholder value: {0}", filterResult);

                if (int.TryParse(filterResult, out var page))
                {
                    return page;
                }

                return default;
            case DeletePageByText byText:
                return findPageWithText(document, byText.SearchText);

            case DeletePageFirst:
                return 1;

            case DeletePageLast:
                return documentLength;
        }

        return default;
    }

    /// <summary>
    /// Searches every page and returns the page of the first fragment found, so only the earliest
    /// match counts; returns null when nothing matches.
    /// </summary>
    private int? findPageWithText(Document document, string searchText)
    {
        var textAbsorber = new TextFragmentAbsorber(searchText);
        document.Pages.Accept(textAbsorber);
        var textFragments = textAbsorber.TextFragments;

        foreach (TextFragment textFragment in textFragments)
        {
            _logger.LogInformation("Text : {0} ", textFragment.Text);
            _logger.LogInformation("Position : {0} ", textFragment.Position);
            _logger.LogInformation("Page: {0}", textFragment.Page.Number);

            return textFragment.Page.Number;
        }

        return default;
    }

    /// <summary>
    /// Uses the subject when its name has a .pdf extension, compared case-insensitively. Otherwise
    /// it takes the first artefact whose parent is this file and uses it only if its name is a PDF.
    /// Returns a null pair when neither qualifies; the caller disposes the returned stream.
    /// </summary>
    private (Stream StreamContents, string FileName) getFileStream(Guid fileId)
    {
        var file = _fileStorage.Get(fileId);
        var pdfAttachment = default(IArtefact);

        if (!string.Equals(Path.GetExtension(file.Subject.File.Info.Name), ".pdf", StringComparison.InvariantCultureIgnoreCase))
        {
            _logger.LogInformation("Unable to find supported subject file");
            pdfAttachment = file.Artefacts
                .Where(y => getGeneratedParent(file, y) == file.Id)
                .FirstOrDefault();

            if (pdfAttachment == null || !string.Equals(Path.GetExtension(pdfAttachment.Info.Name), ".pdf", StringComparison.InvariantCultureIgnoreCase))
            {
                _logger.LogWarning("Unable to find supported subject file artefact. Skipping stage");
                return (null, null);
            }
        }

        Stream fileStream = null;
        string fileName = null;

        if (pdfAttachment != null)
        {
            fileStream = pdfAttachment.Open();
            fileName = pdfAttachment.Info.Name;
        }
        else
        {
            fileStream = file.Subject.Open();
            fileName = file.Subject.Name;
        }

        _logger.LogInformation("subject found for extraction");

        return (fileStream, fileName);
    }

    /// <summary>
    /// The parent is found from the part of the artefact name before the last '/'. A name without
    /// '/' counts as generated from the file itself; otherwise the attachment with exactly that
    /// prefix as its name supplies the id. Example: "scan.tif/scan.pdf" looks up an attachment
    /// named "scan.tif" and returns null when none matches; Guid.Parse throws if that attachment's
    /// id is not Guid text.
    /// </summary>
    private static Guid? getGeneratedParent(IFile file, IArtefact attachment)
    {
        var splitName = attachment.Info.Name.Split('/').ToList();

        if (splitName.Count == 1)
        {
            return file.Id;
        }

        var parentName = string.Join('/', splitName.Take(splitName.Count - 1));
        var id = file.Attachments.FirstOrDefault(a => a.Info.Name == parentName)?.Info.Id;

        if (id != null)
        {
            return Guid.Parse(id);
        }

        return default;
    }

    /// <summary>
    /// Gathers the profile, stage metadata, file metadata, global placeholders, frontends, action,
    /// earlier stages and item into one context, which placeholders are evaluated against.
    /// </summary>
    private async Task<FilterHelper> buildContext(ProcessorStageV2Context context)
    {
        var profile = await _profileService.GetSummary(context.UserId);
        var file = _fileStorage.Get(context.FileId);
        var item = await GetItem(context.ItemId);

        var filterContextBuilder = new FilterContextBuilderFactory().Default()
            .AddUser(profile)
            .AddMetadata(context.Metadata)
            .AddFileMetadata(file.Metadata)
            .AddGlobalPlaceholders(_settingsModel)
            .AddFrontends(context.Frontends, getActionFrontends(context))
            .AddAction(_actionLocator.For(context.ActionId))
            .AddStages(context.Stages)
            .AddItem(item, _settingsModel);

        var context1 = filterContextBuilder.Build();
        var filter = new FilterHelper(context1);

        return filter;
    }

    /// <summary>
    /// Reads the item without change tracking, with its queue and file loaded; the result is null
    /// when the id is unknown.
    /// </summary>
    private async Task<ItemDto> GetItem(Guid itemId)
    {
        var item = await _indexingReadContext
            .Items
            .AsNoTracking()
            .Include(i => i.Queue)
            .Include(i => i.File)
            .FirstOrDefaultAsync(y => y.Id == itemId);

        return item;
    }

    /// <summary>
    /// Returns null when the action cannot be located.
    /// </summary>
    private IEnumerable<IFrontEnd> getActionFrontends(ProcessorStageV2Context context)
    {
        var action = _actionLocator.For(context.ActionId);
        return action?.Frontends;
    }
}
