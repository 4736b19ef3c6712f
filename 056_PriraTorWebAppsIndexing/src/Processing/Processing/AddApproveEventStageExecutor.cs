using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.History;
using PriraTor.WebApps.Indexing.Domain.Item;
using PriraTor.WebApps.Indexing.Domain.Processor;

namespace PriraTor.WebApps.Indexing.Processing.Processing;

/// <summary>
/// Executor for adding an Approve event stage.
/// </summary>
[Obsolete("Replaced with Processing V2")]
internal class AddApproveEventStageExecutor : IProcessorStageExecutor<AddApproveEventStage>
{
    private readonly IRepository<Common.Domain.IDomainEvent?> _repository;
    private readonly IFileStorageRepository _storage;

    /// <summary>
    /// Initializes a new instance of the AddApproveEventStageExecutor class.
    /// </summary>
    /// <param name="repository">The repository.</param>
    /// <param name="storage">The file storage repository.</param>
    public AddApproveEventStageExecutor(
        IRepository<Common.Domain.IDomainEvent?> repository, IFileStorageRepository storage)
    {
        _repository = repository;
        _storage = storage;
    }

    /// <summary>
    /// Executes the AddApproveEventStage.
    /// </summary>
    /// <param name="context">The processor stage context.</param>
    /// <param name="ct">The cancellation token.</param>
    /// <returns>A task representing the stage result.</returns>
    public async Task<ProcessorStageResult> Execute(ProcessorStageContext context, CancellationToken ct)
    {
        // Loads the item only to find its file bundle. The approval is recorded in that file's
        // history, not on the item.
        Item item = _repository.Get<Item>(context.ItemId);

        var bundle = _storage.Get(item.FileId);
        // The event records the user from the stage payload as the approver.
        bundle.History.Add(new ApprovedEvent(context.Payload.User));
        // Commits storage so the history entry persists before the stage reports Completed.
        await _storage.Commit();
        return new ProcessorStageResult { Id = context.Stage.Id, State = StageStatus.Completed };
    }

    public AddApproveEventStage Stage { get; }

    /// <summary>
    /// Rolls back processing for the AddApproveEvent stage
    /// </summary>
    /// <param name="context">The processor stage context.</param>
    /// <returns>Always <c>true</c>.</returns>
    public bool Rollback(ProcessorStageContext context) => true;
}
