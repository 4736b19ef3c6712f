/*
 * Chooses where an upload goes and under what name. Execute resolves the optional scanner batch
 * and then the document type, because a known batch narrows which types can match. It then hands
 * off to one destination path, checked in fixed order: transaction reference, workgroup, then
 * file-number search. The two distribution paths get the document name from their services, while
 * the file-search path and the fallback use the free text as given. When no destination option is
 * set, the result has a null parent.
 */
using PriraTor.ObjectiveEcmApi.Models.Responses;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Upload;

using Services;
using Exceptions;

/// <summary>
/// Every property is optional; whichever of TransactionReference, WorkgroupName and FileNumber is
/// set decides the destination, and earlier ones take precedence when several are set.
/// </summary>
internal class RalrotroUploadOptions
{
    public string? DocumentNameFreeText { get; set; }
    public string? DocumentTypeName { get; set; }
    public ElrilioFileSearchOptions? FileNumber { get; set; }
    public string? ScannerBatchName { get; set; }
    public string? TransactionReference { get; set; }
    public string? WorkgroupName { get; set; }
}

internal record RalrotroUploadResult
{
    /// <summary>
    /// Full document name
    /// </summary>
    public required string DocumentName { get; init; }
    public required DocumentType DocumentType { get; init; }
    /// <summary>
    /// The container the document is to be created in; null when no destination option was
    /// supplied.
    /// </summary>
    public required ResponseRef Parent { get; init; }
}

internal class RalrotroUploadHandler
{
    private readonly ILogger _logger;
    private readonly DocumentTypeService _documentTypeService;
    private readonly ScannerBatchService _scannerBatchService;
    private readonly RalrotroFileDistribution _fileDistributionService;
    private readonly RalrotroWorkgroupDistribution _workgroupDistributionService;
    private readonly ElrilioFileSearch _elrilioFileSearchService;

    public RalrotroUploadHandler(
        ILogger logger,
        DocumentTypeService document_type_service,
        ScannerBatchService scanner_batch_service,
        RalrotroFileDistribution file_distribution_service,
        RalrotroWorkgroupDistribution workgroup_distribution_service,
        ElrilioFileSearch elrilio_file_search_service)
    {
        _logger = logger;
        _documentTypeService = document_type_service;
        _scannerBatchService = scanner_batch_service;
        _fileDistributionService = file_distribution_service;
        _workgroupDistributionService = workgroup_distribution_service;
        _elrilioFileSearchService = elrilio_file_search_service;
    }

    public async Task<RalrotroUploadResult> Execute(RalrotroUploadOptions options, CancellationToken cancellation_token)
    {
        // The batch has to be resolved before the document type, since GetDocumentTypeByName
        // restricts its match to the batch's types when one is present.
        ScannerBatch? scanner_batch = null;
        if (!string.IsNullOrEmpty(options.ScannerBatchName))
        {
            scanner_batch = await _scannerBatchService
                .FindByName(options.ScannerBatchName)
                .ConfigureAwait(false);

            _logger.LogInformation("Scanner Batch ID = {Id}", scanner_batch.Id);
        }

        DocumentType? document_type = null;
        if (!string.IsNullOrEmpty(options.DocumentTypeName))
        {
            document_type = await GetDocumentTypeByName(scanner_batch, options.DocumentTypeName)
                .ConfigureAwait(false);

            _logger.LogInformation("RALROTRO Document Type ID = {Id}", document_type.Id);
        }


        // The order of these checks is the precedence: a transaction reference wins over a
        // workgroup name, which wins over a file number, even when several are set.
        if (!string.IsNullOrEmpty(options.TransactionReference))
        {
            return await HandleFileDistribution(options, document_type, cancellation_token)
                .ConfigureAwait(false);
        }

        if (!string.IsNullOrEmpty(options.WorkgroupName))
        {
            // Workgroup distribution reads the batch's ManagedBy, so this path relies on
            // ScannerBatchName having been set and found above.
            return await HandleWorkgroupDistribution(options, document_type, scanner_batch!, cancellation_token)
                .ConfigureAwait(false);
        }

        if (options.FileNumber != null)
        {
            return await HandleElrilioFileSearch(options, document_type, cancellation_token)
                .ConfigureAwait(false);
        }

        // Fallback when no destination is given: the free text becomes the name unchanged, and the
        // parent, and possibly the document type, are null.
        return new RalrotroUploadResult
        {
            DocumentName = options.DocumentNameFreeText!,
            DocumentType = document_type!,
            Parent = null!,
        };
    }

