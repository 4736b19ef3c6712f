// Written for the build: the Quartz job that the process-manager bootstraps schedule ten seconds
// after start ("indexingProcessRestart"); it was not shipped. It saves every unfinished manager
// again, so the commands each one suggests are queued once more, and commits them.
using PriraTor.WebApps.Indexing.Infrastructure.ProcessManagers;
using Quartz;

namespace PriraTor.WebApps.Indexing.ProcessManagers;

public class RestartIndexingProcessManagersJob : IJob
{
    private readonly IIndexingManagerUnitOfWork _unitOfWork;

    public RestartIndexingProcessManagersJob(IIndexingManagerUnitOfWork unitOfWork)
    {
        _unitOfWork = unitOfWork;
    }

    public async Task Execute(IJobExecutionContext context)
    {
        var cancellationToken = context.CancellationToken;
        await _unitOfWork.Begin();
        foreach (var manager in await _unitOfWork.PreProcessing.FindIncomplete())
            await _unitOfWork.PreProcessing.Save(manager, cancellationToken);
        foreach (var manager in await _unitOfWork.Processing.FindIncomplete())
            await _unitOfWork.Processing.Save(manager, cancellationToken);
        foreach (var manager in await _unitOfWork.CreateItem.FindIncomplete())
            await _unitOfWork.CreateItem.Save(manager, cancellationToken);
        foreach (var manager in await _unitOfWork.ProcessingV2.FindIncomplete())
            await _unitOfWork.ProcessingV2.Save(manager, cancellationToken);
        await _unitOfWork.Commit();
    }
}
