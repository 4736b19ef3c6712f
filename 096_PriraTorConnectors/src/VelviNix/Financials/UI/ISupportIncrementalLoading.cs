/*
 * Reports whether more items remain and loads the next batch, cancellably.
 */
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.VelviNix.Financials.UI;

internal interface ISupportIncrementalLoading
{
    bool HasMoreItems { get; }

    Task LoadMoreItemsAsync(CancellationToken cancellation_token);
}
