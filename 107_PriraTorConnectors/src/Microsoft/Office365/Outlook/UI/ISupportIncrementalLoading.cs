/*
 * Describes a list filled in batches: LoadMoreItemsAsync fetches more, two flags report whether
 * more may follow, and NewBatchLoaded signals each batch.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.UI;

public interface ISupportIncrementalLoading<T> : IList<T>
{
  bool HasMoreItems { get; }
  bool DownloadLimitReached { get; }
  Task LoadMoreItemsAsync(CancellationToken cancellation_token);

  public delegate void NewBatchLoadedEventHandler(IList<T> sender);
  event NewBatchLoadedEventHandler NewBatchLoaded;
}
