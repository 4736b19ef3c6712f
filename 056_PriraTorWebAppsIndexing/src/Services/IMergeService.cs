namespace PriraTor.WebApps.Indexing.Services;

/// <summary>
/// Takes several sources at once, all merged into one target.
/// </summary>
public interface IMergeService
{
    /// <summary>
    ///     Merges the source item into the target item
    /// </summary>
    /// <param name="targetId">Target.</param>
    /// <param name="sourceIds">Sources.</param>
    Task Merge(Guid targetId, Guid[] sourceIds);
}
