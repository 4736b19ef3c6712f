/*
 * Declares how an import runs against an indexing page, once untyped and once with settings
 * narrowed to one configuration type.
 */
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.Imports;

namespace PriraTor.WebApps.Indexing.Import;

public interface IIndexingImportExecutor
{
    Task Execute(IIndexingPage page, IImportConfiguration outputSettings, CancellationToken cancellationToken);
}

public interface IIndexingImportExecutor<TSettings> : IIndexingImportExecutor where TSettings : IImportConfiguration
{
    /// <summary>
    /// Implementers must also supply the untyped overload inherited from the base interface.
    /// </summary>
    Task Execute(IIndexingPage page, TSettings outputSettings, CancellationToken cancellationToken);
}
