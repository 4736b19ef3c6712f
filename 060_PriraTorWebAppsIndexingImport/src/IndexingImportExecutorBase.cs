using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.Imports;

namespace PriraTor.WebApps.Indexing.Import;

/// <summary>
/// Adapts the untyped import executor to one import configuration kind; executors implement only
/// the typed overload. A configuration of another kind is refused.
/// </summary>
public abstract class IndexingImportExecutorBase<TSettings> : IIndexingImportExecutor<TSettings>
    where TSettings : class, IImportConfiguration
{
    public abstract Task Execute(IIndexingPage page, TSettings outputSettings, CancellationToken cancellationToken);

    public Task Execute(IIndexingPage page, IImportConfiguration outputSettings, CancellationToken cancellationToken)
    {
        if (outputSettings is not TSettings settings)
            throw new ArgumentException("Configuration not a valid type", nameof(outputSettings));
        return Execute(page, settings, cancellationToken);
    }
}
