/*
 * Repository contract for submission process managers that also looks them up by linked payment id
 * or form id.
 */
using System;
using System.Threading.Tasks;
using PriraTor.WebApps.Common.Application.ProcessManagers;

namespace PriraTor.WebApps.Forms.Process_Managers
{
    public interface ISubmissionProcessManagerContext : IManagerRepository<SubmissionProcessManager, SubmissionProcessManagerMomento>
    {
        Task<SubmissionProcessManager> FindByPaymentId(Guid paymentId);

        Task<SubmissionProcessManager> FindByFormId(Guid formId);
    }
}
