// Missing from the shipped part: the job the process-manager bootstraps schedule once after start.
// It restarts the submission, payment and output managers left incomplete by the last run: each is
// saved again, which queues its suggested commands, and the unit of work sends them on commit.
using Quartz;

namespace PriraTor.WebApps.Forms.Process_Managers;

[DisallowConcurrentExecution]
public class RestartFormsProcessManagersJob : IJob
{
    private readonly IFormsManagerUnitOfWork _unitOfWork;

    public RestartFormsProcessManagersJob(IFormsManagerUnitOfWork unitOfWork)
    {
        _unitOfWork = unitOfWork;
    }

    public async Task Execute(IJobExecutionContext context)
    {
        await _unitOfWork.Begin();
        try
        {
            foreach (var manager in (await _unitOfWork.Submissions.FindIncomplete()).ToList())
                await _unitOfWork.Submissions.Save(manager, context.CancellationToken);
            foreach (var manager in (await _unitOfWork.Payments.FindIncomplete()).ToList())
                await _unitOfWork.Payments.Save(manager, context.CancellationToken);
            foreach (var manager in (await _unitOfWork.FormOutputs.FindIncomplete()).ToList())
                await _unitOfWork.FormOutputs.Save(manager, context.CancellationToken);

            await _unitOfWork.Commit();
        }
        catch
        {
            await _unitOfWork.Rollback();
            throw;
        }
    }
}
