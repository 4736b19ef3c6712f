/*
 * Resolves scanner batches through CachedScannerBatchRepository and returns a batch only when it
 * is enabled and the user can see it. Otherwise it logs a warning and throws. ClearCache forwards
 * to the repository.
 */
using PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Exceptions;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Repositories;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Services;

internal class ScannerBatchService
{
    private readonly ILogger _logger;
    private readonly CachedScannerBatchRepository _repository;

    public ScannerBatchService(ILogger logger, CachedScannerBatchRepository repository)
    {
        _logger = logger;
        _repository = repository;
    }

    public async Task<ScannerBatch> GetById(string id)
    {
        var scanner_batch = await _repository.GetById(id).ConfigureAwait(false);

        return EnsureValid(scanner_batch);
    }

    public async Task<ScannerBatch> FindByName(string name)
    {
        var scanner_batches = await _repository.FindByName(name).ConfigureAwait(false);

        // Exactly one batch must match the name. No match throws ScannerBatchNotFoundException,
        // and two or more throw AmbiguousScannerBatchesFoundException.
        switch (scanner_batches.Count)
        {
            case 0:
                throw new ScannerBatchNotFoundException(name);

            case 1:
                return EnsureValid(scanner_batches.First());

            default:
                throw new AmbiguousScannerBatchesFoundException(name);
        }
    }

    /// <summary>
    /// The disabled check runs before the visibility check, so a batch failing both raises
    /// ObjectDisabledException.
    /// </summary>
    private ScannerBatch EnsureValid(ScannerBatch scanner_batch)
    {
        if (scanner_batch.IsDisabled)
        {
            _logger.LogWarning("Scanner batch is disabled. Id={Id}", scanner_batch.Id);

            throw new ObjectDisabledException(scanner_batch);
        }

        if (!scanner_batch.CanUserSee)
        {
            _logger.LogWarning("User has insufficient privileges to see scanner batch. Id={Id}", scanner_batch.Id);

            throw new InsufficientSeePermissionsException(scanner_batch);
        }

        return scanner_batch;
    }

    public void ClearCache()
    {
        _repository.ClearCache();
    }
}