    /// <summary>
    /// The parent is the container returned by the file search. The name is the unformatted free
    /// text, and the document type may be null because this path does not require one.
    /// </summary>
    private async Task<RalrotroUploadResult> HandleElrilioFileSearch(RalrotroUploadOptions options, DocumentType? document_type, CancellationToken cancellation_token)
    {
        _logger.LogInformation("Using ELRILIO file search");

        var elrilio_container = await _elrilioFileSearchService
            .Execute(options.FileNumber!, cancellation_token)
            .ConfigureAwait(false);

        return new RalrotroUploadResult
        {
            DocumentName = options.DocumentNameFreeText!,
            DocumentType = document_type!,
            Parent = elrilio_container,
        };
    }

    private async Task<RalrotroUploadResult> HandleWorkgroupDistribution(RalrotroUploadOptions options, DocumentType? document_type, ScannerBatch scanner_batch, CancellationToken cancellation_token)
    {
        _logger.LogInformation("Using RALROTRO workgroup distribution");

        // The document type feeds the name formatting in the workgroup service, so a missing
        // DocumentTypeName fails here instead of inside that service.
        if (document_type is null)
            throw new ArgumentNullException(nameof(document_type), "Document type is required for workgroup distribution");

        var options_2 = new RalrotroWorkgroupDistributionOptions
        {
            DocumentNameFreeText = options.DocumentNameFreeText!,
            DocumentType = document_type,
            ScannerBatch = scanner_batch,
            WorkgroupName = options.WorkgroupName!,
        };

        // The service returns both the target folder and the formatted name; that name replaces
        // the raw free text in the result.
        var (folder, name) = await _workgroupDistributionService
            .Execute(options_2, cancellation_token)
            .ConfigureAwait(false);

        return new RalrotroUploadResult
        {
            DocumentName = name,
            DocumentType = document_type!,
            Parent = folder,
        };
    }

    private async Task<RalrotroUploadResult> HandleFileDistribution(RalrotroUploadOptions options, DocumentType? document_type, CancellationToken cancellation_token)
    {
        _logger.LogInformation("Using RALROTRO file distribution");

        // File distribution also cannot proceed without a document type, which makes
        // DocumentTypeName effectively required whenever a transaction reference is given.
        if (document_type is null)
            throw new ArgumentNullException(nameof(document_type), "Document type is required for file distribution");

        var options_2 = new RalrotroFileDistributionOptions
        {
            DocumentNameFreeText = options.DocumentNameFreeText!,
            DocumentType = document_type!,
            TransactionReference = options.TransactionReference!,
        };

        var (ralrotro_folder, name) = await _fileDistributionService.Execute(options_2, cancellation_token)
            .ConfigureAwait(false);

        return new RalrotroUploadResult
        {
            DocumentName = name,
            DocumentType = document_type!,
            Parent = ralrotro_folder,
        };
    }

    /// <summary>
    /// With a scanner batch, only the viewable types among the batch's type ids are considered. The
    /// first whose name matches, ignoring case, is taken, and DocumentTypeNotFoundException is
    /// thrown when none does. Without a batch, the lookup goes to the service's name search across
    /// all types.
    /// </summary>
    private async Task<DocumentType> GetDocumentTypeByName(ScannerBatch? scanner_batch, string name)
    {
        if (scanner_batch is not null) 
            return (await _documentTypeService.GetViewable(scanner_batch.AllDocumentTypeIds).ConfigureAwait(false)).FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.CurrentCultureIgnoreCase)) ?? throw new DocumentTypeNotFoundException(name);

        _logger.LogInformation("Finding document type '{Name}' without scanner batch", name);

        return await _documentTypeService.FindByName(name)
            .ConfigureAwait(false);
    }
}
