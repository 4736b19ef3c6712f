using PriraTor.WebApps.Common.Application.ProcessManagers;

namespace PriraTor.WebApps.Forms.Process_Managers;

/// <summary>
/// Both find methods return null when no process manager is mapped to the id.
/// </summary>
public interface ISubmissionProcessManagerRepository : IManagerRepository<SubmissionProcessManager, SubmissionProcessManagerMomento>
{
    /// <summary>
    /// Finds a process manager mapped to a payment
    /// </summary>
    Task<SubmissionProcessManager?> FindByPaymentId(Guid paymentId);
    
    /// <summary>
    /// Finds a process manager mapped to a form
    /// </summary>
    Task<SubmissionProcessManager?> FindByFormId(Guid formId);
}
